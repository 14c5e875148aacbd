/*
 * Activates, deactivates or destroys Target, as chosen by TriggerType, each time an object tagged
 * Player or Spaceship enters this trigger.
 */
using UnityEngine;

public class TALTADORActivationTrigger : MonoBehaviour 
{
	public enum TriggerTypes
	{
		Trigger_Activate,
		Trigger_Deactivate,
		Trigger_Destroy
	};
	
	public TriggerTypes TriggerType;
	public GameObject Target;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnTriggerEnter(Collider other )
	{
		if(other.tag =="Player" || other.tag =="Spaceship")
		{
			if(TriggerType == TriggerTypes.Trigger_Activate)
			{
				// A missing Target is skipped, so later entries after a Destroy do nothing instead
				// of failing.
				if(Target!=null)
				{
					Target.SetActive(true);
				}	
				
			}
			else if (TriggerType == TriggerTypes.Trigger_Deactivate)
			{
				if(Target!=null)
				{
					Target.SetActive(false);
				}	
			}
			else if(TriggerType == TriggerTypes.Trigger_Destroy)
			{
				if(Target!=null)
				{
					Destroy(Target);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
