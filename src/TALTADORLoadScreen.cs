/*
 * Loads the scene named by the static LevelName in the background and holds its activation. Once
 * loading reaches 0.9, which is as far as Unity's async load progresses while activation is held,
 * it fades the screen toward black and, after half of LoadingTime, lets the scene activate. The
 * static fields carry the chapter level lists and state such as LevelName, IsWinningScreen and
 * LoadComplete between scenes, and other classes read and set them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TALTADORLoadScreen : MonoBehaviour
{
    public static string[] ForestsLevels = new string[] { "Level_14", "Level_6", "Level_15", "Level_27", "Level_31", "Level_30" };
    public static string[] CavesLevels = new string[] { "Level_3", "Level_13", "Level_9", "Level_11", "Level_32", "Level_34" };
    public static string[] WaterLevels = new string[] { "Level_16", "Level_17", "Level_18", "Level_19", "Level_10", "Level_20" };
    public static string[] SpaceLevels = new string[] { "Level_5", "Level_21", "Level_22", "Level_23", "Level_24", "Level_25" };
    public static string[] CastleLevels = new string[] { "Level_4", "Level_12", "Level_26", "Level_28", "Level_33", "Level_29" };

    public static string PreviousLevelsMenu = string.Empty;

    public static string LevelName = "MainMenu2";

    public static float Percentage = 0.0f;

    public static bool IsBossLevel = false;

    public static bool IsWinningScreen = false;

    public static int CurrentLevelIndex = 0;

    public static bool LoadComplete = false;
    
	// Use this for initialization
	IEnumerator Start()
	{
        if (TALTADORDontDestroy.IsInTrialMode)
        {
            TALTADORDontDestroy.RefreshAppLicense();
        }

        // The load starts before the flags are reset; allowSceneActivation is cleared right after,
        // so the new scene waits for fadeIn.
        async = Application.LoadLevelAsync(LevelName);

        IsWinningScreen = false;
        LoadComplete = false;

        async.allowSceneActivation = false;
        yield return async;
        Debug.Log("Loading complete");
    }

    private AsyncOperation async;

    private bool startFading = false;

    public GameObject FadeScreen; //black screen rect-box: a Gui Texture

    public float LoadingTime = 2.0f;

    void FixedUpdate()
    {
        // After 0.9 is reached, every fixed step starts another fadeIn. Each one applies a single
        // colour step, so the fade comes from many overlapping coroutines.
        if (async.progress >= 0.9f)
        {
            Percentage = async.progress;
            StartCoroutine("fadeIn");
        }
    }

    IEnumerator fadeIn()
    {
        // Moves the colour a small fraction toward black once, then waits before allowing
        // activation.
        FadeScreen.guiTexture.color = Color.Lerp(FadeScreen.guiTexture.color, Color.black, Time.deltaTime / 2);

        yield return new WaitForSeconds(LoadingTime/2);

        async.allowSceneActivation = true;
        LoadComplete = true;
    }
}
