using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class HazardTests : EngineTest
{
	static T Prop<T>(Vector3 at, params System.Type[] more) where T : Component
	{
		// The extra types come first, so a Rigidbody or renderer is already on the object when the
		// tested component is added.
		return Scenes.Make(typeof(T).Name, at, more.Concat(new[] { typeof(BoxCollider), typeof(T) }).ToArray()).GetComponent<T>();
	}

	static void Meet(string what, Component a, Component b)
	{
		EngineHost.Contact("On" + what, a.gameObject, b.gameObject);
	}

	static Rigidbody[] Bodies(string name)
	{
		return Object.FindObjectsOfType<Rigidbody>().Where(b => b.name == name).ToArray();
	}

	[Fact]
	public void CannonAimsAndFiresWhileTheHeroIsInItsTrigger()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORCannon cannon = Prop<TALTADORCannon>(new Vector3(10f, 1f, 0f));
		cannon.PlayerObject = hero.gameObject;
		cannon.CannonBall = Scenes.Make("Ball", Vector3.zero, typeof(Rigidbody));
		cannon.CannonBall.SetActive(false);
		cannon.CannonBallPivot = Scenes.Child(cannon.gameObject, "Pivot");
		cannon.AimAccurcy = Vector3.zero;
		cannon.ReloadingTime = 0.5f;
		EngineHost.Step();
		Meet("TriggerEnter", hero, cannon);
		// With ReloadingTime 0.5, 1.2 seconds inside the trigger fire two balls, and leaving the
		// trigger adds no more.
		EngineHost.Run(1.2f);
		// From x 10 toward the hero at the origin, aiming turns forward to negative x.
		Assert.Equal(Vector3.left, cannon.transform.forward);
		Rigidbody[] balls = Bodies("Ball(Clone)");
		Assert.Equal(2, balls.Length);
		Assert.All(balls, b => Assert.Equal(new Vector3(-2f, 0f, 0f), b.velocity));

		Meet("TriggerExit", hero, cannon);
		EngineHost.Run(1.2f);
		Assert.Equal(2, Bodies("Ball(Clone)").Length);
	}

	[Fact]
	public void HammerPushesInPulsesAfterStartDelay()
	{
		TALTADORHammerMachine hammer = Prop<TALTADORHammerMachine>(Vector3.zero, typeof(Rigidbody));
		hammer.StartDelay = 0.2f;
		hammer.ForceTime = 0.2f;
		hammer.waitTime = 0.3f;
		hammer.Force = new Vector3(50f, 0f, 0f);
		// Each pushed step adds 50·0.02 = 1 to the speed.
		EngineHost.Step(8);
		Assert.Equal(0f, hammer.rigidbody.velocity.x);
		// By step 30 the speed is 10, which is ten pushed steps, one full push; by step 55 it is
		// 20, so a second push has ended and no third has begun.
		EngineHost.Step(22);
		Assert.Equal(10f, hammer.rigidbody.velocity.x, 3);
		EngineHost.Step(25);
		Assert.Equal(20f, hammer.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void BouncerLaunchesTheHeroOncePerContact()
	{
		TALTADORCharacterController hero = HeroOnGround();
		hero.rigidbody.mass = 2f;
		TALTADORBouncer bouncer = Prop<TALTADORBouncer>(new Vector3(0f, -0.5f, 0f));
		bouncer.TargetObject = Scenes.Make("Target", new Vector3(-4f, 1f, 0f));
		EngineHost.Step();
		Meet("CollisionEnter", hero, bouncer);
		// At 45° over 4 units level: v² = 9.81·16 / (2·0.5·4); across is v/2.5.
		Vector3 launch = new Vector3(-6.264f / 2.5f, 6.264f, 0f);
		Assert.Equal(launch.x, hero.rigidbody.velocity.x, 2);
		Assert.Equal(launch.y, hero.rigidbody.velocity.y, 2);

		hero.rigidbody.velocity = Vector3.zero;
		Meet("CollisionEnter", hero, bouncer);
		// A second contact before CollisionExit leaves the zeroed velocity alone; after an exit,
		// the next contact launches the hero again.
		Assert.Equal(Vector3.zero, hero.rigidbody.velocity);
		Meet("CollisionExit", hero, bouncer);
		Meet("CollisionEnter", hero, bouncer);
		Assert.Equal(launch.y, hero.rigidbody.velocity.y, 2);
	}

	[Fact]
	public void BreakableBreaksForTheAttackingWeapon()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORBreakable box = Prop<TALTADORBreakable>(new Vector3(1f, 1f, 0f), typeof(MeshRenderer), typeof(Rigidbody));
		box.Pieces = Scenes.Child(box.gameObject, "Pieces");
		Rigidbody piece = Scenes.Child(box.Pieces, "Piece", typeof(Rigidbody)).rigidbody;
		box.Pieces.SetActive(false);
		Transform weapon = hero.transform.Find("Weapon");
		EngineHost.Step();
		Meet("TriggerEnter", weapon, box);
		// The hero is not yet in an attack animation, so the box stays whole.
		Assert.False(box.Pieces.activeSelf);

		hero.GetComponent<Animator>().Play("KnightAttackAnim_1");
		EngineHost.Step();
		Meet("TriggerEnter", weapon, box);
		Assert.True(!box.renderer.enabled && !box.collider.enabled && box.rigidbody == null && box.Pieces.activeSelf && piece.velocity != Vector3.zero);
		EngineHost.Run(box.TimeToDestory);
		// Both compare equal to null once destroyed: the box after TimeToDestory, and the piece,
		// its descendant, with it.
		Assert.True(box == null && piece == null);
	}

	[Fact]
	public void WoodBreakableBreaksForAPlainEnemyOnly()
	{
		TALTADORWoodBreakables wood = Prop<TALTADORWoodBreakables>(Vector3.zero, typeof(MeshRenderer));
		GameObject sign = Scenes.Child(wood.gameObject, "Sign", typeof(MeshRenderer));
		sign.tag = "Breakable";
		wood.BreakableParts = Scenes.Child(wood.gameObject, "Parts");
		Rigidbody part = Scenes.Child(wood.BreakableParts, "Part", typeof(Rigidbody), typeof(MeshRenderer)).rigidbody;
		wood.BreakableParts.SetActive(false);
		part.transform.position = Vector3.right;
		Transform spear = Prop<TALTADOREnemyWeapon>(Vector3.zero).transform, boulder = Scenes.Make("Boulder", Vector3.zero, typeof(BoxCollider)).transform;
		spear.tag = boulder.tag = "Enemy";
		EngineHost.Step();
		Meet("TriggerEnter", spear, wood);
		// The spear carries an enemy weapon script, so despite its Enemy tag the wood stays whole.
		Assert.True(wood.renderer.enabled);

		Meet("TriggerEnter", boulder, wood);
		Assert.False(wood.renderer.enabled || wood.collider.enabled);
		// Only the wood's own renderer goes off; the child tagged Breakable keeps its renderer,
		// and the part at x 1 moves away along positive x.
		Assert.True(sign.renderer.enabled && part.renderer.enabled && part.gameObject.activeInHierarchy && part.velocity.x > 0f);
	}

	[Fact]
	public void BranchTriggerStopsTheDogAndDropsTheBranch()
	{
		TALTADORCharacterController hero = HeroOnGround();
		iTweenEvent dog = Prop<iTweenEvent>(Vector3.zero);
		dog.tag = "Dog";
		dog.Path = new[] { Vector3.zero, new Vector3(10f, 0f, 0f) };
		dog.Speed = 5f;
		TALTADORBranchTrigger trigger = Prop<TALTADORBranchTrigger>(new Vector3(1f, 0f, 0f));
		trigger.Dog = dog.gameObject;
		trigger.Branch = Prop<TALTADORBranch>(new Vector3(1f, 5f, 0f), typeof(Rigidbody)).gameObject;
		trigger.Branch.rigidbody.useGravity = false;
		dog.Play();
		// Ten steps start the dog along its path before any contact.
		EngineHost.Step(10);
		Meet("TriggerEnter", hero, trigger);
		// The hero in the trigger neither stops the dog nor drops the branch.
		Assert.True(dog.IsPlaying && !trigger.Branch.rigidbody.useGravity);

		Meet("TriggerEnter", dog, trigger);
		Vector3 stopped = dog.transform.position;
		EngineHost.Step(10);
		Assert.Equal(stopped, dog.transform.position);
		Assert.True(trigger.Branch.rigidbody.useGravity);

		Meet("CollisionEnter", hero, trigger.Branch.transform);
		Assert.True(trigger.Branch.collider.enabled);
		Meet("CollisionEnter", dog, trigger.Branch.transform);
		// The branch's collider goes off only when the dog, not the hero, hits it.
		Assert.False(trigger.Branch.collider.enabled);
	}

	[Fact]
	public void WaterSpawnsDropsUpToParticlesCountOrIsDestroyed()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADOR2DWaterGen gen = Scenes.Make("WaterGen", new Vector3(5f, 5f, 0f), typeof(TALTADOR2DWaterGen)).GetComponent<TALTADOR2DWaterGen>();
		gen.WaterTemplate = Scenes.Make("Drop", Vector3.zero, typeof(SphereCollider), typeof(Rigidbody));
		gen.ParticlesCount = 2;
		TALTADOR2DWaterController create = Prop<TALTADOR2DWaterController>(Vector3.zero), destroy = Prop<TALTADOR2DWaterController>(Vector3.zero);
		create.WaterGenerator = destroy.WaterGenerator = gen.gameObject;
		destroy.ControlActions = TALTADOR2DWaterController.ControlAction.TALTADORWater_Destroy;
		EngineHost.Step();
		Meet("TriggerEnter", hero, create);
		EngineHost.Step(2);
		Assert.Empty(Bodies("Drop(Clone)"));
		// Two steps after the contact give no drop; after a 210 ms real-time sleep, two more steps
		// give one.
		Thread.Sleep(210);
		EngineHost.Step(2);
		Assert.Single(Bodies("Drop(Clone)"));

		Meet("TriggerEnter", hero, destroy);
		// The destroy control removes the clones and the template "Drop" itself.
		Assert.Empty(Bodies("Drop(Clone)").Concat(Bodies("Drop")));
		Meet("TriggerEnter", hero, create);
		for (int i = 0; i < 2; i++)
		{
			Thread.Sleep(210);
			EngineHost.Step(2);
		}
		// With one drop already made before the destroy and ParticlesCount at 2, two more timed
		// rounds leave a single clone.
		Assert.Single(Bodies("Drop(Clone)"));
	}
}
