/*
 * Breaks this object apart once an attacking weapon touches it. It hides the object, disables its
 * collider, removes its rigidbody, activates Pieces and pushes the child rigidbodies outward. The
 * whole object is destroyed after TimeToDestory seconds.
 */
using UnityEngine;
using System.Collections;

public class TALTADORBreakable : MonoBehaviour {
	public GameObject Pieces;
	public float ExplosionForce = 520;
	public float TimeToDestory = 8;
	private bool broken = false;
	// Use this for initialization
	void Start () {
	
	}
	IEnumerator PlayAndDestroyObjects() {
		yield return new WaitForSeconds(TimeToDestory);
		Destroy (this.gameObject);
	}
	void checkBreaking(Collider other)
	{
		if (broken)
		{
			return;
		}
		if (other.gameObject.tag == "Weapon")
		{
			TALTADORPlayerWeapon weapon = other.gameObject.GetComponent<TALTADORPlayerWeapon>();
			// Contact from a weapon that is not attacking does nothing and leaves the object
			// breakable.
			if (weapon.Attacking){
				this.renderer.enabled = false;
				this.collider.enabled = false;
				Destroy(this.rigidbody);
				Pieces.SetActive(true);
				
				
				Rigidbody[] bodies = this.GetComponentsInChildren<Rigidbody>();
				foreach (Rigidbody body in bodies)
				{
					// AddExplosionForce uses a radius of 3 around this object, and bodies outside
					// that radius get no push.
					body.AddExplosionForce(ExplosionForce, this.transform.position, 3);
				}
				
				broken = true;
				
				
				StartCoroutine("PlayAndDestroyObjects");	
			}
		}
	}
	void OnTriggerEnter(Collider other )
	{
		checkBreaking (other);
	}
	
	void FixedUpdate () {
		
	}
}
