/*
 * Drives the character controller with simulated input, touches and contact messages, then checks
 * its velocity, facing, drag, animator parameters, sounds and effects. HeroOnGround and the Scenes
 * helpers set up the hero, ground and following camera. Hit delivers a collision or trigger
 * message from another object straight to the hero, without a physics step. Touch places one touch
 * at a screen x and steps two frames. Where a second jump is needed, the tests release Jump before
 * pressing it again.
 */
using UnityEngine;
using Xunit;
using Hero = TALTADORCharacterController;
using Dir = TALTADORCharacterController.PlayerDirections;
using Pads = TALTADORJoystickButton.JoystickButtonType;

public class HeroTests : EngineTest
{
	[Fact]
	public void HeroStandsRunsRightAndJumps()
	{
		// Speed is an integer animator parameter: the tests read 0 when standing and 1 when
		// running.
		TALTADORCharacterController hero = HeroOnGround();
		Animator anim = hero.GetComponent<Animator>();
		Assert.Equal(0, anim.GetInteger("Speed"));

		Input.SetAxis("Horizontal", 1f);
		EngineHost.Step(5);
		Assert.Equal(1, anim.GetInteger("Speed"));
		// Five frames let the horizontal velocity reach Speed, compared to three decimals.
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Right, hero.PlayerDirection);

