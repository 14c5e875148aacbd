using UnityEngine;

/// <summary>
/// Measures the frame rate: frames counted against the time they took, refreshed every
/// UpdateInterval seconds.
/// </summary>
public class ENKFPS : MonoBehaviour
{
	// Starts at 60, the reference rate TALTADORBubbleController divides by, so it is never 0
	// before the first measurement.
	public float FPS = 60f;
	
	public float UpdateInterval = 0.5f;
	
	private int frames = 0;
	
	private float elapsed = 0f;
	
	void Update()
	{
		frames++;
		elapsed += Time.deltaTime;
		
		if (elapsed >= UpdateInterval)
		{
			FPS = frames / elapsed;
			frames = 0;
			elapsed = 0f;
		}
	}
}
