/*
 * When a Player-tagged collider enters, this moves TargetCamera to OldCamera's position and hands
 * rendering over to it. It also stores the player's controller.
 */
using UnityEngine;

public class TALTADORCameraStartTrigger : MonoBehaviour 
{
	public Camera OldCamera;
	public Camera TargetCamera;
	
	TALTADORCharacterController controller;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{	
		if (other.tag == "Player")
		{
			controller = other.gameObject.GetComponent<TALTADORCharacterController>();
			TargetCamera.transform.position = OldCamera.transform.position;
			
			
			OldCamera.enabled = false;
			TargetCamera.enabled = true;
		}		
	}
	void Update () 
	{
	
	}
}
