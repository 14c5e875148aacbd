/*
 * When an object tagged Player or Spaceship enters this trigger, it either starts the linked water
 * generator's spawning or destroys its drops, chosen by ControlActions.
 */
using UnityEngine;

public class TALTADOR2DWaterController : MonoBehaviour {

	
	public enum ControlAction 
	{
		TALTADORWater_Create	,TALTADORWater_Destroy
	}
	
	public GameObject WaterGenerator;
	public ControlAction ControlActions;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Player" || other.gameObject.tag == "Spaceship")
		{
			if(ControlActions == ControlAction.TALTADORWater_Create)
			{
				// Setting firstInit makes the generator start spawning drops in its FixedUpdate.
				WaterGenerator.GetComponent<TALTADOR2DWaterGen>().firstInit = true;
			}else
			{
				WaterGenerator.GetComponent<TALTADOR2DWaterGen>().DestroyWaterObjects();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
