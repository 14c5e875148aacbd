using UnityEngine;

public class TALTADORObjectFollowCamera : MonoBehaviour
{
    public Camera TargetToFollow;

    // Use this for initialization
    void Start()
    {
	}

    /// <summary>
    /// Copies the camera's position every fixed step, with no offset. Rotation is left alone.
    /// </summary>
    void FixedUpdate()
    {
        if (TargetToFollow != null)
        {
            gameObject.transform.position = TargetToFollow.transform.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
