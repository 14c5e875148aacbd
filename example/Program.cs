/*
 * Runs one of two demos picked by the first command-line argument, printing usage and returning 1
 * when it is missing or unknown. Each demo builds its objects through Scenes, then sets input,
 * advances frames with EngineHost.Step and prints component state; input set before a Step is what
 * that step's scripts read.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part for both parts of the game: builds a small scene, steps frames with
/// scripted input and prints what the game's own code did. Runs in trial mode, as every start does.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string part = args.Length > 0 ? args[0] : "";
		if (part == "tiki")
			Tiki();
		else if (part == "level")
			Level();
		else
		{
			Console.WriteLine("usage: dotnet run --project example -- tiki|level");
			return 1;
		}
		return 0;
	}

	static void Tiki()
	{
		tiki_gods tiki = Scenes.Tiki();
		menu buttons = Scenes.Make("Menu", Vector3.zero, typeof(menu)).GetComponent<menu>();
		buttons.tiki_god_1 = tiki.gameObject;
		EngineHost.Step();

		// Button returns true only once, in the next OnGUI, so each click needs its own Step
		// before the next click.
		GUILayout.Click("Tiki 1 Spear");
		EngineHost.Step();
		PrintTiki("clicked Tiki 1 Spear", tiki);
		GUILayout.Click("Tiki 1 Knife");
		EngineHost.Step();
		PrintTiki("clicked Tiki 1 Knife", tiki);
		Input.Press(KeyCode.W);
		Input.SetAxis("Vertical", 1f);
		EngineHost.Step(10);
		PrintTiki("held W for 10 frames", tiki);
		// Each key is held for exactly one step and released before printing.
		foreach (KeyCode key in new KeyCode[] { KeyCode.Space, KeyCode.E, KeyCode.T })
		{
			Input.Press(key);
			EngineHost.Step();
			Input.Release(key);
			PrintTiki("pressed " + key, tiki);
		}
	}

	static void PrintTiki(string what, tiki_gods tiki)
	{
		Animator anim = tiki.anim;
		string weapon = tiki.knife_trans.gameObject.activeSelf ? "knife" : tiki.spear_trans.gameObject.activeSelf ? "spear" : "none";
		// GetBool also reports triggers, which stay set until the animator plays a state, so a
		// trigger from an earlier frame can still read true.
		Console.WriteLine("{0,-22} weapon: {1,-5} speed: {2:F2}  layer weights: {3:F0}/{4:F0}  triggers: jump={5} attack={6} dance={7}",
			what, weapon, anim.GetFloat("speed"), anim.GetLayerWeight(0), anim.GetLayerWeight(1),
			anim.GetBool("jump"), anim.GetBool("attack"), anim.GetBool("tiki_dance"));
	}

	static void Level()
	{
		Scenes.Keeper();
		Scenes.Ground(-10f, 40f);
		TALTADORCharacterController hero = Scenes.Hero(Vector3.zero);
		TALTADORCameraController cam = Scenes.MainCamera(hero.gameObject);
		TALTADORMoneyBag bag = Scenes.MoneyBag(new Vector3(2f, 1f, 0f));
		Scenes.Make("Score", Vector3.zero, typeof(GUIText), typeof(ENKGUIScores));
		Console.WriteLine("trial mode: {0}", TALTADORDontDestroy.IsInTrialMode);

		// Right for 40 frames, then let go, then a jump; the bag's trigger comes when the hero reaches it.
		for (int frame = 1; frame <= 100; frame++)
		{
			Input.SetAxis("Horizontal", frame <= 40 ? 1f : 0f);
			if (frame == 46)
				Input.Press("Jump");
			if (frame == 47)
				Input.Release("Jump");
			EngineHost.Step();
			// With the bag at x 2, the contact is sent once the hero's x lies between 1.5 and 2.5,
			// and only while the bag exists and its collider is enabled.
			if (bag && bag.collider.enabled && Mathf.Abs(hero.transform.position.x - bag.transform.position.x) < 0.5f)
			{
				EngineHost.Contact("OnTriggerEnter", hero.gameObject, bag.gameObject);
				Console.WriteLine("frame {0}: the hero reached the money bag", frame);
			}
			// Frames 45 and 46 show the hero just before and on the frame Jump is pressed.
			if (frame % 10 == 0 || frame == 45 || frame == 46)
				PrintLevel("frame " + frame, hero, cam);
		}
		// A destroyed bag converts to false, so this prints true once it is gone.
		Console.WriteLine("money bag gone: {0}", !bag);
	}

	static void PrintLevel(string what, TALTADORCharacterController hero, TALTADORCameraController cam)
	{
		Console.WriteLine("{0,-22} hero at {1} velocity {2} facing {3}  animator Speed {4}  camera at {5}  score {6}",
			what, hero.transform.position, hero.rigidbody.velocity, hero.PlayerDirection,
			hero.GetComponent<Animator>().GetInteger("Speed"), cam.transform.position, ENKGUIScores.Score);
	}
}
