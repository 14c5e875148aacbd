// Stand-in for the sample assets' Ball controller.
using UnityEngine;

/// <summary>
/// Rolls its rigidbody along a direction and jumps when on the ground.
/// </summary>
public class Ball : MonoBehaviour
{
	public float MovePower = 5f;
	
	public float JumpPower = 2f;
	
	public void Move(Vector3 moveDirection, bool jump)
	{
		if (rigidbody == null)
			return;
		
		// Torque about the axis across the direction rolls the ball along it.
		rigidbody.AddTorque(new Vector3(moveDirection.z, 0f, -moveDirection.x) * MovePower);
		rigidbody.AddForce(moveDirection * MovePower);
		
		if (jump && isGrounded())
		{
			rigidbody.AddForce(Vector3.up * JumpPower, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// A downward ray from the centre reaching just past the bottom of the ball.
	/// </summary>
	private bool isGrounded()
	{
		float reach = 0.1f;
		
		if (collider != null)
			reach += collider.bounds.size.y / 2f;
		
		return Physics.Raycast(transform.position, -Vector3.up, reach);
	}
}
