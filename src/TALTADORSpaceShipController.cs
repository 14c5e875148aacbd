using UnityEngine;

public class TALTADORSpaceShipController : MonoBehaviour
{
	public GameObject CameraPivot;

	// The pivot followed at the last step, and where it stood then.
	private GameObject lastPivot;

	private Vector3 lastPivotPosition;

	/// <summary>
	/// Every fixed step the ship moves by as much as its pivot moved since the step before, so it
	/// keeps its place in the camera's view. A new CameraPivot is measured from the next step on,
	/// so the ship goes on with it from where it is.
	/// </summary>
	void FixedUpdate()
	{
		if (lastPivot != null)
		{
			transform.position += lastPivot.transform.position - lastPivotPosition;
		}

		lastPivot = CameraPivot;

		if (CameraPivot != null)
		{
			lastPivotPosition = CameraPivot.transform.position;
		}
	}
}
