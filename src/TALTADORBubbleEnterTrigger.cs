using UnityEngine;

public class TALTADORBubbleEnterTrigger : MonoBehaviour 
{
	/// <summary>
	/// Ship linked to this trigger; no behaviour uses it yet.
	/// </summary>
	public GameObject TargetShip;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	// Update is called once per frame
	void Update () 
	{		
	}
}
