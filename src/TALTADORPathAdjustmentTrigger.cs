using UnityEngine;

public class TALTADORPathAdjustmentTrigger : MonoBehaviour
{
    public GameObject NewPathToFollow;

    public GameObject PlayerObject;

    public float Speed = 10.0f;

	/// <summary>
	/// Stops the old path first, points the camera and the ship at NewPathToFollow, then plays the
	/// new path.
	/// </summary>
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PathPivot")
        {
            other.gameObject.GetComponent<iTweenEvent>().Stop(); //make sure the current Path is not running

            Camera.main.GetComponent<TALTADORCameraController>().Target = NewPathToFollow;
            PlayerObject.gameObject.GetComponent<TALTADORSpaceShipController>().CameraPivot = NewPathToFollow;

            NewPathToFollow.GetComponent<iTweenEvent>().Play(); //start again the new path
        }
    }

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
