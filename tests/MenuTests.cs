/*
 * Tests the menu, load-screen and pause flow through the UI helpers. They build cameras,
 * world-space buttons, screen-space joystick buttons, a load screen and a pause menu, and simulate
 * taps, touches and the Escape key. Most tests first set the load screen's static LevelName or
 * PreviousLevelsMenu, because the components read that shared state to decide where an action
 * leads. They then act and check the loaded scene or the new static values. Scene loads run
 * factories registered in the host's scene table, so a test can count loads and find the hero that
 * a loaded scene builds.
 */
using UnityEngine;
using Xunit;
using Host = UnityEngine.EngineHost;
using LS = TALTADORLoadScreen;
using Type = TALTADORJoystickButton.JoystickButtonType;

/// <summary>Scene pieces shared by the menu, progress and touch tests.</summary>
static class UI
{
	/// <summary>
	/// Name of the currently loaded scene.
	/// </summary>
	public static string Scene { get { return Application.loadedLevelName; } }

	public static bool On(Component c) { return c.gameObject.activeSelf; }

	/// <summary>
	/// Marks the app paid and has the keeper reread the license, so trial checks see the full
	/// version.
	/// </summary>
	public static void Paid()
	{
		Store.CurrentApp.SetPaidForTest(true);
		TALTADORDontDestroy.RefreshAppLicense();
	}

	public static GameObject Cam()
	{
		// Placed at z = -10 so that buttons at z = 0 lie in front of it.
		GameObject cam = Scenes.Make("Main Camera", new Vector3(0f, 0f, -10f), typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		return cam;
	}

	public static ENKUIButton Button(float x, string level)
	{
		ENKUIButton b = Scenes.Make("Button", new Vector3(x, 0f, 0f), typeof(BoxCollider), typeof(MeshRenderer), typeof(ENKUIButton)).GetComponent<ENKUIButton>();
		b.LevelName = level;
		return b;
	}

	/// <summary>A finger down on the button for a frame, then none.</summary>
	public static void Tap(Component b)
	{
		// Converts the button's world position to viewport 0 to 1, then scales it to pixels, so
		// the touch lands on the button's centre.
		Vector3 v = Camera.main.WorldToViewportPoint(b.transform.position);
		Input.mousePosition = new Vector3(v.x * Screen.width, v.y * Screen.height, 0f);
		Input.SetTouches(new Touch(Input.mousePosition, TouchPhase.Began));
		Host.Step();
		// The empty touch set on the second frame ends the press.
		Input.SetTouches();
		Host.Step();
	}

	public static TALTADORJoystickButton Stick(Type type, GameObject parent = null)
	{
		// Placed at the viewport centre with a 40-pixel inset, optionally under a parent such as
		// the pause menu.
		GameObject go = Scenes.Make(type.ToString(), new Vector3(0.5f, 0.5f, 0f), typeof(GUITexture));
		if (parent != null)
			go.transform.parent = parent.transform;
		go.guiTexture.pixelInset = new Rect(0f, 0f, 40f, 40f);
		TALTADORJoystickButton stick = go.AddComponent<TALTADORJoystickButton>();
		stick.ButtonType = type;
		return stick;
	}

	/// <summary>A finger on the joystick button for one frame.</summary>
	public static void Touch(Component stick, TouchPhase phase = TouchPhase.Began)
	{
		Rect r = stick.guiTexture.GetScreenRect();
		// One pixel inside the lower-left corner of the button's screen rectangle.
		Input.SetTouches(new Touch(new Vector2(r.x + 1f, r.y + 1f), phase));
		Host.Step();
		Input.SetTouches();
	}

	public static LS LoadScreen()
	{
		LS screen = Scenes.Make("LoadScreen", Vector3.zero, typeof(LS)).GetComponent<LS>();
		screen.FadeScreen = Scenes.Make("Fade", Vector3.zero, typeof(GUITexture));
		return screen;
	}

	/// <summary>The pause menu with its six items, hidden.</summary>
	public static ENKUIContextMenu Menu()
	{
		ENKUIContextMenu menu = Scenes.Make("Menu", Vector3.zero, typeof(ENKUIContextMenu)).GetComponent<ENKUIContextMenu>();
		// Fills every public GameObject field of the menu with a hidden child named after the
		// field.
		foreach (System.Reflection.FieldInfo f in typeof(ENKUIContextMenu).GetFields())
			if (f.FieldType == typeof(GameObject))
			{
				GameObject item = Scenes.Child(menu.gameObject, f.Name, typeof(GUITexture));
				item.SetActive(false);
				f.SetValue(menu, item);
			}
		return menu;
	}

	public static void Escape()
	{
		Input.Press(KeyCode.Escape);
		Host.Step();
		Input.Release(KeyCode.Escape);
	}

	public static void MapScenes(params string[] maps)
	{
		// The LoadScreen scene builds a fresh load screen, and each map scene builds a hero at the
		// origin for the position checks.
		Host.Scenes["LoadScreen"] = () => LoadScreen();
		foreach (string map in maps)
			Host.Scenes[map] = () => Scenes.Hero(Vector3.zero);
	}
}

public class MenuTests : EngineTest
{
	[Fact]
	public void DownloaderBootsAndLoadScreenLetsTheLevelInAfterTheFade()
	{
		// The downloader sends the game to MainMenu2 in one step.
		Scenes.Make("Boot", Vector3.zero, typeof(TALTADORDownloader));
		Host.Step();
		Assert.Equal("MainMenu2", UI.Scene);

		LS.LevelName = "Level_14";
		UI.MapScenes();
		Host.LoadScene("LoadScreen");
		GUITexture fade = Object.FindObjectOfType<LS>().FadeScreen.guiTexture;
		float before = fade.color.r;
		// At 0.96 s the fade is darkening and the level is not loaded yet. By 1.02 s Level_14 has
		// loaded and LoadComplete is set.
		Host.Run(0.96f);
		Assert.Equal("LoadScreen", UI.Scene);
		Assert.True(fade.color.r < before && !LS.LoadComplete);
		Host.Run(0.06f);
		Assert.Equal("Level_14", UI.Scene);
		Assert.True(LS.LoadComplete && TALTADORDontDestroy.IsInTrialMode);

		// A load screen built after paying clears the trial flag on its first step.
		Store.CurrentApp.SetPaidForTest(true);
		UI.LoadScreen();
		Host.Step();
		Assert.False(TALTADORDontDestroy.IsInTrialMode);
	}

