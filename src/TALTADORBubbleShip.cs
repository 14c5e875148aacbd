/*
 * Counts hits on the bubble ship and shows cracks as damage builds. The ship breaks apart when
 * hits outnumber the cracks or when it enters an EnemyStatic trigger. Breaking kills the player
 * and scatters the glass pieces.
 */
using UnityEngine;

public class TALTADORBubbleShip : MonoBehaviour {

    public GameObject[] Cracks;
    public GameObject PlayerObject;
    public GameObject BreakableGlass;
    public GameObject FullGlass;
    public GameObject LeftEngine; 
    public GameObject RightEngine;
    public float ExplosionForce = 520;
    /// <summary>
    /// -1 means undamaged; each hit raises it and turns on cracks 0 through hits. With three
    /// Cracks, the first three hits show one to three cracks and the fourth destroys the ship.
    /// </summary>
    private int hits = -1; 
    private bool dead = false;

	// Use this for initialization
	void Start () 
    {

	}
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "EnemyStatic")
        {
            DestroyShip();
        }
    }

    public void ResetShipHealth()
    {
        hits = -1;
        for (int i = 0; i < Cracks.Length; i++)
        {
            Cracks[i].SetActive(false);
        }
    }
    void OnCollisionEnter (Collision other)
    {
        if (other.gameObject.tag != "Player" && other.gameObject.tag != "AirMachine")
        {
            hits++;
            if (hits >= 0 && hits < Cracks.Length)
            {
                for (int i = 0; i <= hits; i++)
                {
                    Cracks[i].SetActive(true);
                }
                if (this.audio != null)
                    this.audio.Play();
            }
            else if (hits >= Cracks.Length)
            {
                DestroyShip();
                
                // Later collisions still call DestroyShip, but this flag lets the sound play only
                // once.
                if (!dead)
                {
                    if (this.audio != null)
                        audio.Play();
                    dead = true;
                }
            }
        }
    }
    void DestroyShip()
    {
        PlayerObject.GetComponent<TALTADORBubbleController>().Die();
        BreakableGlass.SetActive(true);
        FullGlass.SetActive(false);
        foreach(GameObject o in Cracks)
            o.SetActive(false);
        Destroy(this.rigidbody);
        Rigidbody[] parts = BreakableGlass.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody p in parts)
        {
            // Pushes each glass piece away from the ship's centre, within a radius of 3.
            p.AddExplosionForce(ExplosionForce, this.transform.position, 3);
        }
    }

	// Update is called once per frame
	void Update () 
    {

	}
}
