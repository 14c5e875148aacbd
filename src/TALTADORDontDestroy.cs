using UnityEngine;

/// <summary>
/// Kept across scene loads: plays the music (its AudioSource), keeps the licence state and the
/// hero's positions on the level and chapter maps.
/// </summary>
public class TALTADORDontDestroy : MonoBehaviour
{
	/// <summary>
	/// Trial until the store says otherwise.
	/// </summary>
	public static bool IsInTrialMode = true;
	
	public bool setPosition;
	public Vector3 LastPosition;
	
	public bool setChapterPosition;
	public Vector3 LastChapterPosition;
	
	public static void RefreshAppLicense()
	{
		IsInTrialMode = Store.CurrentApp.LicenseInformation.IsTrial;
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		RefreshAppLicense();
	}
	
	/// <summary>
	/// Going back to a map passes through "LoadScreen", which has no hero, so a flag stays set
	/// until a scene with a hero is loaded; the hero is then put back where it was.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (!setPosition && !setChapterPosition)
			return;
		
		TALTADORCharacterController hero = FindObjectOfType<TALTADORCharacterController>();
		
		if (hero == null)
			return;
		
		if (setPosition)
		{
			hero.transform.position = LastPosition;
			setPosition = false;
		}
		
		if (setChapterPosition)
		{
			hero.transform.position = LastChapterPosition;
			setChapterPosition = false;
		}
	}
}
