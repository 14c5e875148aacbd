// Stand-in for the iTween asset's iTweenEvent component.
using UnityEngine;

/// <summary>
/// Moves its object along Path, point after point, at Speed units per second while playing.
/// </summary>
public class iTweenEvent : MonoBehaviour
{
	/// <summary>
	/// World points of the path, in order.
	/// </summary>
	public Vector3[] Path;
	
	public float Speed = 1f;
	
	private bool playing = false;
	
	private int nextPoint = 0;
	
	public bool IsPlaying
	{
		get
		{
			return playing;
		}
	}
	
	/// <summary>
	/// Starts the path again from its first point.
	/// </summary>
	public void Play()
	{
		if (Path == null || Path.Length == 0)
		{
			playing = false;
			return;
		}
		
		transform.position = Path[0];
		nextPoint = 1;
		playing = nextPoint < Path.Length;
	}
	
	/// <summary>
	/// Halts the object where it is. Also reached by SendMessage("Stop").
	/// </summary>
	public void Stop()
	{
		playing = false;
	}
	
	void Update()
	{
		if (!playing)
			return;
		
		// The distance left over on reaching a point goes on toward the next one.
		float step = Speed * Time.deltaTime;
		Vector3 position = transform.position;
		
		while (playing && step > 0f)
		{
			Vector3 target = Path[nextPoint];
			float distance = Vector3.Distance(position, target);
			
			if (distance <= step)
			{
				position = target;
				step -= distance;
				nextPoint++;
				
				if (nextPoint >= Path.Length)
					playing = false;
			}
			else
			{
				position = Vector3.MoveTowards(position, target, step);
				step = 0f;
			}
		}
		
		transform.position = position;
	}
}
