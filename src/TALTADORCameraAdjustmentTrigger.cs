using UnityEngine;

public class TALTADORCameraAdjustmentTrigger : MonoBehaviour {
	public float CameraDistance;
	public float VerticalAlignment;
	public float HorizontalAlignment;

	public bool ChangeRotation;
	public Vector3 NewRotation = new Vector3 ();
	private Quaternion newQuat = new Quaternion ();
	private bool startChanging;
	public bool PlayOnce;
	private bool fired;
	
	public float LerpSpeed = 0.05f;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Player" || other.gameObject.tag == "BubbleShip" || other.gameObject.tag == "Spaceship" )
		{
			// With PlayOnce, only the first entry counts.
			if (this.PlayOnce == true)
			{
				if (fired)
				{
					return;
				}
			}
			
			fired = true;
			Camera.main.GetComponent<TALTADORCameraController>().Distance = CameraDistance;
			Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment = HorizontalAlignment;
			Camera.main.GetComponent<TALTADORCameraController>().VerticalAlignment = VerticalAlignment;
			
			if (ChangeRotation)	
			{
				// A later trigger takes the turn over from the ones before it.
				foreach (TALTADORCameraAdjustmentTrigger trigger in FindObjectsOfType<TALTADORCameraAdjustmentTrigger>())
					trigger.startChanging = false;
				startChanging = true;
				// The turn keeps going every physics step after this, toward the target rotation.
				newQuat.eulerAngles = NewRotation;
			}
		}
	}
	
	void FixedUpdate ()
	{
		if (startChanging) {
			
			// Uses a fixed factor of 0.005, not LerpSpeed, and keeps running after the target is
			// reached, until a later trigger takes over.
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, newQuat,0.005f);
			
		}
	}
}
