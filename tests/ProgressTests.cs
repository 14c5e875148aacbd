/*
 * Engine-hosted tests of level progress: chapter-menu locks and gems read from saved scores, money
 * bags adding to the score, the winning platform's count-up and save, the level-complete trigger,
 * and the UI layout file round trip. Helpers build scenes from plain or component-bearing objects.
 * Each test drives frames with Host.Step, Host.Run and Host.Contact, then asserts on object state,
 * PlayerPrefs and statics such as ENKGUIScores.Score and LevelName. Tests that call UI.Paid()
 * repeat a scenario after that call and expect the different outcome named in the test.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using Host = UnityEngine.EngineHost;
using LS = TALTADORLoadScreen;

public class ProgressTests : EngineTest
{
	static GameObject Obj(string name, params System.Type[] components)
	{
		return Scenes.Make(name, Vector3.zero, components);
	}

	static TALTADORLevelResults Results(string level)
	{
		// Builds a menu entry for one saved-score key; the level name and the GameObject name are
		// both set to that key.
		TALTADORLevelResults r = Obj(level, typeof(TALTADORLevelResults)).GetComponent<TALTADORLevelResults>();
		r.LevelName = level;
		r.LevelLock = Obj("Lock");
		r.LeftGem = Obj("Left");
		r.RightGem = Obj("Right");
		r.TopGem = Obj("Top");
		// All four indicators start hidden, so whatever shows after a step was switched on by the
		// component.
		foreach (GameObject g in new[] { r.LevelLock, r.LeftGem, r.RightGem, r.TopGem })
			g.SetActive(false);
		return r;
	}

	static string Shown(TALTADORLevelResults r)
	{
		// The leading "" makes + a string concatenation, since C# has no + for two bools. The
		// order is lock, left, right, top, so a shown lock with no gems yields
		// "TrueFalseFalseFalse".
		return "" + r.LevelLock.activeSelf + r.LeftGem.activeSelf + r.RightGem.activeSelf + r.TopGem.activeSelf;
	}

	[Fact]
	public void ChapterMenuLocksAllInTrialElseByThePreviousScoreAndShowsGems()
	{
		LS.LevelName = "Levels_MenuCaves";
		// Saved scores are 50 for Level_3 and 1 for Level_13; Level_11 gets no key at all.
		PlayerPrefs.SetInt("Level_3", 50);
		PlayerPrefs.SetInt("Level_13", 1);
		TALTADORLevelResults first = Results("Level_3"), second = Results("Level_13");
		Host.Step();
		// Before UI.Paid(), both entries show only the lock, whatever their score.
		Assert.Equal("TrueFalseFalseFalse", Shown(first));
		Assert.Equal("TrueFalseFalseFalse", Shown(second));

		UI.Paid();
		first = Results("Level_3");
		second = Results("Level_13");
		TALTADORLevelResults third = Results("Level_11");
		Host.Step();
		// After UI.Paid(), Level_3 (score 50) shows no lock plus the left and right gems, Level_13
		// (score 1) shows nothing, and Level_11 (no saved key) stays locked.
		Assert.Equal("FalseTrueTrueFalse", Shown(first));
		Assert.Equal("FalseFalseFalseFalse", Shown(second));
		Assert.Equal("TrueFalseFalseFalse", Shown(third));
	}

	[Fact]
	public void MoneyBagScoresOnceForTheHeroThenGoes()
	{
		TALTADORCharacterController hero = HeroOnGround();
		GUIText text = Obj("Score", typeof(GUIText), typeof(ENKGUIScores)).guiText;
		TALTADORMoneyBag bag = Scenes.MoneyBag(new Vector3(3f, 1f, 0f));
		bag.PointsValue = 7;
		Host.Step();
		// The second contact checks that an already collected bag gives no points: the label still
		// reads 7 after both.
		Host.Contact("OnTriggerEnter", hero.gameObject, bag.gameObject);
		Host.Contact("OnTriggerEnter", hero.gameObject, bag.gameObject);
		Host.Step();
		Assert.Equal("7", text.text);
		// Collection plays the hero's diamond sound, shows the effect and hides the bag's renderer
		// and collider rather than removing the object at once.
		Assert.True(hero.playerSoundFX.CollectDiamondSFX.isPlaying && bag.EffectObject.activeSelf && !bag.renderer.enabled && !bag.collider.enabled);
		// The bag must still exist at 0.9 s and be gone by 1.0 s, so its removal falls about one
		// second after pickup.
		Host.Run(0.9f);
		Assert.True(bag);
		Host.Run(0.1f);
		Assert.False(bag);
	}

	[Fact]
	public void ShipsAndCartsCollectBagsAndShipsSoundForTheHero()
	{
		GameObject hero = HeroOnGround().gameObject;
		GameObject bubble = Obj("BubbleShip", typeof(BoxCollider), typeof(TALTADORBubbleShip)), ship = Obj("Spaceship", typeof(BoxCollider), typeof(TALTADORSpaceship)), cart = Obj("Cart", typeof(BoxCollider));
		// One chained assignment points both vehicles at the hero, whose sound source the loop
		// listens to.
		bubble.GetComponent<TALTADORBubbleShip>().PlayerObject = ship.GetComponent<TALTADORSpaceship>().PlayerObject = hero;
		AudioSource diamond = hero.GetComponent<TALTADORPlayerSoundSFX>().CollectDiamondSFX;
		foreach (GameObject by in new[] { cart, bubble, ship })
		{
			by.tag = by.name;
			// Stopping the sound first makes isPlaying reflect only this contact: it must play for
			// the two ships and stay silent for the cart.
			diamond.Stop();
			Host.Contact("OnTriggerEnter", by, Scenes.MoneyBag(Vector3.zero).gameObject);
			Assert.Equal(by != cart, diamond.isPlaying);
		}
		// All three bags still score, the cart's silent one included, adding up to 30.
		Assert.Equal(30, ENKGUIScores.Score);
	}

	static TALTADORWinningPlatform Platform(bool boss)
	{
		GameObject go = Obj("Platform", typeof(BoxCollider), typeof(AudioSource), typeof(TextMesh));
		TALTADORWinningPlatform p = go.AddComponent<TALTADORWinningPlatform>();
		p.IsBossLevel = boss;
		// All three sound fields share the platform's one AudioSource, so p.audio.isPlaying shows
		// whichever of them was started.
		p.WinningMusic = p.FireworkSFX = p.DiamondSoundFX = go.audio;
		p.TextObject = go.GetComponent<TextMesh>();
		p.LeftGem = Obj("Left", typeof(Animator));
		p.RightGem = Obj("Right", typeof(Animator));
		p.TopGem = Obj("Top", typeof(Animator));
		p.BackgroundLayer = Obj("Background", typeof(Animator));
		p.JoystickObject = Obj("Joystick");
		p.UI = Obj("UI");
		p.DisableList = new[] { Obj("Disable") };
		p.HideList = new[] { Obj("Hide", typeof(MeshRenderer)) };
		p.FireWorks = new[] { Obj("Fireworks") };
		p.WinningUI = Obj("WinningUI");
		// Fireworks and the winning UI start hidden so the asserts can see the platform turn them
		// on.
		p.FireWorks[0].SetActive(false);
		p.WinningUI.SetActive(false);
		return p;
	}

	/// <summary>Steps at the counter's pace (50 ms, real time) until the winning UI shows.</summary>
	static void CountUp(TALTADORWinningPlatform p)
	{
		// At 52 ms per pass, just above the counter's pace, each Step should find one tick due;
		// 110 passes cap the wait at about 5.7 s.
		for (int i = 0; i < 110 && !p.WinningUI.activeSelf; i++)
		{
			Thread.Sleep(52);
			Host.Step();
		}
	}

	[Fact]
	public void WinningPlatformCountsTheScoreOnceTrialSavesNothingAndPaidKeepsTheBest()
	{
		LS.LevelName = "Level_14";
		TALTADORDontDestroy keeper = Scenes.Keeper();
		keeper.audio.Play();
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORWinningPlatform p = Platform(false);
		Host.Step();
		// Score 1 is set after the first frame, so the platform counts up to 1 and awards a single
		// gem.
		ENKGUIScores.Score = 1;
		Host.Contact("OnTriggerEnter", hero.gameObject, p.gameObject);
		Assert.True(hero.WinningFreeze && p.audio.isPlaying && p.FireWorks[0].activeSelf);
		// Touching the platform stops the keeper's music and hides the gameplay UI, the joystick
		// and the DisableList entry.
		Assert.False(keeper.audio.isPlaying || p.UI.activeSelf || p.JoystickObject.activeSelf || p.DisableList[0].activeSelf);
		Host.Run(1.9f);
		// The hero is held still for about two seconds: velocity x is still 0 at 1.9 s and
		// positive by 2.1 s, with AlwaysRunHack on.
		Assert.Equal(0f, hero.rigidbody.velocity.x);
		Host.Run(0.2f);
		Assert.True(hero.rigidbody.velocity.x > 0f && hero.AlwaysRunHack);
		// On a normal level, the landing contact is what sets AlwaysStandHack; the boss test
		// reaches it by time alone.
		Host.Contact("OnCollisionEnter", hero.gameObject, p.gameObject);
		Host.Step();
		Assert.True(hero.AlwaysStandHack);
		CountUp(p);
		Assert.Equal("1", p.TextObject.text);
		Assert.Equal(1, p.GemsCollected);
		Assert.True(p.LeftGem.GetComponent<Animator>().GetBool("Collect") && p.BackgroundLayer.GetComponent<Animator>().GetBool("Appear"));
		Assert.True(p.WinningUI.activeSelf && !p.HideList[0].renderer.enabled);
		// In the state before UI.Paid(), nothing is written for Level_14.
		Assert.False(PlayerPrefs.HasKey("Level_14"));
		// Hiding the winning UI and letting one more counter tick pass shows the count-up does not
		// run again and re-show it.
		p.WinningUI.SetActive(false);
		Thread.Sleep(52);
		Host.Step();
		Assert.False(p.WinningUI.activeSelf);

		UI.Paid();
		// The stored 5 must survive this run's result, since after UI.Paid() the platform keeps
		// the best value.
		PlayerPrefs.SetInt("Level_14", 5);
		p = Platform(false);
		Host.Step();
		Host.Contact("OnTriggerEnter", hero.gameObject, p.gameObject);
		// There is no landing contact here; 5.1 s of running is allowed before counting starts.
		Host.Run(5.1f);
		CountUp(p);
		Assert.Equal(5, PlayerPrefs.GetInt("Level_14"));
	}

	[Fact]
	public void BossPlatformCountsToAHundredWithoutLandingAndSavesWhenPaid()
	{
		UI.Paid();
		LS.LevelName = "Level_29";
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORWinningPlatform p = Platform(true);
		Host.Step();
		Host.Contact("OnTriggerEnter", hero.gameObject, p.gameObject);
		// Without any landing contact, AlwaysStandHack comes on between 4.9 s and 5.1 s after the
		// trigger.
		Host.Run(4.9f);
		Assert.False(hero.AlwaysStandHack);
		Host.Run(0.2f);
		Assert.True(hero.AlwaysStandHack);
		CountUp(p);
		// With no score set in this test, the boss platform still counts to 100, collects all
		// three gems and saves 100.
		Assert.Equal("100", p.TextObject.text);
		Assert.Equal(3, p.GemsCollected);
		foreach (GameObject gem in new[] { p.LeftGem, p.RightGem, p.TopGem })
			Assert.True(gem.GetComponent<Animator>().GetBool("Collect"));
		Assert.Equal(100, PlayerPrefs.GetInt("Level_29"));
	}

	[Fact]
	public void LevelCompleteTurnsTheCameraOffAndShowsTheWinningScreen()
	{
		UI.Cam();
		TALTADORLevelCompleteTrigger end = Obj("End", typeof(TALTADORLevelCompleteTrigger)).GetComponent<TALTADORLevelCompleteTrigger>();
		end.WinningScreen = Obj("Winning");
		end.WinningScreen.SetActive(false);
		end.SendMessage("LevelComplete");
		// Camera.main returning null shows that no enabled main camera is left after
		// LevelComplete.
		Assert.Null(Camera.main);
		Assert.True(end.WinningScreen.activeSelf);
	}

	[Fact]
	public void LayoutIsWrittenAndReadBack()
	{
		// A GUID-named folder under the temp path keeps generated files apart from other runs; the
		// finally block restores dataPath and deletes the folder.
		string dir = Path.Combine(Path.GetTempPath(), "layout-" + System.Guid.NewGuid()), old = Application.dataPath;
		Application.dataPath = dir;
		try
		{
			// The loaded scene's name, Level_14, becomes the name of the generated layout file.
			Host.LoadScene("Level_14");
			UI.Cam();
			GameObject a = Scenes.Make("PauseIcon", new Vector3(2f, 3f, 0f), typeof(ENKUIElement));
			GameObject b = Scenes.Make("LifeIcon", new Vector3(-4f, -1f, 0f), typeof(ENKUIElement));
			// LifeIcon is inactive, yet it must still be written to the file.
			b.SetActive(false);
			ENKUIForm form = Obj("Form", typeof(ENKUIForm)).GetComponent<ENKUIForm>();
			form.GenerateUIForm();
			Assert.Contains("LifeIcon", File.ReadAllText(Path.Combine(dir, "Resources", "GeneratedUI", "Level_14.txt")));
			// Both icons are moved to the origin, so loading must put them back at their saved
			// positions.
			a.transform.position = b.transform.position = Vector3.zero;
			form.LoadUI = true;
			Host.Step();
			Assert.Equal(new Vector3(2f, 3f, 0f), a.transform.position);
			Assert.Equal(new Vector3(-4f, -1f, 0f), b.transform.position);
		}
		finally
		{
			Application.dataPath = old;
			Directory.Delete(dir, true);
		}
	}
}