	[Fact]
	public void TappedLevelButtonLoadsItsLevel()
	{
		Host.LoadScene("Levels_MenuForests");
		UI.Cam();
		// A tap goes to the load screen with Level_6 queued and the forests menu recorded as the
		// way back.
		ENKUIButton b = UI.Button(0f, "Level_6");
		UI.Tap(b);
		Assert.Equal("LoadScreen", UI.Scene);
		Assert.Equal("Level_6", LS.LevelName);
		Assert.Equal("Levels_MenuForests", LS.PreviousLevelsMenu);
	}

	[Fact]
	public void LevelOpensAfterThePreviousScoreAndLoadsOnceTrialLatches()
	{
		Host.LoadScene("Levels_MenuForests");
		LS.LevelName = "Levels_MenuForests";
		ENKUIButton first = UI.Button(0f, "Level_14"), second = UI.Button(2f, "Level_6"), latched = UI.Button(4f, "Level_14");
		second.LevelIndex = 1;
		second.IsBossLevel = true;
		// latched loads nothing before or after paying. second stays locked until Level_14 has a
		// saved score, while first loads at once.
		latched.LoadLevel();
		UI.Paid();
		latched.LoadLevel();
		second.LoadLevel();
		Assert.Equal("Levels_MenuForests", LS.LevelName);
		first.LoadLevel();
		Assert.Equal("Level_14", LS.LevelName);

		LS.LevelName = "Levels_MenuForests";
		// A saved score of 3 for Level_14 opens second, which passes its boss flag and index 1 to
		// the load screen.
		PlayerPrefs.SetInt("Level_14", 3);
		second.LoadLevel();
		Assert.Equal("Level_6", LS.LevelName);
		Assert.True(LS.IsBossLevel);
		Assert.Equal(1, LS.CurrentLevelIndex);
		Assert.Equal("Levels_MenuForests", LS.PreviousLevelsMenu);
		// With LevelName no longer the menu's name, the button loads nothing.
		LS.LevelName = "x";
		second.LoadLevel();
		Assert.Equal("x", LS.LevelName);
	}

