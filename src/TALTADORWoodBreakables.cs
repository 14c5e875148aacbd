/*
 * Swaps an intact wooden object for loose physics pieces the first time something tagged "Enemy"
 * enters its trigger. Objects carrying an enemy controller or enemy weapon component do not count.
 * Children tagged "Breakable" stay visible and solid, while every other child is hidden and loses
 * its collider. The pieces in BreakableParts are then activated and pushed outward with an
 * explosion force centred on this object.
 */
using UnityEngine;

public class TALTADORWoodBreakables : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // The exploded latch means the swap happens only once.
        if (this.exploded)
        {
            return;
        }
        if (other.gameObject.tag == "Enemy")
        {
            if (other.gameObject.GetComponent<TALTADOR3DEnemyController>() != null || other.gameObject.GetComponent<TALTADOREnemyWeapon>() != null)
            {
                return;
            }
            this.exploded = true;
            Renderer[] renderers = base.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                if (r.gameObject.tag != "Breakable")
                {
                    r.enabled = false;
                }
            }
            Collider[] colliders = base.GetComponentsInChildren<Collider>();
            foreach (Collider c in colliders)
            {
                if (c.gameObject.tag != "Breakable")
                {
                    c.enabled = false;
                }
            }
            this.BreakableParts.SetActive(true);
            Rigidbody[] bodies = this.BreakableParts.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                // The default force is 1500 within a radius of 10, centred on this object's
                // position.
                body.AddExplosionForce(this.ExplosionForce, base.transform.position, this.ExplosionRadius);
            }
        }
    }

    private void Update()
    {
    }

    public GameObject BreakableParts;

    private bool exploded;

    public float ExplosionForce = 1500f;

    public float ExplosionRadius = 10f;
}
