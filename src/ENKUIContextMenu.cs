/*
 * Scales the pause menu's GUITexture buttons to the screen width, maps the Escape key to a step
 * back through the scene hierarchy, and moves between levels and level menus. Update reads
 * TALTADORLoadScreen.LevelName on each Escape press. A main menu quits, a chapter list returns to
 * the main menu, other menus return to the chapter list, and inside a level the game freezes and
 * the pause menu opens. onNextLevel and onBackToLevelsMenu pick the world from substrings of
 * PreviousLevelsMenu. Both reset timeScale to 1 so that leaving the pause menu unfreezes play.
 */
using System;
using UnityEngine;

/// <summary>
/// Pause menu for levels plus Escape handling for every scene. onNextLevel and onBackToLevelsMenu
/// are static and work only from TALTADORLoadScreen statics.
/// </summary>
public class ENKUIContextMenu : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 30;
        // The insets are laid out for a 1255-pixel-wide screen. At a width of 1920 the factor is
        // about 1.53, so a 100-pixel-wide button becomes about 153 pixels wide, and its position
        // scales the same way.
        float scale = Screen.width / 1255f;
        this.MenuSoundOffButton.guiTexture.pixelInset = new Rect(scale * this.MenuSoundOffButton.guiTexture.pixelInset.x, scale * this.MenuSoundOffButton.guiTexture.pixelInset.y, scale * this.MenuSoundOffButton.guiTexture.pixelInset.width, scale * this.MenuSoundOffButton.guiTexture.pixelInset.height);
        this.MenuSoundOnButton.guiTexture.pixelInset = new Rect(scale * this.MenuSoundOnButton.guiTexture.pixelInset.x, scale * this.MenuSoundOnButton.guiTexture.pixelInset.y, scale * this.MenuSoundOnButton.guiTexture.pixelInset.width, scale * this.MenuSoundOnButton.guiTexture.pixelInset.height);
        this.MenuPlayButton.guiTexture.pixelInset = new Rect(scale * this.MenuPlayButton.guiTexture.pixelInset.x, scale * this.MenuPlayButton.guiTexture.pixelInset.y, scale * this.MenuPlayButton.guiTexture.pixelInset.width, scale * this.MenuPlayButton.guiTexture.pixelInset.height);
        this.MenuReplayButton.guiTexture.pixelInset = new Rect(scale * this.MenuReplayButton.guiTexture.pixelInset.x, scale * this.MenuReplayButton.guiTexture.pixelInset.y, scale * this.MenuReplayButton.guiTexture.pixelInset.width, scale * this.MenuReplayButton.guiTexture.pixelInset.height);
        this.MenuLevelsButton.guiTexture.pixelInset = new Rect(scale * this.MenuLevelsButton.guiTexture.pixelInset.x, scale * this.MenuLevelsButton.guiTexture.pixelInset.y, scale * this.MenuLevelsButton.guiTexture.pixelInset.width, scale * this.MenuLevelsButton.guiTexture.pixelInset.height);
        this.MenuBackground.guiTexture.pixelInset = new Rect(scale * this.MenuBackground.guiTexture.pixelInset.x, scale * this.MenuBackground.guiTexture.pixelInset.y, scale * this.MenuBackground.guiTexture.pixelInset.width, scale * this.MenuBackground.guiTexture.pixelInset.height);
    }

    private void Start()
    {
    }

    public void onShowContextMenu()
    {
        // Exactly one sound button is shown. When audio is paused it is the sound-off button, so
        // pressing it turns sound back on.
        if (AudioListener.pause)
        {
            this.MenuSoundOffButton.SetActive(true);
        }
        else
        {
            this.MenuSoundOnButton.SetActive(true);
        }
        this.MenuPlayButton.SetActive(true);
        this.MenuReplayButton.SetActive(true);
        this.MenuLevelsButton.SetActive(true);
        this.MenuBackground.SetActive(true);
    }

    public void onHideContextMenu()
    {
        // Deactivates all six objects, both sound buttons included, whichever of them was showing.
        this.MenuSoundOffButton.SetActive(false);
        this.MenuSoundOnButton.SetActive(false);
        this.MenuPlayButton.SetActive(false);
        this.MenuReplayButton.SetActive(false);
        this.MenuLevelsButton.SetActive(false);
        this.MenuBackground.SetActive(false);
    }

    /// <summary>
    /// In trial mode this goes back to the menu instead. Otherwise the index advances, and index 5
    /// marks a boss level; this only ever sets the boss flag, never clears it. Past 5 it returns to
    /// the level menu, so every world array needs entries for indexes 0 to 5. Example: from index
    /// 4, the index becomes 5, IsBossLevel becomes true and LevelName becomes the world's array
    /// entry 5. If no world substring matches, LevelName keeps its old value and LoadScreen loads
    /// that level again.
    /// </summary>
    public static void onNextLevel()
    {
        if (TALTADORDontDestroy.IsInTrialMode)
        {
            ENKUIContextMenu.onBackToLevelsMenu();
            return;
        }
        TALTADORLoadScreen.CurrentLevelIndex++;
        if (TALTADORLoadScreen.CurrentLevelIndex == 5)
        {
            TALTADORLoadScreen.IsBossLevel = true;
        }
        if (TALTADORLoadScreen.CurrentLevelIndex > 5)
        {
            ENKUIContextMenu.onBackToLevelsMenu();
            return;
        }
        if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Forests"))
        {
            TALTADORLoadScreen.LevelName = TALTADORLoadScreen.ForestsLevels[TALTADORLoadScreen.CurrentLevelIndex];
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Caves"))
        {
            TALTADORLoadScreen.LevelName = TALTADORLoadScreen.CavesLevels[TALTADORLoadScreen.CurrentLevelIndex];
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Castle"))
        {
            TALTADORLoadScreen.LevelName = TALTADORLoadScreen.CastleLevels[TALTADORLoadScreen.CurrentLevelIndex];
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Space"))
        {
            TALTADORLoadScreen.LevelName = TALTADORLoadScreen.SpaceLevels[TALTADORLoadScreen.CurrentLevelIndex];
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Water"))
        {
            TALTADORLoadScreen.LevelName = TALTADORLoadScreen.WaterLevels[TALTADORLoadScreen.CurrentLevelIndex];
        }
        Application.LoadLevel("LoadScreen");
        TALTADORLoadScreen.IsWinningScreen = false;
        // Undoes the timeScale of 0 that the Escape pause sets.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// The first matching world substring wins. If none matches, no scene loads, but the winning
    /// flag and time scale are still reset.
    /// </summary>
    public static void onBackToLevelsMenu()
    {
        if (TALTADORDontDestroy.IsInTrialMode)
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuTrial";
            Application.LoadLevel("LoadScreen");
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Forests"))
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuForests";
            Application.LoadLevel("LoadScreen");
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Caves"))
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuCaves";
            Application.LoadLevel("LoadScreen");
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Castle"))
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuCastle";
            Application.LoadLevel("LoadScreen");
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Space"))
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuSpace";
            Application.LoadLevel("LoadScreen");
        }
        else if (TALTADORLoadScreen.PreviousLevelsMenu.Contains("Water"))
        {
            TALTADORLoadScreen.LevelName = "Levels_MenuWater";
            Application.LoadLevel("LoadScreen");
        }
        TALTADORLoadScreen.IsWinningScreen = false;
        Time.timeScale = 1f;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The exact-name checks must come before the Contains("Menu") check, because both
            // "MainMenu2" and "Levels_Menu" contain "Menu".
            if (TALTADORLoadScreen.LevelName == "MainMenu2")
            {
                Application.Quit();
            }
            else if (TALTADORLoadScreen.LevelName == "Levels_Menu")
            {
                TALTADORLoadScreen.LevelName = "MainMenu2";
                Application.LoadLevel("LoadScreen");
                TALTADORLoadScreen.IsWinningScreen = false;
                // Disabling this component ignores further Escape presses before the new scene
                // loads.
                base.enabled = false;
            }
            else if (TALTADORLoadScreen.LevelName.Contains("Menu"))
            {
                TALTADORLoadScreen.LevelName = "Levels_Menu";
                Application.LoadLevel("LoadScreen");
                UnityEngine.Object.FindObjectOfType<TALTADORDontDestroy>().setChapterPosition = true;
                base.enabled = false;
                TALTADORLoadScreen.IsWinningScreen = false;
            }
            else
            {
                // Any scene name without "Menu" counts as gameplay, so Escape freezes time and
                // opens the pause menu.
                Time.timeScale = 0f;
                this.onShowContextMenu();
            }
        }
    }

    /// <summary>
    /// Each of these six objects needs a GUITexture, because Awake rescales them all.
    /// </summary>
    public GameObject MenuSoundOffButton;

    public GameObject MenuSoundOnButton;

    public GameObject MenuPlayButton;

    public GameObject MenuReplayButton;

    public GameObject MenuLevelsButton;

    public GameObject MenuBackground;
}
