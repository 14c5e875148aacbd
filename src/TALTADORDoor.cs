using UnityEngine;

public class TALTADORDoor : MonoBehaviour
{
	/// <summary>
	/// Moves the door up out of the way by its own height and switches its collider off; an open
	/// door stays open.
	/// </summary>
	public void OpenDoor()
	{
		if (collider == null || !collider.enabled)
			return;
		
		// Read before the collider is switched off.
		float height = collider.bounds.size.y;
		
		collider.enabled = false;
		transform.position += new Vector3(0f, height, 0f);
	}
}
