/*
 * Launches a Player-tagged body that collides with this object in a ballistic arc toward
 * TargetObject at the launch Angle. The done flag allows one bounce per contact and is cleared
 * when the player's collision ends. It can also call FreezeControl(false) on the player's
 * controller and fire the Animator's "bounce" trigger.
 */
using UnityEngine;

public class TALTADORBouncer : MonoBehaviour {
	public float Angle = 45;
	public GameObject TargetObject;
	public bool FreezePlayer;
	private bool done;

	// Use this for initialization
	void Start () {
	
	}
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "Player")
		{
			Bounce(other.rigidbody);
		}
	}
	void OnCollisionExit(Collision other)
	{
		if (other.gameObject.tag == "Player")
		{
			done = false;
		}
	}
	void Bounce(Rigidbody body)
	{
		if (done)
		{
			return;
		}
		done = true;
		// Clearing the velocities first makes the throw independent of how the player arrived.
		body.velocity = new Vector3 (0, 0, 0);
		body.angularVelocity = new Vector3 (0, 0, 0);
		
		float dx = this.TargetObject.transform.position.x - body.transform.position.x;
		
		if (FreezePlayer)
		{
			body.gameObject.GetComponent<TALTADORCharacterController>().FreezeControl(false);
		}
		
		float targetDistance = Mathf.Abs(dx);
		
		float yDistance = Mathf.Abs(body.transform.position.y - this.TargetObject.transform.position.y);
		
		float gravity = Physics.gravity.y;
		float jumpAngle = this.Angle * Mathf.Deg2Rad;
		
		float cosSquared = Mathf.Cos(jumpAngle) * Mathf.Cos(jumpAngle);
		
		// This is the projectile speed for angle θ, distance d and height h: sqrt(g d² / (2 cos²θ
		// (d tanθ − h))). For 45°, d = 4, h = 0 and g = -9.81 it gives sqrt(78.48 / 2) ≈ 6.26.
		float throwVelocity = (Mathf.Sqrt(Mathf.Abs(0.5f * gravity * targetDistance*targetDistance/(cosSquared*targetDistance*Mathf.Tan(jumpAngle) - yDistance*cosSquared) )));
		
		// ForceMode.Impulse divides by mass, so multiplying by mass makes the speed change
		// independent of mass.
		throwVelocity = throwVelocity*body.mass;
		
		float desiredJump = throwVelocity;
		float desiredMomentum = throwVelocity;
		
		// The sign of dx picks the horizontal direction toward the target.
		if (dx < 0){
			desiredMomentum = - throwVelocity;
		}
		
		Vector3 finalVelocity = new Vector3(desiredMomentum/2.5f, desiredJump,0);
		body.AddForce(finalVelocity, ForceMode.Impulse);
		
		if (this.GetComponent<Animator>() != null)
		{
			this.GetComponent<Animator>().SetTrigger("bounce");
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
