/*
 * Runs a turret that turns toward the object tagged Spaceship while it is inside its trigger, and
 * fires a left and a right bullet each reload period. Weapon-tagged collisions use up HitCounts
 * and then call Die, which shows the explosion, disables colliders and hides the parent's
 * renderers. Once dead, FixedUpdate waits for the explosion particles to finish before destroying
 * the parent object.
 */
using UnityEngine;

public class TALTADORAirDefense : MonoBehaviour 
{
	public float BulletSpeed =100;
	public Vector3 AimAccurcy  = new Vector3(50f,0f,0f);
	public GameObject Spaceship;
	public GameObject RBullet,LBullet;
	public GameObject LBulletPivot;
	public GameObject RBulletPivot;
	public int ReloadingTimeMS =500;
	public float ReloadingTime = 1.5f;
	public GameObject ExplosionEffect;
	private Animator anim;
	private bool startShooting;
	private bool dead = false;
	public GameObject HitEffect;
	public AudioSource ShootingSFX;
	public AudioSource ExplodeSFX;
	public int HitCounts =5;
	public bool DieEvenNotVisible;
	// Use this for initialization
	void Start ()
	{
		anim = transform.parent.GetComponent<Animator>();	
	}
	public void Die()
	{	   	
		// An offscreen turret ignores Die unless DieEvenNotVisible is set. Because dead stays
		// false and HitCounts is already spent, the next weapon hit tries again.
		if(GetComponent<Renderer>().isVisible ==false && DieEvenNotVisible == false)
		   return;
		ExplosionEffect.SetActive(true);
		if(ExplodeSFX!=null)
		{
			ExplodeSFX.Play();
		}
		Collider[] cols = GetComponents<Collider>();
		foreach(Collider c in cols)
		{
			c.enabled = false;
		}
		
		Renderer[] rends = transform.parent.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rends)
		{
			if(r.gameObject != ExplosionEffect.gameObject)
			{
				r.enabled =false;
			}
			
		}
		dead =true;
		
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag =="Weapon")
		{
			// HitCounts drops on every weapon hit: starting at 5, hits one to five spawn a hit
			// effect and the sixth calls Die.
			if(HitCounts <=0)
			{
				Die();
			}
			else
			{
				GameObject hitEffect;
		        hitEffect = (GameObject)Instantiate(HitEffect,other.contacts[0].point,new Quaternion());
                hitEffect.SetActive(true);
				
			}
			HitCounts--;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.gameObject.tag == "Spaceship")
		{
			startShooting = true;
		}
	}
	
	
	void OnTriggerExit(Collider other)
	{		
		if(other.gameObject.tag == "Spaceship")
		{
			startShooting = false;
		}
	}
	private float cnt =0f;
	void FixedUpdate ()
	{
		if(dead==true)
		{
			if(!ExplosionEffect.GetComponent<ParticleSystem>().IsAlive())
			{
				Destroy(transform.parent.gameObject);	
			}    
			return;
		}
		if(startShooting ==true)
		{
			transform.LookAt(Spaceship.transform.position + AimAccurcy);	
			Quaternion yRotation;
			yRotation = new Quaternion();
			// Rebuilds the LookAt result as a yaw turned by 90 degrees, with the LookAt pitch
			// applied about z instead of x.
			yRotation.eulerAngles = new Vector3(0,transform.rotation.eulerAngles.y +90,transform.rotation.eulerAngles.x);
			transform.rotation = yRotation;
			shoot();	
		}		
		else
		{	
			if(anim!=null)
				anim.SetBool("Fire",false);
		}
	}
	
	void shoot()
	{
		cnt+=Time.deltaTime;
        // Called from FixedUpdate, so with ReloadingTime 1.5 and a 0.02 s step a volley leaves
        // roughly every 75 steps. cnt keeps its value between visits, and Fire is true only on the
        // step a volley is fired.
        if(cnt> ReloadingTime )
		{
			 if(anim!=null)
			   anim.SetBool("Fire",true);
			
			GameObject leftBullet;
			leftBullet = (GameObject)Instantiate(LBullet,LBulletPivot.transform.position,new Quaternion());
		    leftBullet.transform.LookAt(Spaceship.transform.position + AimAccurcy);
			leftBullet.SetActive(true);
			leftBullet.GetComponent<Rigidbody>().AddForce(BulletSpeed * leftBullet.transform.forward,ForceMode.Impulse);	
			
			GameObject rightBullet;
			rightBullet = (GameObject)Instantiate(RBullet,RBulletPivot.transform.position,new Quaternion());
		    rightBullet.transform.LookAt(Spaceship.transform.position + AimAccurcy);
			rightBullet.SetActive(true);
			rightBullet.GetComponent<Rigidbody>().AddForce(BulletSpeed * rightBullet.transform.forward,ForceMode.Impulse);	
			if(ShootingSFX!=null)
			{
				ShootingSFX.Play();
			}
			
			cnt = 0 ;
		}
		else
		{
			if(anim!=null)
				anim.SetBool("Fire",false);			
		}
		
	}
}
