using UnityEngine;

public class TALTADORCameraZoomTrigger : MonoBehaviour {
    public float NewZoom = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
    /// <summary>
    /// The new distance stays in effect after leaving; only another trigger changes it.
    /// </summary>
    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Player")
        {
            Camera.main.GetComponent<TALTADORCameraController>().Distance = NewZoom;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
