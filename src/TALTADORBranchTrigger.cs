using UnityEngine;

public class TALTADORBranchTrigger : MonoBehaviour {
	public GameObject Dog;
	public GameObject Branch;
	// Use this for initialization
	void Start () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Dog")
		{
			// Stops the Dog and starts the branch falling, but only when an object tagged Dog
			// enters.
			Dog.SendMessage("Stop");
			Branch.rigidbody.useGravity = true;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

}
