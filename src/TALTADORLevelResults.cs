/*
 * Shows a level button's lock and gems on the level-select screen. Start reads the level's saved
 * score from PlayerPrefs under LevelName. It locks the level when the previous level in its
 * chapter has no saved score, or in trial mode for a chapter's first level, and then stops without
 * showing gems. Otherwise it shows up to three gems by score threshold. The static helpers find
 * the previous level in a chapter array and read its saved score.
 */
using UnityEngine;

public class TALTADORLevelResults : MonoBehaviour
{
    bool IsFirstLevel()
    {
        // A first level is the entry at index 0 of any of the five chapter arrays.
        if (LevelName == TALTADORLoadScreen.ForestsLevels[0] || LevelName == TALTADORLoadScreen.CavesLevels[0] || LevelName == TALTADORLoadScreen.WaterLevels[0] || LevelName == TALTADORLoadScreen.SpaceLevels[0] || LevelName == TALTADORLoadScreen.CastleLevels[0])
        {
            return true;
        }

        return false;
    }

    // Use this for initialization
    void Start()
    {
        int score = PlayerPrefs.GetInt(LevelName);

        // getPreviousLevelScore returns 0 in trial mode, so outside the first levels every level
        // shows as locked while in trial mode.
        if(getPreviousLevelScore(LevelName) == 0 && !IsFirstLevel())
        {
            // With no LevelLock assigned, the lock is skipped and the gems below are still shown.
            if (LevelLock != null)
            {
                LevelLock.SetActive(true);
                return;
            }
        }
        else if(IsFirstLevel() && TALTADORDontDestroy.IsInTrialMode)
        {
            if (LevelLock != null)
            {
                LevelLock.SetActive(true);
                return;
            }
        }
        else if (LevelLock != null)
        {
            LevelLock.SetActive(false);
        }

        // The thresholds stack: a score of 60 shows the left and right gems, and 100 or more shows
        // all three. A score of exactly 1 shows none.
        if (score > 1)
        {
            LeftGem.SetActive(true);
        }
        if (score >= 50)
        {
            RightGem.SetActive(true);
        }
        if (score >= 100)
        {
            TopGem.SetActive(true);
        }
    }
    
	// Update is called once per frame
	void Update()
    {
	}

    public string LevelName;

    public GameObject LeftGem;
    public GameObject RightGem;
    public GameObject TopGem;

    public GameObject LevelLock;

    public bool IsLevelGems = true;

    /// <summary>
    /// Linear search by exact name. Returns the entry before the match, or an empty string when the
    /// name is first or absent. For example, "Level_15" in ForestsLevels returns "Level_6".
    /// </summary>
    public static string getPreviousLevelName(string[] names, string levelName)
    {
        int index = -1;
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == levelName)
        {
                index = i;
                break;
            }
        }

        if (index > 0)
        {
            return names[index - 1];
        }

        return string.Empty;
    }

    public static int getPreviousLevelScore(string currentLevelName)
    {
        int score = 0;

        if (TALTADORDontDestroy.IsInTrialMode)
        {
            return 0;
        }

        // The chapter is chosen from the scene name in TALTADORLoadScreen.LevelName, not from
        // currentLevelName. If no chapter matches, the score stays 0.
        if (TALTADORLoadScreen.LevelName.Contains("Forests"))
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never saved, so an unplayed previous
            // level reads as score 0.
            score = PlayerPrefs.GetInt(getPreviousLevelName(TALTADORLoadScreen.ForestsLevels, currentLevelName));
        }
        else if (TALTADORLoadScreen.LevelName.Contains("Caves"))
        {
            score = PlayerPrefs.GetInt(getPreviousLevelName(TALTADORLoadScreen.CavesLevels, currentLevelName));
        }
        else if (TALTADORLoadScreen.LevelName.Contains("Castle"))
        {
            score = PlayerPrefs.GetInt(getPreviousLevelName(TALTADORLoadScreen.CastleLevels, currentLevelName));
        }
        else if (TALTADORLoadScreen.LevelName.Contains("Space"))
        {
            score = PlayerPrefs.GetInt(getPreviousLevelName(TALTADORLoadScreen.SpaceLevels, currentLevelName));
        }
        else if (TALTADORLoadScreen.LevelName.Contains("Water"))
        {
            score = PlayerPrefs.GetInt(getPreviousLevelName(TALTADORLoadScreen.WaterLevels, currentLevelName));
        }

        return score;
    }
}
