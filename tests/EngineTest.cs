using System;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine, in trial mode, with the game's statics as a fresh start
/// has them.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Dispose();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Store.CurrentApp.SetPaidForTest(false);
		TALTADORDontDestroy.IsInTrialMode = true;
		ENKGUIScores.Score = 0;
		TALTADORLoadScreen.LevelName = "MainMenu2";
		TALTADORLoadScreen.PreviousLevelsMenu = string.Empty;
		TALTADORLoadScreen.CurrentLevelIndex = 0;
		TALTADORLoadScreen.IsBossLevel = false;
		TALTADORLoadScreen.LoadComplete = false;
	}

	/// <summary>A hero on the ground, followed by the main camera.</summary>
	protected TALTADORCharacterController HeroOnGround()
	{
		Scenes.Ground(-20f, 20f);
		TALTADORCharacterController hero = Scenes.Hero(Vector3.zero);
		Scenes.MainCamera(hero.gameObject);
		EngineHost.Step();
		return hero;
	}
}
