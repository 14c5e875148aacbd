using UnityEngine;

public class TALTADORAsteriod : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate(){
		
				
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
