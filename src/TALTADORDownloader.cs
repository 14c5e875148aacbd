using UnityEngine;

/// <summary>
/// Only works if MainSceneName names a scene included in the build.
/// </summary>
public class TALTADORDownloader : MonoBehaviour
{
	public string MainSceneName ="MainMenu2";
	// Use this for initialization
	void Start ()
	{
		//Load the next level.
		Application.LoadLevel(MainSceneName);
	
	}

}
