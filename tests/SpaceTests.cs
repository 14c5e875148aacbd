/*
 * Engine-hosted tests for the space levels: bullets against tagged targets, a rocket launched from
 * and docked back to its ship, an air defense turret that fires at the ship and dies after enough
 * hits, and a path trigger that moves the camera and ship onto a new iTween path. The ship field
 * is shared state: Rocket() assigns it and Turret() reads it as the turret's target, so a test
 * must set ship before calling Turret(). Assertions rely on Unity's == null being true for
 * destroyed objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpaceTests : EngineTest
{
	GameObject ship;

	/// <summary>
	/// Creates an object whose name and tag are the same string.
	/// </summary>
	static GameObject Tagged(string tag, Vector3 at, params System.Type[] types)
	{
		GameObject go = Scenes.Make(tag, at, types);
		go.tag = tag;
		return go;
	}

	[Fact]
	public void BulletKillsEnemiesAndUfosAndGoesOnAllButHero()
	{
		// "Turret" is not a real tag: it makes an Enemy-tagged object that also carries
		// TALTADORAirDefense.
		foreach (string tag in new[] { "Enemy", "UFO", "Untagged", "Player", "Turret" })
		{
			GameObject b = Scenes.Make("Bullet", Vector3.zero, typeof(TALTADORBullet));
			GameObject o = Tagged(tag == "Turret" ? "Enemy" : tag, Vector3.one, typeof(ENKUFO));
			if (tag == "Turret")
				o.AddComponent<TALTADORAirDefense>();
			EngineHost.Contact("OnCollisionEnter", b, o);
			// Only the Player-tagged target leaves the bullet alive; every other target consumes
			// it.
			Assert.Equal(tag == "Player", b != null);
			// Enemies and UFOs are destroyed. The turret survives a bullet even though it is
			// tagged Enemy, and so do untagged and Player targets.
			Assert.Equal(tag != "Enemy" && tag != "UFO", o != null);
		}
	}

	// A rocket fired from its ship, as the ship does it: undocked, active, flying right.
	TALTADORRocket Rocket()
	{
		ship = Tagged("Spaceship", Vector3.zero, typeof(TALTADORSpaceShipController));
		Scenes.MainCamera(ship).HorizontalAlignment = 0f;
		GameObject go = Scenes.Child(ship, "Rocket", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(TALTADORRocket));
		TALTADORRocket r = go.GetComponent<TALTADORRocket>();
		r.ParentShip = ship;
		r.DockingPosition = Scenes.Child(ship, "Dock");
		r.EngineEffect = Scenes.Child(go, "Engine");
		r.ExplosionPivot = Scenes.Child(go, "Pivot");
		(r.ExplosionEffect = Scenes.Child(go, "Boom")).SetActive(false);
		// One frame lets the ship and rocket initialize while the rocket is still the ship's
		// child, before it is detached and launched.
		EngineHost.Step();
		go.transform.parent = null;
		r.Activated = true;
		go.rigidbody.velocity = new Vector3(10f, 0f, 0f);
		// The rocket flies ten frames at 10 units per second along x.
		EngineHost.Step(10);
		return r;
	}

	static void Exploded(TALTADORRocket r)
	{
		Assert.True(r.ExplosionEffect.activeSelf && r.ExplosionEffect.transform.parent == null);
		// r.rigidbody is false in a bool context once its Rigidbody component is removed, so the
		// exploded rocket must have lost it.
		Assert.False(r.renderer.enabled || r.EngineEffect.activeSelf || r.rigidbody);
	}

	void Docked(TALTADORRocket r)
	{
		Assert.False(r.Activated || r.ExplosionEffect.activeSelf);
		// A docked rocket is back under the ship, and its explosion effect is parented to it again
		// for the next launch.
		Assert.True(r.renderer.enabled && r.transform.parent == ship.transform && r.ExplosionEffect.transform.parent == r.transform);
		Assert.Equal(r.DockingPosition.transform.position, r.transform.position);
	}

	[Fact]
	public void RocketBlowsUpUfosAroundThenDocks()
	{
		TALTADORRocket r = Rocket();
		// UFOs stand at x = 3, 4.5 and 10. Hitting the first must also destroy the one at 4.5 but
		// leave the one at 10.
		GameObject[] ufos = new[] { 3f, 4.5f, 10f }.Select(x => Tagged("UFO", new Vector3(x, 0f, 0f), typeof(BoxCollider), typeof(ENKUFO))).ToArray();
		ParticleSystem fire = Scenes.Effect(ufos[1], "Fire").particleSystem;
		EngineHost.Contact("OnTriggerEnter", r.gameObject, ufos[0]);
		Assert.True(ufos[0] == null && ufos[1] == null && ufos[2] != null);
		// The fire effect of the UFO at 4.5 is detached to the root and keeps playing after its
		// owner is gone.
		Assert.True(fire.isPlaying && fire.transform.parent == null);
		Exploded(r);
		r.ResetRocket();
		Docked(r);
	}

	[Fact]
	public void RocketActsOnlyActiveDocksOffScreenKillsTurretAndOpensDoor()
	{
		TALTADORRocket r = Rocket();
		GameObject door = Tagged("Door", Vector3.zero, typeof(BoxCollider), typeof(TALTADORDoor));
		r.ResetRocket();
		EngineHost.Step();
		// After a reset and one frame the rocket is active again; moving it to y = 20 takes it off
		// screen, and the next frame docks it.
		Assert.True(r.Activated);
		r.transform.position = new Vector3(0f, 20f, 0f);
		EngineHost.Step();
		Docked(r);
		// A docked, inactive rocket ignores the door: the door's collider stays on.
		EngineHost.Contact("OnTriggerEnter", r.gameObject, door);
		Assert.True(door.collider.enabled);

		r.Activated = true;
		TALTADORAirDefense t = Turret();
		// Only the turret's BoxCollider counts as a hit; touching its SphereCollider leaves both
		// the rocket and the turret intact.
		EngineHost.Contact("OnTriggerEnter", r.collider, t.GetComponent<SphereCollider>());
		Assert.True(r.renderer.enabled && !t.ExplosionEffect.activeSelf);
		EngineHost.Contact("OnTriggerEnter", r.collider, t.GetComponent<BoxCollider>());
		Assert.True(t.ExplosionEffect.activeSelf);
		Exploded(r);
		r.ResetRocket();
		r.Activated = true;
		EngineHost.Contact("OnTriggerEnter", r.gameObject, door);
		// An active rocket opens the door, disabling its collider and moving it to y = 1, and
		// explodes as it does so.
		Assert.True(!door.collider.enabled && door.transform.position.y == 1f);
		Exploded(r);
	}

	// An air defense on its stand, with bullets, hit sparks, explosion.
	TALTADORAirDefense Turret()
	{
		// The stand is the gun's parent, so the stand's hidden renderer can later be checked
		// through t.transform.parent.
		GameObject stand = Scenes.Make("Stand", new Vector3(5f, -3f, 0f), typeof(Animator), typeof(MeshRenderer));
		GameObject go = Scenes.Child(stand, "Gun", typeof(MeshRenderer), typeof(BoxCollider), typeof(SphereCollider), typeof(TALTADORAirDefense));
		TALTADORAirDefense t = go.GetComponent<TALTADORAirDefense>();
		go.tag = "Enemy";
		t.Spaceship = ship;
		(t.LBullet = t.RBullet = Scenes.Make("Shot", Vector3.zero, typeof(Rigidbody), typeof(TALTADORBullet))).SetActive(false);
		(t.HitEffect = Scenes.Make("Spark", Vector3.zero)).SetActive(false);
		// Both bullet fields share one inactive template, and both pivots are the gun itself, so
		// both shots start from the same point.
		t.LBulletPivot = t.RBulletPivot = go;
		(t.ExplosionEffect = Scenes.Child(go, "Boom", typeof(ParticleSystem))).SetActive(false);
		t.ExplosionEffect.particleSystem.loop = false;
		EngineHost.Step();
		return t;
	}

	static int Shots()
	{
		return Object.FindObjectsOfType<TALTADORBullet>().Length;
	}

	[Fact]
	public void AirDefenseShootsShipInTriggerAndDiesAfterHits()
	{
		ship = Tagged("Spaceship", new Vector3(-40f, 2f, 0f), typeof(BoxCollider));
		TALTADORAirDefense t = Turret();
		Scenes.MainCamera(t.gameObject).HorizontalAlignment = 0f;
		EngineHost.Contact("OnTriggerEnter", t.gameObject, ship);
		// No shot is fired before ReloadingTime; the two shots, left and right, exist by 0.1 s
		// after it.
		EngineHost.Run(t.ReloadingTime - 0.1f);
		Assert.Equal(0, Shots());
		EngineHost.Run(0.2f);
		// Each shot's velocity must match, within 1e-3, the unit vector from the turret to the
		// ship position plus AimAccurcy, scaled by BulletSpeed.
		Vector3 aim = (ship.transform.position + t.AimAccurcy - t.transform.position).normalized * t.BulletSpeed;
		Rigidbody[] shots = Object.FindObjectsOfType<Rigidbody>();
		Assert.Equal(2, shots.Length);
		Assert.All(shots, s => Assert.True((aim - s.velocity).magnitude < 1e-3f));
		EngineHost.Run(t.ReloadingTime);
		Assert.Equal(4, Shots());
		// Once the ship leaves the trigger, two more reload periods bring no new shots.
		EngineHost.Contact("OnTriggerExit", t.gameObject, ship);
		EngineHost.Run(2f * t.ReloadingTime);
		Assert.Equal(4, Shots());

		GameObject weapon = Tagged("Weapon", t.transform.position);
		// The loop counts down from HitCounts to 0, so it makes HitCounts + 1 weapon contacts; the
		// explosion must not show before the last one.
		for (int i = t.HitCounts; i >= 0; i--)
		{
			Assert.False(t.ExplosionEffect.activeSelf);
			EngineHost.Contact("OnCollisionEnter", t.gameObject, weapon);
		}
		// Each contact leaves one Spark clone, five in all.
		Assert.Equal(5, Object.FindObjectsOfType<Transform>().Count(x => x.name == "Spark(Clone)"));
		Assert.True(t.ExplosionEffect.activeSelf && !t.collider.enabled && !t.transform.parent.renderer.enabled);
		// The dead turret still exists 4.9 s after dying and is gone ten frames later.
		EngineHost.Run(4.9f);
		Assert.NotNull(t.transform.parent);
		EngineHost.Step(10);
		Assert.True(t == null);
	}

	[Fact]
	public void PathTriggerSwitchesCameraAndShipToNewPath()
	{
		// The ship starts one unit below the old pivot, which sits at the origin.
		ship = Scenes.Make("Spaceship", Vector3.down, typeof(TALTADORSpaceShipController));
		iTweenEvent old = Tagged("PathPivot", Vector3.zero, typeof(BoxCollider), typeof(iTweenEvent)).GetComponent<iTweenEvent>();
		iTweenEvent next = Tagged("Next", Vector3.zero, typeof(iTweenEvent)).GetComponent<iTweenEvent>();
		old.Path = new[] { Vector3.zero, Vector3.one };
		next.Path = new[] { 5f * Vector3.up, new Vector3(0.1f, 5f, 0f) };
		ship.GetComponent<TALTADORSpaceShipController>().CameraPivot = old.gameObject;
		Scenes.MainCamera(old.gameObject);
		var p = Tagged("Turn", Vector3.zero, typeof(TALTADORPathAdjustmentTrigger)).GetComponent<TALTADORPathAdjustmentTrigger>();
		p.NewPathToFollow = next.gameObject;
		p.PlayerObject = ship;
		old.Play();
		EngineHost.Step(10);
		// The trigger reacts to the PathPivot-tagged old pivot entering it.
		EngineHost.Contact("OnTriggerEnter", p.gameObject, old.gameObject);
		Assert.True(next.IsPlaying && !old.IsPlaying);
		Assert.Same(next.gameObject, Camera.main.GetComponent<TALTADORCameraController>().Target);
		Assert.Same(next.gameObject, ship.GetComponent<TALTADORSpaceShipController>().CameraPivot);
		EngineHost.Step();
		// For one frame after the switch, the ship keeps its offset to the old pivot.
		Assert.Equal(old.transform.position + Vector3.down, ship.transform.position);
		Vector3 offset = ship.transform.position - next.Path[0];
		EngineHost.Step(10);
		// The ship ends at the new path's last point plus its offset from the path's first point,
		// so it rides the new path at a fixed offset.
		Assert.Equal(next.Path[1] + offset, ship.transform.position);
	}
}
