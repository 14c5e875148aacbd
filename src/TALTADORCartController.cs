/*
 * Turns a physics cart into a ride the player steers with three on-screen buttons. When the player
 * enters the cart's trigger, the usual buttons are hidden and the cart buttons are shown and
 * pointed at this cart, whose button handlers push it with impulses. ReleasePlayer reverses that
 * swap, either when the player leaves the trigger or when the cart hits a CartExit object.
 * FixedUpdate copies trackKills to the player and drives the brake particles from a flag that
 * lasts one step.
 */
using UnityEngine;

public class TALTADORCartController : MonoBehaviour
{
	
	public float BrakeForce = 50.0f;
	public float Speed = 50.0f;
	public float Jump = 50.0f;
	
	public GameObject BrakeButton ;
	
	public GameObject JumpButton ;
	
	public GameObject SpeedButton ;
	
	public GameObject[] oldButtons;
	
	private bool previousGrounded;
	
	private bool jumped;
	private bool done;
	
	public GameObject BrakesEffect;
	
	private bool braking = false;
	
	private bool isPlayerInside = false;
	
	public bool trackKills = false;
	
	private GameObject playerObject;

	public bool isGrounded
	{
		get
		{
			// Only colliders on layer 31 count as ground, and the ray reaches 0.1 past the
			// collider's full height.
			int layerMask = 1 << 31;
			
			bool grounded = Physics.Raycast(transform.position, -Vector3.up, collider.bounds.size.y + .1f, layerMask);
			
			// jumped clears only on a change from air to ground, so another jump needs the cart to
			// leave the ground and land first.
			if (!previousGrounded && grounded) 
			{
				jumped = false;
			}
			
			previousGrounded = grounded;
			
			return grounded;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "CartExit")
		{
			ReleasePlayer();
			
			trackKills = false;
			
			if(playerObject != null)
			{
				playerObject.GetComponent<TALTADORCharacterController>().TrackKills = false;
			}

			// Disabling the component stops FixedUpdate, so the brake effect and the kill-tracking
			// copy stop with it.
			enabled = false;
		}
	}
	
	public void ReleasePlayer()
	{
		if(playerObject != null)
		{
			playerObject.GetComponent<TALTADORCharacterController>().UnFreeze();
		}
				
		foreach(GameObject controlObject in oldButtons)
		{
			controlObject.SetActive(true);
		}
	
		BrakeButton.SetActive(false);
		
		JumpButton.SetActive(false);
		
		SpeedButton.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			playerObject = other.gameObject;
			
			done = true;
			
			other.gameObject.GetComponent<TALTADORCharacterController>().FreezeControl(false);
			
			other.gameObject.GetComponent<TALTADORCharacterController>().PlayerDirection = TALTADORCharacterController.PlayerDirections.Direction_Right;
			
			foreach(GameObject controlObject in oldButtons)
			{
				controlObject.SetActive(false);
			}
			
			BrakeButton.SetActive(true);
		
			JumpButton.SetActive(true);
		
			SpeedButton.SetActive(true);
			
			trackKills = true;
			
			JumpButton.GetComponent<TALTADORJoystickButton>().PlayerObject = gameObject;
			
			BrakeButton.GetComponent<TALTADORJoystickButton>().PlayerObject = gameObject;
			
			SpeedButton.GetComponent<TALTADORJoystickButton>().PlayerObject = gameObject;
		}
	}
	
	
	void OnTriggerStay(Collider other)
	{
		// isPlayerInside comes from the collision callbacks below, so the player is forced to face
		// right only while touching the cart's body.
		if(other.gameObject.tag == "Player" && isPlayerInside == true)
		{
			other.gameObject.GetComponent<TALTADORCharacterController>().PlayerDirection = TALTADORCharacterController.PlayerDirections.Direction_Right;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Leaving the trigger releases the player only once they are no longer touching the cart.
		if(other.gameObject.tag == "Player" && isPlayerInside == false)
		{
			ReleasePlayer();
			
			// FixedUpdate copies this to the player, so its kill tracking ends with the ride.
			trackKills = false;
		}
	}
	
	public void OnCartBrakeButtonDown()
	{
		// Braking works only while the cart moves toward +x, and the flag shows the brake
		// particles on the next step.
		if(rigidbody.velocity.x > 0)
		{
			rigidbody.AddForce(new Vector3(-BrakeForce, 0, 0), ForceMode.Impulse);
				
			braking = true;
		}
	}
	
	public void OnCartJumpButtonDown()
	{
		if (isGrounded && !jumped) 
		{
			jumped = true;
			
			rigidbody.AddForce(new Vector3(0, Jump, 0), ForceMode.Impulse);
		}
	}
	
	public void OnCartSpeedButtonDown()
	{
		rigidbody.AddForce(new Vector3(Speed, 0, 0), ForceMode.Impulse);
	}
	
	void OnCollisionStay(Collision other)
	{
		if(other.gameObject.tag == "Player")
		{
			isPlayerInside = true;
		}	
	}
	
	void OnCollisionExit(Collision other)
	{
		if(other.gameObject.tag == "Player")
		{
			isPlayerInside = false;
		}	
	}
	
	void FixedUpdate () 
	{
		// Read every step, so a landing is seen and clears jumped.
		bool grounded = isGrounded;
		
		if(playerObject != null)
		{
			playerObject.GetComponent<TALTADORCharacterController>().TrackKills = trackKills;
		}
		
		if(braking)
		{
			// In the air, a brake press neither starts nor stops the effect.
			if(grounded)
			{
				if(!BrakesEffect.particleSystem.isPlaying)
				{
					BrakesEffect.particleSystem.Play();
				}
			}
		}
		else
		{
			BrakesEffect.particleSystem.Stop();
		}
		
		// Clearing the flag each step ties the effect to one press per step.
		braking = false;
	}
}