		Input.Press("Jump");
		EngineHost.Step();
		Assert.True(anim.GetBool("JumpTrigger"));
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
	}

	static GameObject Box(string tag, Vector3 at)
	{
		// The box is tagged with the same string as its name, because the hero tells contacts
		// apart by tag.
		GameObject go = Scenes.Make(tag, at, typeof(BoxCollider));
		go.tag = tag;
		return go;
	}

	static Animator Anim(Component c)
	{
		return c.GetComponent<Animator>();
	}

	static void Step(int frames = 1)
	{
		EngineHost.Step(frames);
	}

	/// <summary>
	/// Sends the message as though the hero had touched other; OnCollisionEnter is used unless
	/// another message is given.
	/// </summary>
	static void Hit(Hero hero, GameObject other, string message = "OnCollisionEnter")
	{
		EngineHost.Contact(message, hero.gameObject, other);
	}

	static GameObject Pad(float x)
	{
		GameObject go = Scenes.Make("Pad", Vector3.zero, typeof(GUITexture));
		// Places a 200 by 200 pad whose left edge is at x and whose bottom is at 0, so a touch at
		// y 100 is halfway up it.
		go.guiTexture.pixelInset = new Rect(x, 0f, 200f, 200f);
		return go;
	}

	static TALTADORJoystickButton Button(float x, Pads type)
	{
		TALTADORJoystickButton b = Pad(x).AddComponent<TALTADORJoystickButton>();
		b.ButtonType = type;
		return b;
	}

	static void Touch(float x)
	{
		// A single new touch at (x, 100), followed by two frames so the controller sees it.
		Input.SetTouches(new Touch(new Vector2(x, 100f), TouchPhase.Began));
		Step(2);
	}

	[Fact]
	public void HeroRunsLeftWithTheCameraMirroredAndStandsWhenLetGo()
	{
		Hero hero = HeroOnGround();
		Input.SetAxis("Horizontal", -1f);
		Step(2);
		Assert.Equal(-hero.Speed, hero.rigidbody.velocity.x, 3);
		// Facing left turns the hero to a yaw of 180 and sets the camera's horizontal alignment to
		// -1.
		Assert.Equal(180f, hero.transform.eulerAngles.y, 1);
		Assert.Equal(-1f, Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment);
		Assert.Equal(1, Anim(hero).GetInteger("Speed"));
		Assert.True(hero.playerSoundFX.RunSoundFX.isPlaying);

		Input.SetAxis("Horizontal", 0f);
		// Releasing the axis drops Speed back to 0 after one frame.
		Step();
		Assert.Equal(0, Anim(hero).GetInteger("Speed"));
	}

	[Fact]
	public void StickTiltRunsAndPadButtonsJumpAndAttack()
	{
		Scenes.Ground(-20f, 20f);
		Hero hero = Scenes.Hero(Vector3.zero);
		Scenes.MainCamera(hero.gameObject);
		hero.joystick = Pad(0f).AddComponent<JoyStick>();
		hero.JoystickDecoration = Pad(0f);
		hero.JumpButton = Button(400f, Pads.BUTTON_JUMP);
		hero.AttackButton = Button(800f, Pads.BUTTON_ATTACK);

		// 150 lies inside the stick pad spanning 0 to 200, 50 pixels right of its centre at 100.
		// The test expects this half tilt to give Speed × 0.5.
		Touch(150f);
		Assert.Equal(hero.Speed * 0.5f, hero.rigidbody.velocity.x, 3);

		// 500 falls in the jump button (400 to 600) and 900 in the attack button (800 to 1000).
		Touch(500f);
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
		Assert.True(hero.playerSoundFX.JumpSoundFX.isPlaying);

		Touch(900f);
		Assert.True(Anim(hero).GetBool("Attack1Trigger"));
		Assert.True(hero.playerSoundFX.AttacksSoundFX[0].isPlaying);
	}

	[Fact]
	public void JumpNeedsTheGroundRayAndControl()
	{
		Hero hero = HeroOnGround();
		// While control is frozen, the jump press leaves vertical velocity at 0.
		hero.FreezeControl();
		Input.Press("Jump");
		Step();
		Assert.Equal(0f, hero.rigidbody.velocity.y);

		hero.UnFreeze();
		// At y = 2.2 the hero is off the ground, so the jump is refused even with control back.
		hero.transform.position = new Vector3(0f, 2.2f, 0f);
		// Jump is released first so that the next press is a new one.
		Input.Release("Jump");
		Step();
		Input.Press("Jump");
		Step();
		Assert.Equal(0f, hero.rigidbody.velocity.y);
	}

	[Fact]
	public void FreezesHoldUntilUnFreezeOrLandingAndForceRunDrivesTheWinningRun()
	{
		Hero hero = HeroOnGround();
		Input.SetAxis("Horizontal", -1f);
		Step();

		// The cart's freeze: no more running or turning until UnFreeze.
		hero.FreezeControl(false);
		// FreezeControl(false) keeps Speed at 0 and the hero facing left while the right axis is
		// held. After UnFreeze, the held axis runs him right.
		Input.SetAxis("Horizontal", 1f);
		Step(2);
		Assert.Equal(0, Anim(hero).GetInteger("Speed"));
		Assert.Equal(Dir.Direction_Left, hero.PlayerDirection);
		hero.UnFreeze();
		Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);

		// The bouncer's throw holds until landing.
		TALTADORBouncer bouncer = Box("Bouncer", Vector3.down).AddComponent<TALTADORBouncer>();
		bouncer.TargetObject = Box("Target", new Vector3(6f, 0f, 0f));
		bouncer.FreezePlayer = true;
		// One step lets the bouncer start before the contact.
		Step();
		Hit(hero, bouncer.gameObject);
		float thrown = hero.rigidbody.velocity.x;
		Step(10);
		// Ten frames later the thrown x velocity is unchanged, and no jump effect plays while
		// airborne.
		Assert.Equal(thrown, hero.rigidbody.velocity.x);
		Assert.False(hero.JumpEffect.particleSystem.isPlaying);
		// Setting the hero on the ground counts as landing. Control returns, and the landing
		// effect and ground-touch sound play.
		hero.transform.position = Vector3.up;
		Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
		Assert.True(hero.JumpEffect.particleSystem.isPlaying);
		Assert.True(hero.playerSoundFX.GroundTouchSoundSFX.isPlaying);

		// The winning platform stops input and runs the hero right.
		hero.WinningFreeze = true;
		// With WinningFreeze set, forceRun(0.5) is expected to run the hero right at half Speed.
		hero.forceRun(0.5f);
		Step();
		Assert.Equal(hero.Speed * 0.5f, hero.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void HeroHangsOnAWallThenWallJumpsAwayAndInputWaitsUntilLanding()
	{
		Scenes.Ground(-20f, 20f);
		Hero hero = Scenes.Hero(new Vector3(0f, 3f, 0f));
		Scenes.MainCamera(hero.gameObject);
		// A wall 10 high beside the hero's fall. Touching it sets drag to WallFriction and starts
		// the hang effect.
		Box("Wall", new Vector3(2f, 5f, 0f)).GetComponent<BoxCollider>().size = new Vector3(1f, 10f, 1f);
		Step();
		Assert.Equal(hero.WallFriction, hero.rigidbody.drag);
		Assert.True(hero.WallHangEffect.particleSystem.isPlaying);
		// The effect is stopped by hand so the next check shows whether hanging starts a second
		// one.
		hero.WallHangEffect.particleSystem.Stop();

		// Hanging: no second effect, input ignored for 550 ms.
		Input.SetAxis("Horizontal", -1f);
		Step(2);
		Assert.False(hero.WallHangEffect.particleSystem.isPlaying);
		Assert.Equal(0f, hero.rigidbody.velocity.x);
		Input.SetAxis("Horizontal", 0f);
		// The wait is real time, not engine steps, so the clock must pass the 550 ms window; 560
		// leaves a 10 ms margin.
		System.Threading.Thread.Sleep(560);

		Input.Press("Jump");
		Step();
		// The wall is on the right, so the wall jump goes left: x is negated, y is kept, and the
		// hero turns left.
		Assert.Equal(new Vector3(-hero.WallJumpForce.x, hero.WallJumpForce.y, 0f), hero.rigidbody.velocity);
		Assert.Equal(Dir.Direction_Left, hero.PlayerDirection);
		Assert.True(Anim(hero).GetBool("WallJumpTrigger"));

		Input.SetAxis("Horizontal", 1f);
		// Right input is ignored in the air after a wall jump. x stays at -WallJumpForce.x, and
		// drag is back to DefaultDrag.
		Step(3);
		Assert.Equal(-hero.WallJumpForce.x, hero.rigidbody.velocity.x);
		Assert.Equal(hero.DefaultDrag, hero.rigidbody.drag);

		// Setting the hero down away from the wall is the landing that gives input back.
		hero.transform.position = new Vector3(-5f, 1f, 0f);
		Step();
		Assert.Equal(hero.Speed, hero.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void AttackingEnemyKnocksBackAndKillsTheHeroThenTheLevelReloads()
	{
		int loads = 0;
		// The scene factory counts each load and rebuilds the hero and camera, so a reload shows
		// up in loads.
		EngineHost.Scenes["Level"] = () => { loads++; Scenes.MainCamera(Scenes.Hero(Vector3.zero).gameObject); };
		EngineHost.LoadScene("Level");
		Step();
		TALTADORCameraController cam = Camera.main.GetComponent<TALTADORCameraController>();
		Hero hero = cam.Target.GetComponent<Hero>();
		var e = EnemyTests.Enemy(new Vector3(1.5f, 1f, 0f), hero.gameObject);
		// The enemy's Attack state is what makes the contact lethal.
		e.anim.Play("Attack");
		// The body is kept before the hit because afterwards hero.rigidbody is null, yet its
		// knockback velocity is still checked.
		Rigidbody body = hero.rigidbody;
		Hit(hero, e.gameObject);
		Assert.True(hero.Death);
		Assert.Null(hero.rigidbody);
		Assert.True(hero.DeathEffect.activeSelf);
		Assert.True(Anim(hero).GetBool("DeathTrigger"));
		// The knockback (-18, 10, 0) throws the hero up and away from the enemy on his right.
		Assert.Equal(new Vector3(-18f, 10f, 0f), body.velocity);

		// The lose effect is still off at 1.4 s and on by 1.6 s, with the fade shown and the UI
		// hidden. The level reloads between 3.8 and 4.2 s.
		EngineHost.Run(1.4f);
		Assert.False(cam.EffectObject.activeSelf);
		EngineHost.Run(0.2f);
		Assert.True(cam.EffectObject.activeSelf && cam.FadeScreen.activeSelf && !cam.uiGUI.activeSelf);
		Assert.True(Anim(cam.EffectObject.transform).GetBool("LoseAnimTrigger"));
		EngineHost.Run(2.2f);
		Assert.Equal(1, loads);
		EngineHost.Run(0.4f);
		Assert.Equal(2, loads);
	}

	Hero Touched(string tag, string message = "OnCollisionEnter")
	{
		// Starts from a fresh scene each call, then touches the hero with a box carrying the given
		// tag one unit to his right.
		Dispose();
		Hero hero = HeroOnGround();
		Hit(hero, Box(tag, Vector3.right), message);
		return hero;
	}

	[Fact]
	public void ContactsThatKillOrSpareTheHero()
	{
		// An armed enemy hurts only while attacking an unarmed, mortal hero.
		Hero hero = HeroOnGround();
		// Three contacts that must not kill: the enemy idle, the hero mid KnightAttackAnim_2 while
		// the enemy attacks, and the hero invincible.
		var e = EnemyTests.Enemy(new Vector3(1.5f, 1f, 0f), hero.gameObject);
		Hit(hero, e.gameObject);
		Anim(hero).Play("KnightAttackAnim_2");
		e.anim.Play("Attack");
		Step();
		Hit(hero, e.gameObject);
		Anim(hero).Play("Idle");
		hero.Invincible = true;
		Step();
		Hit(hero, e.gameObject);
		Assert.False(hero.Death);

		// A static hazard armed by that enemy hurts while the enemy attacks.
		hero.Invincible = false;
		// An EnemyStatic object whose child weapon belongs to the enemy kills only while that
		// enemy plays Attack.
		GameObject spikes = Box("EnemyStatic", Vector3.right);
		Scenes.Child(spikes, "Blade").AddComponent<TALTADOREnemyWeapon>().EnemyController = e;
		e.anim.Play("Idle");
		Hit(hero, spikes, "OnTriggerEnter");
		Assert.False(hero.Death);
		e.anim.Play("Attack");
		Hit(hero, spikes, "OnTriggerEnter");
		Assert.True(hero.Death);

		// Bare tagged boxes: Enemy, EnemyStatic and DeathPath kill at once. Track kills only after
		// TrackKills is set.
		Assert.True(Touched("Enemy").Death);
		Assert.True(Touched("EnemyStatic", "OnTriggerEnter").Death);
		Assert.True(Touched("DeathPath").Death);
		hero = Touched("Track");
		Assert.False(hero.Death);
		hero.TrackKills = true;
		Hit(hero, Box("Track", Vector3.right));
		Assert.True(hero.Death);

		hero = Touched("Untagged");
		// Entering water shows the hidden splash object, raises drag to 5, moves the hero to z =
		// 0.28 and kills him.
		GameObject splash = hero.WaterSplashEffect = Scenes.Make("Splash", Vector3.zero);
		splash.SetActive(false);
		hero.WaterEffectYOffset = 0.5f;
		Rigidbody body = hero.rigidbody;
		Hit(hero, Box("Water", Vector3.down), "OnTriggerEnter");
		Assert.True(splash.activeSelf);
		Assert.Equal(new Vector3(0f, 4.5f, 0f), splash.transform.position);
		Assert.Equal(5f, body.drag);
		Assert.Equal(0.28f, hero.transform.position.z);
		Assert.True(hero.Death);
	}

	[Fact]
	public void AnExtraLifeTakesOneHitThenHitsAreIgnoredForTwoSeconds()
	{
		Hero hero = HeroOnGround();
		// The life is picked up by trigger, parented to the hero, and its collider is disabled.
		GameObject life = Box("Life", Vector3.right);
		life.AddComponent<TALTADORCollectableLife>();
		Step();
		Hit(hero, life, "OnTriggerEnter");
		Assert.Same(hero.transform, life.transform.parent);
		Assert.False(life.collider.enabled);

		GameObject enemy = Box("Enemy", Vector3.right);
		// The first enemy hit spends the extra life and sets Hit. A hit at 1.9 s is ignored, and
		// one at 2.1 s kills.
		Hit(hero, enemy);
		Assert.False(hero.ExtraLife);
		Assert.True(Anim(hero).GetBool("Hit"));
		EngineHost.Run(1.9f);
		Hit(hero, enemy);
		Assert.False(hero.Death);
		EngineHost.Run(0.2f);
		Hit(hero, enemy);
		Assert.True(hero.Death);
	}

	[Fact]
	public void LandingOnEnemiesBouncesTheHeroAndHitsThem()
	{
		Scenes.Ground(-20f, 20f);
		// The hero starts 0.7 above the enemy at y = 2.5 and lands on it in one step. He bounces
		// to JumpForce, the enemy takes Hit, the sound plays, and the head-hit effect appears at
		// (0, 3, -1).
		Hero hero = Scenes.Hero(new Vector3(0f, 3.2f, 0f));
		Scenes.MainCamera(hero.gameObject);
		var e = EnemyTests.Enemy(new Vector3(0f, 2.5f, 0f), hero.gameObject);
		GameObject plain = Box("Enemy", new Vector3(9f, 2.5f, 0f));
		plain.AddComponent<TALTADOREnemy>();
		Vector3 above = hero.transform.position;
		Step();
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
		Assert.True(e.anim.GetBool("Hit"));
		Assert.True(hero.playerSoundFX.EnemyHeadHitSoundSFX.isPlaying);
		Assert.Equal(new Vector3(0f, 3f, -1f), hero.HeadHitEffect.transform.position);
		Assert.True(hero.HeadHitEffect.particleSystem.isPlaying);

		// One stomp per 0.1 s; the second, at HitsCount, kills.
		hero.transform.position = above;
		// Put back above at once, within the 0.1 s gap, the second stomp does not count.
		Step();
		Assert.False(e.anim.GetBool("Die"));
		EngineHost.Run(0.1f);
		// After 0.1 s the second stomp reaches HitsCount and sets Die.
		hero.transform.position = above;
		Step();
		Assert.True(e.anim.GetBool("Die"));

		EngineHost.Run(0.1f);
		hero.transform.position = above + 9f * Vector3.right;
		Step();
		// Assert.False on the object checks that it was destroyed, since a destroyed engine object
		// converts to false.
		Assert.False(plain);
	}

	[Fact]
	public void HeroHangsOnARopeJumpsOffInTheAirAndRidesAFastPlatform()
	{
		Hero hero = HeroOnGround();
		Input.SetAxis("Horizontal", 1f);
		Input.Press("Jump");
		// Eight frames of running jump leave the hero in the air before he meets the rope.
		Step(8);
		Input.SetAxis("Horizontal", 0f);
		Input.Release("Jump");
		hero.rigidbody.velocity = Vector3.zero;
		GameObject rope = Box("Rope", 50f * Vector3.up);
		rope.AddComponent<Rigidbody>();
		// With the frames animation flipped, the hinge anchor is expected at (-0.5, 0.5, 0).
		hero.GetComponent<TALTADORFramesAnimation>().FlipX = true;
		Hit(hero, rope);
		Assert.Same(rope.rigidbody, hero.hingeJoint.connectedBody);
		Assert.Equal(new Vector3(-0.5f, 0.5f, 0f), hero.hingeJoint.anchor);
		Assert.True(Anim(hero).GetBool("RopeTrigger"));
		Step();
		Input.Press("Jump");
		Step();
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);

		// One joint at a time.
		GameObject platform = Scenes.Make("Platform", Vector3.zero, typeof(Rigidbody));
		// While the rope joint exists, the platform call leaves it in place.
		hero.setOnFastPlatform(platform);
		Assert.Same(rope.rigidbody, hero.hingeJoint.connectedBody);
		hero.breakRopeJoint();
		Assert.Null(hero.hingeJoint);

		// Let go of one rope, and the next one hangs him again.
		GameObject rope2 = Box("Rope", 60f * Vector3.up);
		rope2.AddComponent<Rigidbody>();
		Hit(hero, rope2);
		Assert.Same(rope2.rigidbody, hero.hingeJoint.connectedBody);
		// Zero velocity and a new press, as with the first rope.
		hero.rigidbody.velocity = Vector3.zero;
		Input.Release("Jump");
		Step();
		Input.Press("Jump");
		Step();
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
		hero.breakRopeJoint();
		hero.setOnFastPlatform(platform);
		// On the platform only rotation stays frozen. Breaking the joint freezes z position again.
		Assert.Same(platform.rigidbody, hero.hingeJoint.connectedBody);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, hero.rigidbody.constraints);
		hero.breakFastPlatfomJoint();
		Assert.Null(hero.hingeJoint);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, hero.rigidbody.constraints);
	}
}
