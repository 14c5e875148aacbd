/*
 * Runs a ground enemy's chase, attack and death logic: each physics step, FixedUpdate turns the
 * enemy to face the player and picks a walk, attack or idle trigger by distance. OnHit and JumpHit
 * feed doHit, which counts damage and either pauses the enemy briefly or starts the death
 * coroutines that hide the body, play smoke and destroy the object. The dead and pause flags stop
 * FixedUpdate during those phases.
 */
using UnityEngine;
using System.Collections;


public class TALTADOR3DEnemyController : TALTADOREnemy
{
	
	public float MinAttackDistance = 1f;
	public float AlertDistance = 4f;
	public float ChargeDistance = 2f;
	public float Speed = 1f;
	public int HitsCount = 1;
	public float ExplosionForceVal =100f;
	public float ExplosionForceRadius = 5f;
	public float WaitToDeathEffect = 1f;
	public float TurnRightAngle= 90;
	public float TurnLeftAngle = 270;
	public GameObject PlayerObject;
	public GameObject EnemyWeapon,EnemyWeapon2;
	public Animator anim;
	public string IdleTrigger;
	public string WalkTrigger;
	public string[]AttacksTriggers;
	public string DieTrigger;
	public string HitTrigger;
	public string AlertTrigger;
	public GameObject SmokeEffect;
	public GameObject HitEffect;
	public float AfterHitDelay = 0.1f;
	public string []AttacksNames;
	public string HitAnimName;
	private int hits=0;
	private bool dead=false;
	public AudioSource DeathSoundSFX;
	public AudioSource HitSoundSFX;
	private Renderer ren;
	private bool pause=false;

