/*
 * Tests trigger volumes that react when the hero, a tagged object or the camera enters them.
 * Trigger<T> makes a box-collided object with T at the origin. Enter delivers OnTriggerEnter from
 * the entrant to it directly, so the contact needs no physics step. Where the effect eases over
 * time (camera, light, tween), the test then steps or runs the engine. Near compares vectors to
 * within 0.001.
 */
using UnityEngine;
using Xunit;

public class LevelTriggerTests : EngineTest
{
	class Soldier : MonoBehaviour
	{
		/// <summary>
		/// Counts StartAnimation calls; the army event is expected to send one to each receiver and
		/// its children.
		/// </summary>
		public int Started;
		void StartAnimation() { Started++; }
	}

	static T Trigger<T>() where T : Component
	{
		return Scenes.Make(typeof(T).Name, Vector3.zero, typeof(BoxCollider), typeof(T)).GetComponent<T>();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, actual.ToString());
	}

	static void Enter(Component who, Component trigger)
	{
		EngineHost.Contact("OnTriggerEnter", who.gameObject, trigger.gameObject);
	}

	[Fact]
	public void ActivationTriggersActForTheHeroOrASpaceship()
	{
		TALTADORCharacterController hero = HeroOnGround();
		Transform ship = Scenes.Make("Ship", Vector3.zero, typeof(BoxCollider)).transform, crate = Scenes.Make("Crate", Vector3.zero, typeof(BoxCollider)).transform;
		TALTADORActivationTrigger on = Trigger<TALTADORActivationTrigger>(), off = Trigger<TALTADORActivationTrigger>(), kill = Trigger<TALTADORActivationTrigger>();
		on.Target = Scenes.Make("Door", Vector3.zero);
		on.Target.SetActive(false);
		off.Target = kill.Target = Scenes.Make("Wall", Vector3.zero);
		off.TriggerType = TALTADORActivationTrigger.TriggerTypes.Trigger_Deactivate;
		kill.TriggerType = TALTADORActivationTrigger.TriggerTypes.Trigger_Destroy;
		// A crate is neither the hero nor tagged Spaceship, so the door stays off.
		Enter(crate, on);
		Assert.False(on.Target.activeSelf);
		Enter(hero, on);
		Assert.True(on.Target.activeSelf);
		// The Spaceship tag lets an object other than the hero fire the trigger.
		ship.tag = "Spaceship";
		Enter(ship, off);
		Assert.False(off.Target.activeSelf);
		Enter(hero, kill);
		// == null uses the engine's object equality, which is true once the target has been
		// destroyed.
		Assert.True(kill.Target == null);
	}

	[Fact]
	public void CameraFollowsAndTriggersChangeItsFollowing()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORCameraController cam = Camera.main.GetComponent<TALTADORCameraController>();
		TALTADORObjectFollowCamera sky = Trigger<TALTADORObjectFollowCamera>();
		sky.TargetToFollow = Camera.main;
		// Ten seconds let the camera settle on the hero while the sky object follows the main
		// camera.
		EngineHost.Run(10f);
		// At rest the offsets come out divided by LerpSpeed (0.05).
		Near(new Vector3(20f, 1f, -6.4f), cam.transform.position);

		TALTADORCameraAdjustmentTrigger adjust = Trigger<TALTADORCameraAdjustmentTrigger>();
		adjust.CameraDistance = 0.5f;
		adjust.VerticalAlignment = 0.1f;
		adjust.HorizontalAlignment = -0.2f;
		adjust.ChangeRotation = true;
		adjust.NewRotation = new Vector3(0f, 30f, 0f);
		Enter(hero, adjust);
		// Twenty seconds let the new distance, alignments and 30-degree yaw reach the camera; the
		// sky follower matches its position exactly.
		EngineHost.Run(20f);
		Near(new Vector3(-4f, 3f, -10f), cam.transform.position);
		Assert.Equal(cam.transform.position, sky.transform.position);
		Assert.Equal(30f, cam.transform.eulerAngles.y, 0);
		// A second trigger that changes only rotation turns the camera on to 60 degrees.
		TALTADORCameraAdjustmentTrigger turn = Trigger<TALTADORCameraAdjustmentTrigger>();
		turn.ChangeRotation = true;
		turn.NewRotation = new Vector3(0f, 60f, 0f);
		Enter(hero, turn);
		EngineHost.Run(20f);
		Assert.Equal(60f, cam.transform.eulerAngles.y, 0);

		TALTADORCameraZoomTrigger zoom = Trigger<TALTADORCameraZoomTrigger>();
		zoom.NewZoom = 0.25f;
		// The zoom applies at once: Distance equals NewZoom without a step.
		Enter(hero, zoom);
		Assert.Equal(0.25f, cam.Distance);
	}

	[Fact]
	public void CameraStartTriggerSwitchesCameras()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORCameraStartTrigger start = Trigger<TALTADORCameraStartTrigger>();
		start.OldCamera = Camera.main;
		start.TargetCamera = Scenes.Make("Camera2", Vector3.zero, typeof(Camera)).camera;
		start.TargetCamera.tag = "MainCamera";
		// The new camera is tagged MainCamera but disabled, so it becomes Camera.main only when
		// the trigger enables it.
		start.TargetCamera.enabled = false;
		Enter(hero, start);
		Assert.Same(start.TargetCamera, Camera.main);
		// The new camera takes the old camera's position.
		Assert.Equal(start.OldCamera.transform.position, start.TargetCamera.transform.position);
	}

	[Fact]
	public void LightAdjustEasesTheLight()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORLightAdjust adjust = Trigger<TALTADORLightAdjust>();
		adjust.DirectionalLight = Scenes.Make("Sun", Vector3.zero, typeof(Light)).light;
		adjust.newIntensity = 0.2f;
		adjust.Speed = 0.1f;
		// Five steps before entry leave the intensity at 1; easing starts only when the hero
		// enters.
		EngineHost.Step(5);
		Assert.Equal(1f, adjust.DirectionalLight.intensity);
		Enter(hero, adjust);
		EngineHost.Step();
		// One step moves a tenth of the way from 1 toward 0.2: 1 - 0.1 × 0.8 = 0.92.
		Assert.Equal(0.92f, adjust.DirectionalLight.intensity, 4);
		// After 3 s the intensity has reached 0.2 to three decimals.
		EngineHost.Run(3f);
		Assert.Equal(0.2f, adjust.DirectionalLight.intensity, 3);
	}

	[Fact]
	public void ArmyEventStartsItsReceiversForTheCamera()
	{
		TALTADORArmyAnimationEvent army = Trigger<TALTADORArmyAnimationEvent>();
		GameObject troop = Scenes.Make("Troop", Vector3.zero, typeof(Soldier));
		Soldier lead = troop.GetComponent<Soldier>(), rank = Scenes.Child(troop, "Rank", typeof(Soldier)).GetComponent<Soldier>();
		army.Recievers = new[] { troop };
		Transform eye = Scenes.Make("Eye", Vector3.zero, typeof(BoxCollider)).transform;
		// An untagged entrant starts nothing. Once tagged Camera, it makes the event call
		// StartAnimation once on the receiver and once on its child.
		Enter(eye, army);
		Assert.Equal(0, lead.Started);
		eye.tag = "Camera";
		Enter(eye, army);
		Assert.True(lead.Started == 1 && rank.Started == 1);
	}

	[Fact]
	public void PlatformTriggerPlaysItsTweenOnce()
	{
		TALTADORCharacterController hero = HeroOnGround();
		iTweenEvent platform = Scenes.Make("Platform", Vector3.zero, typeof(iTweenEvent)).GetComponent<iTweenEvent>();
		platform.Path = new[] { new Vector3(0f, 2f, 0f), new Vector3(0f, 6f, 0f) };
		TALTADORPlatformTrigger trigger = Trigger<TALTADORPlatformTrigger>();
		trigger.EventReciever = platform.gameObject;
		// One step lets the tween component start before the trigger fires.
		EngineHost.Step();
		Enter(hero, trigger);
		EngineHost.Step(100);
		Assert.Equal(new Vector3(0f, 4f, 0f), platform.transform.position);
		// A second entry leaves the platform where it is, so the tween plays only once.
		Enter(hero, trigger);
		Assert.Equal(new Vector3(0f, 4f, 0f), platform.transform.position);
	}
}
