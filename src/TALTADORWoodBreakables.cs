using UnityEngine;

public class TALTADORWoodBreakables : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // Breaks only once.
        if (this.exploded)
        {
            return;
        }
        if (other.gameObject.tag == "Enemy")
        {
            // Enemy-tagged objects that carry either of these components are ignored. Only other
            // Enemy-tagged objects break the prop.
            if (other.gameObject.GetComponent<TALTADOR3DEnemyController>() != null || other.gameObject.GetComponent<TALTADOREnemyWeapon>() != null)
            {
                return;
            }
            this.exploded = true;
            // BreakableParts is still inactive, so its children are not in this list. Anything
            // tagged Breakable is also kept.
            Renderer[] componentsInChildren = base.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in componentsInChildren)
            {
                if (renderer.gameObject.tag != "Breakable")
                {
                    renderer.enabled = false;
                }
            }
            Collider[] componentsInChildren2 = base.GetComponentsInChildren<Collider>();
            foreach (Collider collider in componentsInChildren2)
            {
                if (collider.gameObject.tag != "Breakable")
                {
                    collider.enabled = false;
                }
            }
            // The pieces are switched on only after the intact model's renderers and colliders are
            // off.
            this.BreakableParts.SetActive(true);
            Rigidbody[] componentsInChildren3 = this.BreakableParts.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rigidbody in componentsInChildren3)
            {
                rigidbody.AddExplosionForce(this.ExplosionForce, base.transform.position, this.ExplosionRadius);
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