	// Use this for initialization
	void Start () 
	{		
		Renderer[] rens;
		rens = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rens)
		{
			// Keeps the first child renderer whose exact type is MeshRenderer or
			// SkinnedMeshRenderer. FixedUpdate uses its visibility to idle the enemy offscreen; if
			// no such renderer is found, the enemy is never skipped.
			if(r.GetType() == typeof(MeshRenderer) || r.GetType() == typeof(SkinnedMeshRenderer))
			{
				ren=r;
				break;
			}
		}	
	
	}
	
	private void PlaySoundSFX(AudioSource audioSource , bool forcePlay=false)
	{
		if (audioSource != null)
		{
			// Without forcePlay, a sound that is already playing is left alone; forcePlay restarts
			// it.
			if(!audioSource.isPlaying && !forcePlay)
			{
				audioSource.Play();
			}	
			else if (forcePlay == true)
			{
				audioSource.Play();
			}
		}	
	}

	public bool IsAttacking
	{
		get
		{
			bool ret = false;
			for(int i=0;i<AttacksNames.Length;i++)
			{
				ret = anim.GetCurrentAnimatorStateInfo(0).IsName(AttacksNames[i]);
				if(ret==true)
				{
					return true;
				}
			}
			return ret;
		}
	}
	
	public void JumpHit()
	{
		doHit();
	}
	
	public bool IsInHitState
	{
		get
		{
			return anim.GetCurrentAnimatorStateInfo(0).IsName(HitAnimName);
		}
	}
	
	void doHit()
	{
		hits++;
		// With HitsCount 3, the first two hits play the hit reaction and the third kills.
		if(hits >= HitsCount )
		{  
			anim.SetTrigger(DieTrigger);	
			StartCoroutine("waitToSmokeEffect");
			// Setting dead makes OnHit ignore further hits and makes FixedUpdate return early, so
			// no movement code reaches the Rigidbody removed below.
			dead = true;
			GetComponent<Collider>().enabled = false;
			if(EnemyWeapon2 !=null)
			{
				EnemyWeapon2.GetComponent<Collider>().enabled =false;
				
			}
			Destroy(GetComponent<Rigidbody>());
			if(EnemyWeapon!=null)
			{						
				EnemyWeapon.GetComponent<Collider>().enabled =false;
			}
		}
		else
		{
			anim.SetTrigger(HitTrigger);
			// FixedUpdate does nothing while pause is set; waitToAttack clears it after
			// AfterHitDelay seconds.
			pause =true;
			StartCoroutine("waitToAttack");
		}
		PlaySoundSFX(HitSoundSFX,true);
	}
	
	public override void OnHit(Collider other )
	{
		if(dead)
			return;
		if(HitEffect != null)
		{
			HitEffect.GetComponent<ParticleSystem>().Play();
		}
		doHit();
	}
	
	
	void RunToPlayer()
	{
		Vector3 virElementDirection = gameObject.transform.position - PlayerObject.transform.position;
		virElementDirection.Normalize();
		
		// Only the x component is used. With the player 3 units to the right on x, the direction
		// is (-1,0,0) and the target x speed becomes 1 × Speed; any y or z offset shrinks it.
		setRunPhysics(-virElementDirection.x *Speed);
	}
	
	IEnumerator waitToSmokeEffect() 
	{
		yield return new WaitForSeconds(WaitToDeathEffect);
		if(SmokeEffect!=null)
		{	
			// Hides every renderer without a ParticleSystem, so only the particle effects stay
			// visible.
			Renderer[] rens = GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rens)
			{
				if(r.GetComponent<ParticleSystem>()==null)
				{
					r.enabled =false;
				}
					
			}
			SmokeEffect.GetComponent<ParticleSystem>().Play();
		PlaySoundSFX(DeathSoundSFX,false);
		}
		StartCoroutine("waitToDestroyObject");
	}
	IEnumerator waitToDestroyObject () 
	{
		yield return new WaitForSeconds(2);
		Destroy(this.gameObject);
	}
	
	IEnumerator waitToAttack() 
	{
		yield return new WaitForSeconds(AfterHitDelay);
		pause =false;
	}
	
	void FixedUpdate () 
	{	
		if(dead || pause)
			return;
		
		if(ren !=null && ren.isVisible==false)
		  return;
		
		float dist = Vector3.Distance(PlayerObject.transform.position,transform.position);
	    if (PlayerObject.transform.position.x> transform.position.x)
		{
			Quaternion yRotation;
			yRotation = new Quaternion();
			yRotation.eulerAngles = new Vector3(0,TurnRightAngle,0);
			transform.rotation = yRotation;
		}
		else
		{
			Quaternion yRotation;
			yRotation = new Quaternion();
			yRotation.eulerAngles = new Vector3(0,TurnLeftAngle,0);
			transform.rotation = yRotation;
		}
		
		
		// Walks between MinAttackDistance and ChargeDistance; closer, the attack branch below runs.
		if(dist > MinAttackDistance  && dist<=ChargeDistance)
		{
			anim.SetTrigger(WalkTrigger);
			RunToPlayer();
		}	
		else if (dist  >MinAttackDistance  && dist<=ChargeDistance)
		{
			anim.SetTrigger(AlertTrigger);	
		}
		else if  (dist <= MinAttackDistance ) //check distance
		{
			// Random.Range with ints excludes its upper bound, so every picked index is within the
			// array.
			anim.SetTrigger(AttacksTriggers[Random.Range(0,AttacksTriggers.Length)]);
	
		}
		else if (dist >ChargeDistance)
		{
			anim.SetTrigger(IdleTrigger);	
		}
	}
	
	void setRunPhysics(float  speed)
	{
		Vector3 velocity = GetComponent<Rigidbody>().velocity;
		// The impulse is mass times the missing x speed, which sets the x velocity to the target
		// in one step: mass 2, current 0.5 and target 1 give an impulse of 1 and a new speed of 1.
		float veloDiff = speed - velocity.x;
		float virForce = GetComponent<Rigidbody>().mass* veloDiff;
		GetComponent<Rigidbody>().AddForce(new Vector3(virForce,0,0),ForceMode.Impulse);
	}
}
