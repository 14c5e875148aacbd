/*
 * A ship-mounted rocket that reacts to triggers only while Activated. On hitting an Enemy, UFO or
 * Door it detaches and shows its explosion, hides its engine effect and mesh, and removes its
 * rigidbody. ResetRocket returns it to the ship through reload, at once if it is inactive or
 * offscreen, or else on the first fixed step after it leaves the screen. DockingPosition must be
 * set before reload runs.
 */
using UnityEngine;

public class TALTADORRocket : MonoBehaviour
{
    public GameObject EngineEffect;

    public GameObject ExplosionEffect;
    public GameObject ExplosionPivot;
    
    public float ExplosionRadius = 3.0f;

    public GameObject DockingPosition { get; set; }

    public bool Activated = false;

    private bool waitToActivate = false;

    public GameObject ParentShip;

    void OnTriggerEnter(Collider other)
    {
        if (!Activated)
        {
            return;
        }

        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "UFO")
        {
            if (other.gameObject.tag == "UFO")
            {
                // A UFO hit destroys every ENKUFO whose collider lies within ExplosionRadius of
                // ExplosionPivot, switching each one to explode on death first.
                Collider[] colliders = Physics.OverlapSphere(ExplosionPivot.transform.position, ExplosionRadius);
                
                foreach (var item in colliders)
                {
                    if (item.GetComponent<ENKUFO>() != null)
                    {
                        item.gameObject.GetComponent<ENKUFO>().UFOType = ENKUFO.UFOTypes.Explode_On_Death;
                        item.gameObject.GetComponent<ENKUFO>().Die();
                    }
                }
            }
            // Only the air defense's BoxCollider kills it. Any other collider on it, such as its
            // sphere, returns without exploding, so the rocket keeps flying.
            if (other.gameObject.GetComponent<TALTADORAirDefense>() != null && other.GetType() == typeof(BoxCollider))//air defense main collider
            {
                other.gameObject.GetComponent<TALTADORAirDefense>().Die();
            }
            else if (other.gameObject.GetComponent<TALTADORAirDefense>() != null)
            {           
                return; //Hit sphere collider child
            }
            
            Destroy(rigidbody);

            // The explosion is unparented so it stays in place and visible while the rocket's own
            // renderer is hidden.
            ExplosionEffect.transform.parent = null;
            ExplosionEffect.SetActive(true);
            EngineEffect.SetActive(false);
            renderer.enabled = false;
        }
        else if (other.gameObject.tag == "Door")
        {
            other.gameObject.GetComponent<TALTADORDoor>().OpenDoor();

            Destroy(rigidbody);

            ExplosionEffect.transform.parent = null;
            ExplosionEffect.SetActive(true);
            EngineEffect.SetActive(false);
            renderer.enabled = false;
        }
    }

    public void ResetRocket()
    {
        // An active rocket that is still on screen is not snapped back in view; FixedUpdate calls
        // reload once it becomes invisible.
        if(Activated && renderer.isVisible)
        {
            waitToActivate = true;
        }
        else
        {
            reload();
        }
    }

    /// <summary>
    /// Puts the rocket back on ParentShip at the docking point, returns the explosion to the rocket
    /// at ExplosionPivot, and makes it visible and inactive again.
    /// </summary>
    void reload()
    {
        Destroy(rigidbody);

        transform.parent = ParentShip.transform;
        transform.position = DockingPosition.transform.position;

        ExplosionEffect.transform.parent = transform;
        ExplosionEffect.transform.position = ExplosionPivot.transform.position;

        ExplosionEffect.SetActive(false);
        EngineEffect.SetActive(false);
        renderer.enabled = true;

        Activated = false;
    }
	
	void FixedUpdate ()
    {
        if (waitToActivate && !renderer.isVisible)//optimization of offscreen objects
        {
            waitToActivate = false;

            reload();
        }
	}


	// Use this for initialization
	void Start ()
    {	
	}
}
