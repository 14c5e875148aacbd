using UnityEngine;

public class TALTADORBranch : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void OnCollisionEnter(Collision other)
	{
		// Anything that is not the player turns off this collider, so the branch falls through
		// other objects but still lands on the player.
		if (other.gameObject.tag != "Player"){
			this.collider.enabled = false;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
