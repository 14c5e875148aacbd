using UnityEngine;

/// <summary>
/// The level's score, shown on this object's GUIText.
/// </summary>
public class ENKGUIScores : MonoBehaviour
{
	public static int Score;
	
	void Awake()
	{
		// Each level starts from 0.
		Score = 0;
	}
	
	void Update()
	{
		if (guiText != null)
			guiText.text = Score.ToString();
	}
}
