using UnityEngine;
using Xunit;

public class EnemyTests : EngineTest
{
	// A 3D enemy as a level sets it up.
	internal static TALTADOR3DEnemyController Enemy(Vector3 at, GameObject player)
	{
		GameObject go = Scenes.Make("Knight", at, typeof(BoxCollider), typeof(Rigidbody), typeof(Animator), typeof(MeshRenderer), typeof(AudioSource));
		go.tag = "Enemy";
		GameObject sword = Scenes.Child(go, "Sword", typeof(BoxCollider), typeof(TALTADOREnemyWeapon));
		sword.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
		TALTADOR3DEnemyController e = go.AddComponent<TALTADOR3DEnemyController>();
		sword.GetComponent<TALTADOREnemyWeapon>().EnemyController = e;
		e.EnemyWeapon = sword;
		e.anim = go.GetComponent<Animator>();
		e.PlayerObject = player;
		e.IdleTrigger = "Idle";
		e.WalkTrigger = "Walk";
		e.AttacksTriggers = e.AttacksNames = new string[] { "Attack" };
		e.HitTrigger = "Hit";
		e.DieTrigger = "Die";
		e.HitsCount = 2;
		e.HitSoundSFX = go.audio;
		// The death sound gets its own AudioSource on the sword, apart from the hit sound on the
		// knight, so each can be checked on its own.
		e.DeathSoundSFX = sword.AddComponent<AudioSource>();
		e.SmokeEffect = Scenes.Effect(go, "Smoke");
		return e;
	}

	static string Trigger(TALTADOR3DEnemyController e)
	{
		EngineHost.Step();
		string fired = "";
		// The bools are read in a fixed order, so if more than one is set their names run
		// together, e.g. "WalkAttack".
		foreach (string t in new string[] { "Idle", "Walk", "Attack" })
			if (e.anim.GetBool(t))
				fired += t;
		e.anim.Play("Idle");
		return fired;
	}

	[Fact]
	public void EnemyTurnsToTheHeroWalksAttacksAndIdles()
	{
		TALTADORCharacterController hero = HeroOnGround();
		var e = Enemy(new Vector3(1.5f, 1f, 0f), hero.gameObject);

		Assert.Equal("Walk", Trigger(e));
		// A yaw of 270 faces the enemy along negative x, toward the hero at the origin.
		Assert.Equal(270f, e.transform.eulerAngles.y, 1);
		Assert.Equal(-e.Speed, e.rigidbody.velocity.x, 3);

		e.transform.position = new Vector3(-0.8f, 1f, 0f);
		Assert.Equal("Attack", Trigger(e));
		Assert.Equal(90f, e.transform.eulerAngles.y, 1);

		e.transform.position = new Vector3(5f, 1f, 0f);
		Assert.Equal("Idle", Trigger(e));

		// Off screen it waits: no trigger, no turn.
		e.transform.position = new Vector3(-40f, 1f, 0f);
		Assert.Equal("", Trigger(e));
		// The enemy keeps the 270 from the previous check even though the hero now lies on its
		// positive x side.
		Assert.Equal(270f, e.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void HeroWeaponHitsWhileAttackingAndKillsAtHitsCount()
	{
		TALTADORCharacterController hero = HeroOnGround();
		var e = Enemy(new Vector3(1.5f, 1f, 0f), hero.gameObject);
		GameObject weapon = hero.GetComponentInChildren<TALTADORPlayerWeapon>().gameObject;
		GameObject sparks = weapon.GetComponent<TALTADORPlayerWeapon>().HitEffect = Scenes.Effect(weapon, "Sparks");
		EngineHost.Step();

		// Not in an attack animation: the sword passes through.
		EngineHost.Contact("OnTriggerEnter", weapon, e.gameObject);
		Assert.False(e.anim.GetBool("Hit"));

		hero.GetComponent<Animator>().Play("KnightAttackAnim_1");
		EngineHost.Step();
		EngineHost.Contact("OnTriggerEnter", weapon, e.gameObject);
		Assert.True(e.anim.GetBool("Hit"));
		Assert.True(e.HitSoundSFX.isPlaying);
		Assert.True(sparks.particleSystem.isPlaying);

		// Paused for AfterHitDelay, then it walks again.
		e.rigidbody.velocity = Vector3.zero;
		// The pause outlasts four steps but ends within six.
		EngineHost.Step(4);
		Assert.Equal(0f, e.rigidbody.velocity.x);
		EngineHost.Step(2);
		Assert.Equal(-e.Speed, e.rigidbody.velocity.x, 3);

		EngineHost.Contact("OnTriggerEnter", weapon, e.gameObject);
		Assert.True(e.anim.GetBool("Die"));
		Assert.False(e.collider.enabled);
		Assert.False(e.EnemyWeapon.collider.enabled);
		Assert.Null(e.rigidbody);

		EngineHost.Run(e.WaitToDeathEffect);
		Assert.True(e.SmokeEffect.particleSystem.isPlaying);
		Assert.True(e.DeathSoundSFX.isPlaying);
		Assert.False(e.renderer.enabled);
		// The object still exists 1.9 seconds after the death effect and is gone by 2.1.
		EngineHost.Run(1.9f);
		Assert.True(e);
		EngineHost.Run(0.2f);
		Assert.False(e);
	}
}
