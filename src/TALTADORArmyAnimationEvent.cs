using UnityEngine;

public class TALTADORArmyAnimationEvent : MonoBehaviour {

	public GameObject[] Recievers;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == "Camera"){
			foreach(GameObject go in Recievers)
			{
				// Reaches each receiver and all its children, on every camera entry.
				go.BroadcastMessage("StartAnimation");
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
