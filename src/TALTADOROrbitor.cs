/*
 * Each fixed step either orbits the object around Pivot on the world Y axis by Angle degrees or
 * spins it in place by SelfAngles, depending on SelfRotate. Motion is skipped while no renderer on
 * the object or its children is visible, unless AlwaysRotate is set.
 */
using UnityEngine;

public class TALTADOROrbitor : MonoBehaviour
{
    public GameObject Pivot;

    public float Angle = 1.0f;

    public Vector3 SelfAngles = new Vector3();

    public bool SelfRotate = false;

    Renderer mRen;

    public bool AlwaysRotate = false;

	// Use this for initialization
	void Start ()
	{
        if (GetComponent<Renderer>() != null)
        {
            mRen = GetComponent<Renderer>();
        }
        else
        {
            mRen = GetComponentInChildren<Renderer>();
        }
    }
	
	void FixedUpdate ()
    {
        // With no renderer found, the object only moves when AlwaysRotate is on.
        if ((mRen == null || !mRen.isVisible) && !AlwaysRotate)//optimization of offscreen objects
        {
            return;
        }

        if (!SelfRotate)
        {
            // The rate depends on the fixed timestep; at 0.02 s per step, an Angle of 1 gives 50
            // degrees per second.
            transform.RotateAround(Pivot.transform.position, new Vector3(0, 1, 0), Angle);
        }
        else
        {
            transform.Rotate(SelfAngles);
        }
    }

	// Update is called once per frame
	void Update ()
    {
	}
}
