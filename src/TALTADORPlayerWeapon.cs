using UnityEngine;

public class TALTADORPlayerWeapon : MonoBehaviour
{
    public bool Attacking = false;

    public GameObject HitEffect;

    /// <summary>
    /// A hit counts only while Attacking is set and the target has a TALTADOREnemy. setHit runs
    /// before OnHit.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            TALTADOREnemy enemy = other.gameObject.GetComponent<TALTADOREnemy>();

            if (enemy != null && Attacking)
            {
                enemy.setHit();
                enemy.OnHit(other);

                if (HitEffect != null)
                {
                    // HitEffect must have a ParticleSystem.
                    HitEffect.GetComponent<ParticleSystem>().Play();
                }
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