	[Fact]
	public void BringToFrontButtonFliesToTheOriginThenLoads()
	{
		UI.Cam();
		GameObject pivot = Scenes.Make("Pivot", new Vector3(4f, 0f, 0f));
		ENKUIButton b = UI.Button(4f, "Level_3");
		b.transform.parent = pivot.transform;
		// A tap detaches the button from its pivot, removes the orbitor and flies the button to
		// the origin. Level_3 is queued only between 1.4 and 1.5 s.
		b.BringToFront = true;
		b.gameObject.AddComponent<TALTADOROrbitor>().Pivot = pivot;
		UI.Tap(b);
		Assert.Null(b.transform.parent);
		Assert.Null(b.GetComponent<TALTADOROrbitor>());
		Host.Run(1.4f);
		Assert.True(b.transform.position.magnitude < 0.1f);
		Assert.Equal("MainMenu2", LS.LevelName);
		Host.Run(0.1f);
		Assert.Equal("Level_3", LS.LevelName);
		Assert.Equal("LoadScreen", UI.Scene);
	}

	[Fact]
	public void HeroInAPlayerButtonSelectsItAndTheMapPositionIsSaved()
	{
		Host.LoadScene("Levels_Menu");
		TALTADORDontDestroy keeper = Scenes.Keeper();
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORJoystickButton select = UI.Stick(Type.BUTTON_SELECT_LEVEL);
		ENKUIButton latched = UI.Button(0f, "Levels_MenuCaves"), open = UI.Button(0f, "Levels_MenuForests");
		// Both buttons answer to the select stick. In trial mode latched, without AllowTrial,
		// loads nothing, but the keeper still stores the hero's position as LastPosition.
		latched.PlayerActivationButton = open.PlayerActivationButton = open.AllowTrial = true;
		latched.JoystickButton = open.JoystickButton = select.gameObject;
		Host.Contact("OnTriggerEnter", hero.gameObject, latched.gameObject);
		UI.Touch(select);
		Assert.Equal("MainMenu2", LS.LevelName);
		Assert.Equal(hero.transform.position, keeper.LastPosition);
		// Leaving the trigger clears the stick's current button.
		Host.Contact("OnTriggerExit", hero.gameObject, latched.gameObject);
		Assert.Null(select.CurrentUIButton);

		Vector3 at = hero.transform.position = new Vector3(2f, 1f, 0f);
		Host.Contact("OnTriggerEnter", hero.gameObject, open.gameObject);
		Host.Step();
		UI.Touch(select);
		Assert.Equal("Levels_MenuForests", LS.LevelName);
		// A chapter button stores the position as LastChapterPosition instead.
		Assert.Equal(at, keeper.LastChapterPosition);
	}

