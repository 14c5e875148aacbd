using UnityEngine;
using Xunit;

public class HeroTests : EngineTest
{
	[Fact]
	public void HeroStandsRunsRightAndJumps()
	{
		TALTADORCharacterController hero = HeroOnGround();
		Animator anim = hero.GetComponent<Animator>();
		Assert.Equal(0, anim.GetInteger("Speed"));

		Input.SetAxis("Horizontal", 1f);
		EngineHost.Step(5);
		Assert.Equal(1, anim.GetInteger("Speed"));
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Right, hero.PlayerDirection);

		Input.Press("Jump");
		EngineHost.Step();
		Assert.True(anim.GetBool("JumpTrigger"));
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
	}

	static GameObject Box(string tag, Vector3 at)
	{
		GameObject go = Scenes.Make(tag, at, typeof(BoxCollider));
		go.tag = tag;
		return go;
	}

	static GameObject Pad(float x, TALTADORCharacterController hero, TALTADORJoystickButton.JoystickButtonType type)
	{
		GameObject go = Scenes.Make("Pad", Vector3.zero, typeof(GUITexture), typeof(TALTADORJoystickButton));
		go.guiTexture.pixelInset = new Rect(x, 0f, 200f, 200f);
		go.GetComponent<TALTADORJoystickButton>().ButtonType = type;
		go.GetComponent<TALTADORJoystickButton>().PlayerObject = hero.gameObject;
		return go;
	}

	static void Touch(float x, float y)
	{
		Input.SetTouches(new Touch(new Vector2(x, y), TouchPhase.Began));
		EngineHost.Step(2);
	}

	[Fact]
	public void HeroRunsLeftWithTheCameraMirroredAndStandsWhenLetGo()
	{
		TALTADORCharacterController hero = HeroOnGround();
		Input.SetAxis("Horizontal", -1f);
		EngineHost.Step(2);
		Assert.Equal(-hero.Speed, hero.rigidbody.velocity.x, 3);
		Assert.Equal(180f, hero.transform.eulerAngles.y, 1);
		Assert.Equal(-1f, Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment);
		Assert.Equal(1, hero.GetComponent<Animator>().GetInteger("Speed"));
		Assert.True(hero.playerSoundFX.RunSoundFX.isPlaying);

		Input.SetAxis("Horizontal", 0f);
		EngineHost.Step();
		Assert.Equal(0, hero.GetComponent<Animator>().GetInteger("Speed"));
	}

	[Fact]
	public void StickTiltRunsAndPadButtonsJumpAndAttack()
	{
		Scenes.Ground(-20f, 20f);
		TALTADORCharacterController hero = Scenes.Hero(Vector3.zero);
		Scenes.MainCamera(hero.gameObject);
		hero.joystick = Pad(0f, hero, 0).AddComponent<JoyStick>();
		hero.JoystickDecoration = Pad(0f, hero, 0);
		hero.JumpButton = Pad(400f, hero, TALTADORJoystickButton.JoystickButtonType.BUTTON_JUMP).GetComponent<TALTADORJoystickButton>();
		hero.AttackButton = Pad(800f, hero, TALTADORJoystickButton.JoystickButtonType.BUTTON_ATTACK).GetComponent<TALTADORJoystickButton>();
		hero.joystick.GetComponent<TALTADORJoystickButton>().enabled = hero.JoystickDecoration.GetComponent<TALTADORJoystickButton>().enabled = false;

		Touch(150f, 100f);
		Assert.Equal(hero.Speed * 0.5f, hero.rigidbody.velocity.x, 3);
		Assert.Equal(1, hero.GetComponent<Animator>().GetInteger("Speed"));

		Touch(500f, 100f);
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
		Assert.True(hero.playerSoundFX.JumpSoundFX.isPlaying);

		Touch(900f, 100f);
		Assert.True(hero.GetComponent<Animator>().GetBool("Attack1Trigger"));
		Assert.True(hero.playerSoundFX.AttacksSoundFX[0].isPlaying);
	}

	[Fact]
	public void JumpNeedsTheGroundRayAndControl()
	{
		TALTADORCharacterController hero = HeroOnGround();
		hero.FreezeControl();
		Input.Press("Jump");
		EngineHost.Step();
		Assert.Equal(0f, hero.rigidbody.velocity.y);

		hero.UnFreeze();
		hero.transform.position = new Vector3(0f, 2.2f, 0f);
		Input.Release("Jump");
		EngineHost.Step();
		Input.Press("Jump");
		EngineHost.Step();
		Assert.Equal(0f, hero.rigidbody.velocity.y);
	}

	[Fact]
	public void FreezesHoldUntilUnFreezeOrLandingAndForceRunDrivesTheWinningRun()
	{
		TALTADORCharacterController hero = HeroOnGround();
		Input.SetAxis("Horizontal", -1f);
		EngineHost.Step();

		// The cart's freeze: no more running or turning until UnFreeze.
		hero.FreezeControl(false);
		Input.SetAxis("Horizontal", 1f);
		EngineHost.Step(2);
		Assert.Equal(0, hero.GetComponent<Animator>().GetInteger("Speed"));
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Left, hero.PlayerDirection);
		hero.UnFreeze();
		EngineHost.Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);

		// A bouncer throws it; control comes back on landing, with the jump effect and ground sound.
		TALTADORBouncer bouncer = Box("Bouncer", Vector3.down).AddComponent<TALTADORBouncer>();
		bouncer.TargetObject = Box("Target", new Vector3(6f, 0f, 0f));
		bouncer.FreezePlayer = true;
		EngineHost.Step();
		EngineHost.Contact("OnCollisionEnter", bouncer.gameObject, hero.gameObject);
		float thrown = hero.rigidbody.velocity.x;
		Assert.True(thrown > 0f);
		EngineHost.Step(10);
		Assert.Equal(thrown, hero.rigidbody.velocity.x);
		Assert.False(hero.JumpEffect.particleSystem.isPlaying);
		hero.transform.position = new Vector3(0f, 1f, 0f);
		EngineHost.Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
		Assert.True(hero.JumpEffect.particleSystem.isPlaying);
		Assert.True(hero.playerSoundFX.GroundTouchSoundSFX.isPlaying);

		// The winning platform stops input and runs the hero right.
		hero.WinningFreeze = true;
		hero.forceRun(0.5f);
		EngineHost.Step();
		Assert.Equal(hero.Speed * 0.5f, hero.rigidbody.velocity.x, 3);
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Right, hero.PlayerDirection);
	}

	[Fact]
	public void HeroHangsOnAWallThenWallJumpsAwayAndInputWaitsUntilLanding()
	{
		Scenes.Ground(-20f, 20f);
		TALTADORCharacterController hero = Scenes.Hero(new Vector3(0f, 3f, 0f));
		TALTADORCameraController cam = Scenes.MainCamera(hero.gameObject);
		Box("Wall", new Vector3(2f, 5f, 0f)).GetComponent<BoxCollider>().size = new Vector3(1f, 10f, 1f);
		EngineHost.Step();
		Assert.Equal(hero.WallFriction, hero.rigidbody.drag);
		Assert.True(hero.WallHangEffect.particleSystem.isPlaying);
		hero.WallHangEffect.particleSystem.Stop();

		// Hanging: the effect does not play again and input is ignored for 550 ms.
		Input.SetAxis("Horizontal", -1f);
		EngineHost.Step(2);
		Assert.False(hero.WallHangEffect.particleSystem.isPlaying);
		Assert.Equal(0f, hero.rigidbody.velocity.x);
		Input.SetAxis("Horizontal", 0f);
		System.Threading.Thread.Sleep(560);

		Input.Press("Jump");
		EngineHost.Step();
		Assert.Equal(new Vector3(-hero.WallJumpForce.x, hero.WallJumpForce.y, 0f), hero.rigidbody.velocity);
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Left, hero.PlayerDirection);
		Assert.True(cam.HorizontalAlignment < 0f);
		Assert.True(hero.GetComponent<Animator>().GetBool("WallJumpTrigger"));

		Input.SetAxis("Horizontal", 1f);
		EngineHost.Step(3);
		Assert.Equal(-hero.WallJumpForce.x, hero.rigidbody.velocity.x);
		Assert.Equal(hero.DefaultDrag, hero.rigidbody.drag);

		hero.transform.position = new Vector3(-5f, 1f, 0f);
		EngineHost.Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
	}
}
