// Stand-in for the on-screen JoyStick asset.
using UnityEngine;

/// <summary>
/// An on-screen pad drawn by the GUITexture on its object. position is the first touch on the
/// pad, as its offset from the pad's centre over half the pad's size, clamped to -1..1 on each
/// axis; zero when no touch is on the pad.
/// </summary>
public class JoyStick : MonoBehaviour
{
	public Vector2 position;
	
	void Update()
	{
		position = Vector2.zero;
		
		if (guiTexture == null)
			return;
		
		Rect pad = guiTexture.GetScreenRect();
		
		if (pad.width <= 0f || pad.height <= 0f)
			return;
		
		float centreX = pad.x + pad.width / 2f;
		float centreY = pad.y + pad.height / 2f;
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			Vector2 touch = Input.GetTouch(i).position;
			
			if (pad.Contains(touch))
			{
				position = new Vector2(Mathf.Clamp((touch.x - centreX) / (pad.width / 2f), -1f, 1f),
				                       Mathf.Clamp((touch.y - centreY) / (pad.height / 2f), -1f, 1f));
				break;
			}
		}
	}
}
