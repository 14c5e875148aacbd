/*
 * Once a "Player"-tagged collider enters this trigger, each fixed step moves
 * DirectionalLight.intensity a fraction Speed of the remaining distance toward newIntensity. The
 * change never stops or reverses.
 */
using UnityEngine;

public class TALTADORLightAdjust : MonoBehaviour
{
    public float newIntensity;
    public Light DirectionalLight;

    public float Speed = 0.001f;

	// Use this for initialization
	void Start ()
	{
	
	}

    bool startChange = false;
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            startChange = true;
        }
    }

	void FixedUpdate ()
    {
        if(startChange)
        {
            // With Speed 0.001, intensity 1 and target 0, the first step gives 0.999. The value
            // approaches the target without a fixed end time.
            DirectionalLight.intensity = Mathf.Lerp(DirectionalLight.intensity, newIntensity, Speed);
        }
	}
}
