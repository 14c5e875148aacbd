using UnityEngine;
using System.Collections;

/// <summary>
/// Applies Force in pulses. It waits StartDelay first, then pushes, then rests for waitTime between
/// pulses.
/// </summary>
public class TALTADORHammerMachine : MonoBehaviour
{
    public float ForceTime = 2.0f;

    public float waitTime = 1.0f;

    public float StartDelay;

    public Vector3 Force;

    private bool start = true;

    private bool pushing;

    IEnumerator ApplyForce()
    {
        rigidbody.AddForce(Force, ForceMode.Force);

        // Only the pulse's first push times it and the rest after it.
        if (pushing)
            yield break;
        pushing = true;

        yield return new WaitForSeconds(ForceTime);

        start = false;
        pushing = false;

        StartCoroutine("waitToApplyForce");
    }


    IEnumerator waitToApplyForce()
    {
        yield return new WaitForSeconds(waitTime);

        start = true;
    }

    bool allowStart;

	// Use this for initialization
	void Start () {
        StartCoroutine("startDelay");
	}

    IEnumerator startDelay()
    {
        yield return new WaitForSeconds(StartDelay);

        allowStart = true;
    }
	
	/// <summary>
	/// A new ApplyForce starts on every fixed step while both flags are true, so force is added
	/// each step until the first ForceTime wait clears start; the later ones only push.
	/// </summary>
	void FixedUpdate () {

        if (allowStart && start)
        {
            StartCoroutine("ApplyForce");
        }
    }
}