	[Fact]
	public void EscapeInALevelPausesAndPlayResumes()
	{
		LS.LevelName = "Level_14";
		ENKUIContextMenu menu = UI.Menu();
		TALTADORJoystickButton play = UI.Stick(Type.BUTTON_PLAY, menu.gameObject);
		// In a level, Escape pauses with a time scale of 0 and shows the play and sound-on items.
		UI.Escape();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.MenuSoundOnButton.activeSelf && menu.MenuPlayButton.activeSelf && !menu.MenuSoundOffButton.activeSelf);
		UI.Touch(play);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.MenuPlayButton.activeSelf || menu.MenuSoundOnButton.activeSelf);
		// With audio paused, the pause button shows the sound-off item instead.
		AudioListener.pause = true;
		UI.Touch(UI.Stick(Type.BUTTON_PAUSE, menu.gameObject));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(menu.MenuSoundOffButton.activeSelf);
	}

	[Fact]
	public void EscapeQuitsTheMainMenuAndStepsBackFromTheMenus()
	{
		// Escape at the main menu asks the host to quit. From Levels_Menu it goes back to
		// MainMenu2 through the load screen.
		UI.Menu();
		UI.Escape();
		Assert.True(Host.QuitRequested);

		LS.LevelName = "Levels_Menu";
		UI.Menu();
		UI.Escape();
		Assert.Equal("MainMenu2", LS.LevelName);
		Assert.Equal("LoadScreen", UI.Scene);

		TALTADORDontDestroy keeper = Scenes.Keeper();
		keeper.LastChapterPosition = new Vector3(7f, 1f, 0f);
		// From a chapter menu, Escape returns to Levels_Menu, and after 1.1 s the rebuilt hero
		// stands at LastChapterPosition.
		UI.MapScenes("Levels_Menu");
		LS.LevelName = "Levels_MenuForests";
		UI.Menu();
		UI.Escape();
		Host.Run(1.1f);
		Assert.Equal("Levels_Menu", UI.Scene);
		Assert.Equal(keeper.LastChapterPosition, Object.FindObjectOfType<TALTADORCharacterController>().transform.position);
	}

	[Fact]
	public void ReplayKillsTheHeroAndTheLevelRestarts()
	{
		Host.LoadScene("Level_14");
		int loads = 0;
		// Counts reloads of Level_14. Replay kills the hero, restores time scale 1, and the level
		// reloads within 4.1 s.
		Host.Scenes["Level_14"] = () => loads++;
		TALTADORCharacterController hero = HeroOnGround();
		Time.timeScale = 0f;
		UI.Touch(UI.Stick(Type.BUTTON_REPLAY, UI.Menu().gameObject));
		Assert.True(hero.Death && Time.timeScale == 1f);
		Host.Run(4.1f);
		Assert.Equal(1, loads);
	}

	[Fact]
	public void LevelsButtonGoesBackToTheChapterMenuWhereTheHeroWas()
	{
		UI.Paid();
		TALTADORDontDestroy keeper = Scenes.Keeper();
		keeper.LastPosition = new Vector3(5f, 1f, 0f);
		LS.PreviousLevelsMenu = "Levels_MenuWater";
		UI.MapScenes("Levels_MenuWater");
		// Levels restores time scale 1, and after 1.1 s the previous chapter menu is loaded with
		// the hero at LastPosition.
		Time.timeScale = 0f;
		UI.Touch(UI.Stick(Type.BUTTON_LEVELS, UI.Menu().gameObject));
		Assert.Equal(1f, Time.timeScale);
		Host.Run(1.1f);
		Assert.Equal("Levels_MenuWater", UI.Scene);
		Assert.Equal(keeper.LastPosition, Object.FindObjectOfType<TALTADORCharacterController>().transform.position);
	}

	[Fact]
	public void NextLevelGoesOnToTheBossThenTheChapterMenuOrInTrialTheTrialMenu()
	{
		LS.PreviousLevelsMenu = "Levels_MenuSpace";
		// In trial mode the next level is the trial menu.
		ENKUIContextMenu.onNextLevel();
		Assert.Equal("Levels_MenuTrial", LS.LevelName);
		Host.Step();
		UI.Paid();
		// Paid, with index 3 in the space chapter, the test expects Level_24, then the boss
		// Level_25, then the chapter menu.
		LS.CurrentLevelIndex = 3;
		Time.timeScale = 0f;
		UI.Touch(UI.Stick(Type.BUTTON_NEXT_LEVEL));
		Assert.Equal("Level_24", LS.LevelName);
		Assert.True(!LS.IsBossLevel && Time.timeScale == 1f);
		Assert.Equal("LoadScreen", UI.Scene);
		ENKUIContextMenu.onNextLevel();
		Assert.Equal("Level_25", LS.LevelName);
		Assert.True(LS.IsBossLevel);
		ENKUIContextMenu.onNextLevel();
		Assert.Equal("Levels_MenuSpace", LS.LevelName);
	}

	[Fact]
	public void InfoButtonShowsTheCreditsAndTheHideButtonBringsThemBack()
	{
		UI.Cam();
		ENKUIButton info = UI.Button(0f, ""), hide = UI.Button(3f, "");
		GameObject credits = Scenes.Make("Credits", Vector3.zero, typeof(MeshRenderer)), other = UI.Button(-3f, "").gameObject;
		credits.SetActive(false);
		info.InfoButton = hide.HideInfo = true;
		info.CreditsImg = hide.CreditsImg = credits;
		info.HideList = hide.HideList = new GameObject[] { other };
		// Info toggles: the first tap shows the credits and hides the list, and the second
		// reverses it.
		UI.Tap(info);
		Assert.True(credits.activeSelf && !other.activeSelf);
		UI.Tap(info);
		Assert.True(!credits.activeSelf && other.activeSelf);

		UI.Tap(info);
		// Hide turns off the credits' renderer at once. Half a second later it deactivates them
		// and restores the renderer and the hidden list.
		UI.Tap(hide);
		Assert.False(credits.renderer.enabled);
		Host.Run(0.5f);
		Assert.False(credits.activeSelf);
		Assert.True(credits.renderer.enabled && other.activeSelf);
	}

	[Fact]
	public void SettingsShowTheSavedSoundButtonAndSoundButtonsSwap()
	{
		UI.Cam();
		ENKUIButton settings = UI.Button(0f, ""), on = UI.Button(3f, ""), off = UI.Button(-3f, "");
		settings.IsSettingsButton = on.IsSoundOnButton = off.IsSoundOffButton = true;
		foreach (ENKUIButton b in new[] { settings, on, off })
		{
			b.SoundOn = on.gameObject;
			b.SoundOff = off.gameObject;
		}
		on.gameObject.SetActive(false);
		off.gameObject.SetActive(false);
		// With no saved SoundOn, settings shows sound-off. A second tap hides both, and with
		// SoundOn = 1 it shows sound-on.
		UI.Tap(settings);
		Assert.True(UI.On(off));
		UI.Tap(settings);
		Assert.False(UI.On(on) || UI.On(off));
		PlayerPrefs.SetInt("SoundOn", 1);
		UI.Tap(settings);
		Assert.True(UI.On(on) && !UI.On(off));

		// Sound-on mutes, swaps to sound-off and saves 0; sound-off reverses this and saves 1.
		UI.Tap(on);
		Assert.True(AudioListener.pause && UI.On(off) && !UI.On(on));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		UI.Tap(off);
		Assert.True(!AudioListener.pause && UI.On(on) && !UI.On(off));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
	}

	[Fact]
	public void JoystickSoundPairMutesAndSwaps()
	{
		TALTADORJoystickButton on = UI.Stick(Type.BUTTON_SOUND_ON), off = UI.Stick(Type.BUTTON_SOUND_OFF);
		on.ToggleButton = off.gameObject;
		off.ToggleButton = on.gameObject;
		off.gameObject.SetActive(false);
		UI.Touch(on);
		Assert.True(AudioListener.pause && UI.On(off) && !UI.On(on));
		// The default of 1 would come back if nothing were saved, so 0 shows that the mute was
		// stored.
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
		Host.Step();
		UI.Touch(off);
		Assert.True(!AudioListener.pause && UI.On(on));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
	}

	[Fact]
	public void WebLinkOpensItsAddressAndPurchaseAsksTheStore()
	{
		UI.Cam();
		ENKUIButton link = UI.Button(0f, ""), buy = UI.Button(3f, "");
		link.IsWebLinkButton = buy.IsPurchaseButton = true;
		link.linkAddress = "http://example.org/game";
		UI.Tap(link);
		// The host records each opened address instead of opening it.
		Assert.Equal(new[] { link.linkAddress }, Host.OpenedURLs);

		int asked = Store.CurrentApp.PurchaseRequests;
		UI.Tap(buy);
		// In trial mode a purchase tap asks the store once and trial continues. Once paid, a tap
		// ends trial mode.
		Assert.Equal(asked + 1, Store.CurrentApp.PurchaseRequests);
		Assert.True(TALTADORDontDestroy.IsInTrialMode);
		Store.CurrentApp.SetPaidForTest(true);
		UI.Tap(buy);
		Assert.False(TALTADORDontDestroy.IsInTrialMode);
		// A purchase button created in a paid game hides itself on its first step.
		buy = UI.Button(6f, "");
		buy.IsPurchaseButton = true;
		Host.Step();
		Assert.False(UI.On(buy));
	}
}
