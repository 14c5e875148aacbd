using UnityEngine;


public class BallUserControl : MonoBehaviour
{
    // A simple script to add user interaction to the Ball prefab.
    private Ball ball; // Reference to the ball controller.
    private Vector3 move;
    private Transform cam; // A reference to the main camera in the scenes transform
    private Vector3 camForward; // The current forward direction of the camera
    private bool jump;

    private void Awake()
    {
        // Set up the reference.
        ball = GetComponent<Ball>();
		// Get the transform of the main camera
		if (Camera.main != null)
		{
			cam = Camera.main.transform;
		} else {
			Debug.LogWarning("Warning: no main camera found. Ball needs a Camera tagged \"MainCamera\", for camera-relative controls.");
			// we use world-relative controls in this case, which may not be what the user wants, but hey, we warned them!
		}
    }


    // Fetch the current horizontal and vertical axis state and the jump button
    private void Update()
    {
        // Input is sampled every frame here but applied in FixedUpdate at the physics rate.
        jump = CrossPlatformInput.GetButton("Jump");
        var h = CrossPlatformInput.GetAxis("Horizontal");
        var v = CrossPlatformInput.GetAxis("Vertical");
        // calculate camera relative direction to move:
        if (cam != null)
        {
			// Flatten the camera forward onto the ground plane before normalizing, so a tilted
			// camera does not push the ball into the floor or weaken forward input.
			camForward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
			// Normalizing discards stick magnitude, so any tilt moves at full strength and
			// diagonals are no faster; no input gives zero.
			move = (v*camForward + h*cam.right).normalized;
		}
		else
		{
			// we use world-relative directions in the case of no main camera
			move = (v*Vector3.forward + h*Vector3.right).normalized;
		}
    }


    // In the FixedUpdate the Ball will be moved
    private void FixedUpdate()
    {
        // pass move direction and if jumped to Ball script
        ball.Move(move, jump);
    }
}
