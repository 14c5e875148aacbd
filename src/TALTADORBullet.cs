using UnityEngine;

public class TALTADORBullet : MonoBehaviour {
	
	public GameObject BulletImpactSFX;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter (Collision other)
	{
		
		// Enemies with TALTADORAirDefense or TALTADORSpaceBoss survive. They fall to the last
		// branch, which removes only the bullet.
		if(other.gameObject.tag == "Enemy" && other.gameObject.GetComponent<TALTADORAirDefense>() == null && other.gameObject.GetComponent<TALTADORSpaceBoss>() == null)
		{
            Destroy(other.gameObject);
			Destroy(this.gameObject);
			playImpactSFX();
		}
		else if (other.gameObject.tag == "UFO")
		{
			other.gameObject.GetComponent<ENKUFO>().Die();
			Destroy(this.gameObject);
			playImpactSFX();
		}
		else if(other.gameObject.tag!="Player")
		{
			Destroy(this.gameObject);
			playImpactSFX();
		}
	}
	void playImpactSFX()
	{
		if(BulletImpactSFX!=null)
		{
           BulletImpactSFX.audio.Play(0);

        }
	}
}
