/*
 * Engine-hosted tests for the vehicles: the bubble ship the hero boards, with thrust, air time, an
 * air machine, boost pickups and cracking glass, and the mine cart with its own buttons. Board()
 * and Cart() build each scene and fill the shared fields hero, ship, thrust, label, old and cart,
 * which the assertions and the Shown property read, so each test calls one of them first. Button()
 * places a button, Touch() sends a touch to the matching screen point, and Followed reads the
 * camera's target.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using B = TALTADORJoystickButton.JoystickButtonType;
using T = TALTADORBubbleEngineBoost.BubbleEngineTools;

public class VehicleTests : EngineTest
{
	TALTADORBubbleController hero;
	TALTADORBubbleShip ship;
	GameObject thrust, label, old;
	TALTADORCartController cart;

	static GameObject Make(string name, params System.Type[] types)
	{
		return Scenes.Make(name, Vector3.zero, types);
	}

	static void Step(int frames = 1)
	{
		EngineHost.Step(frames);
	}

	static void Hit(string message, GameObject a, GameObject b)
	{
		EngineHost.Contact(message, a, b);
	}

	static GameObject Off(GameObject parent)
	{
		// Each call adds an inactive child named C; the cracks and the breakable glass are built
		// this way so their showing is visible.
		GameObject c = Scenes.Child(parent, "C");
		c.SetActive(false);
		return c;
	}

	// A 100-pixel button at (x·width, 70); Touch presses it.
	static GameObject Button(B type, float x)
	{
		GameObject b = Scenes.Make("B", new Vector3(x, 0.1f, 0f), typeof(GUITexture), typeof(TALTADORJoystickButton));
		b.guiTexture.pixelInset = new Rect(0f, 0f, 100f, 100f);
		b.GetComponent<TALTADORJoystickButton>().ButtonType = type;
		return b;
	}

	static void Touch(float x)
	{
		// Maps the same x fraction that Button takes to pixels: x = 0.5 gives (647.5, 100), the
		// point the tests use to press that button.
		Input.SetTouches(new Touch(new Vector2(x * 1255f + 20f, 100f), TouchPhase.Began));
	}

	// A bubble level: the hero, its buttons and air label, the ship, its trigger; the hero boards.
	void Board()
	{
		Scenes.Ground(-20f, 20f);
		TALTADORCharacterController h = Scenes.Hero(Vector3.zero);
		// The bubble controller is added to the hero from Scenes.Hero, and the original character
		// controller is destroyed, leaving only the bubble one on the hero.
		hero = h.gameObject.AddComponent<TALTADORBubbleController>();
		Object.Destroy(h);
		hero.JumpButton = Button(B.BUTTON_JUMP, 0.1f).GetComponent<TALTADORJoystickButton>();
		hero.AttackButton = Button(B.BUTTON_ATTACK, 0.3f).GetComponent<TALTADORJoystickButton>();
		(hero.ThrustButton = thrust = Button(B.BUTTON_JUMP, 0.5f)).SetActive(false);
		(hero.AirTimeLabel = label = Make("Air", typeof(GUIText))).SetActive(false);
		Scenes.MainCamera(hero.gameObject);
		GameObject s = Make("Ship", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(TALTADORBubbleShip));
		s.tag = "BubbleShip";
		ship = s.GetComponent<TALTADORBubbleShip>();
		ship.PlayerObject = hero.gameObject;
		ship.Cracks = new[] { Off(s), Off(s), Off(s) };
		ship.FullGlass = Scenes.Child(s, "Glass");
		Scenes.Child(ship.BreakableGlass = Off(s), "Shard", typeof(Rigidbody));
		ship.LeftEngine = Scenes.Child(s, "L", typeof(ParticleScaler));
		ship.RightEngine = Scenes.Child(s, "R", typeof(ParticleScaler));
		GameObject enter = Make("Enter", typeof(BoxCollider), typeof(TALTADORBubbleEnterTrigger));
		enter.tag = "BubbleEnter";
		enter.GetComponent<TALTADORBubbleEnterTrigger>().TargetShip = s;
		// One frame before the contact lets the new components initialize, and the frame after
		// lets boarding take effect.
		Step();
		Hit("OnTriggerEnter", hero.gameObject, enter);
		Step();
	}

	[Fact]
	public void BubbleCarriesHeroThrustsTurnsAndRunsOutOfAir()
	{
		Board();
		// Once boarded, the hero has its collider off, no Rigidbody, and neither the jump nor the
		// attack button.
		Assert.False(hero.collider.enabled || hero.rigidbody || hero.JumpButton.gameObject.activeSelf || hero.AttackButton.gameObject.activeSelf);
		Assert.Same(ship.transform, hero.transform.parent);
		Assert.Same(ship.gameObject, Followed);
		Assert.True(thrust.activeSelf && label.guiText.text == "20");
		Input.Press("Jump");
		Step();
		Vector3 v = ship.rigidbody.velocity;
		// Jump pushes the ship straight right, with no vertical component.
		Assert.True(v.x > 0f && v.y == 0f);

		Input.SetAxis("Horizontal", 1f);
		Step(10);
		Input.SetAxis("Horizontal", 0f);
		// Ten frames of full right input tilt both engines to 340 degrees, which is -20 signed.
		Assert.Equal(340f, ship.LeftEngine.transform.eulerAngles.z, 1);
		Assert.Equal(340f, ship.RightEngine.transform.eulerAngles.z, 1);
		// 0.5 is the thrust button's position; touching it makes the ship sink and speed up along
		// x.
		Touch(0.5f);
		Step();
		Assert.True(ship.rigidbody.velocity.y < 0f && ship.rigidbody.velocity.x > v.x);

		hero.AirTime = 1;
		// Air time drains in real time: with 1 left, sleeping a second and stepping once kills the
		// hero.
		Thread.Sleep(1000);
		Step();
		Assert.True(hero.Death);
	}

	[Fact]
	public void ReleaseGivesBodyAndButtonsBackAndStopsAir()
	{
		Board();
		// Released at (2, 1, 0), the hero stops losing air, so the same one-second wait leaves it
		// alive.
		hero.ReleaseFromShip(new Vector3(2f, 1f, 0f));
		hero.AirTime = 1;
		Thread.Sleep(1000);
		Step();
		Assert.False(hero.Death || thrust.activeSelf || label.activeSelf);
		Assert.True(hero.collider.enabled && hero.JumpButton.gameObject.activeSelf && hero.AttackButton.gameObject.activeSelf);
		Assert.True(hero.transform.parent == null && Followed == hero.gameObject);
		Input.Press("Jump");
		Step();
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
	}

	[Fact]
	public void AirMachineHoldsShipWhileRefillingThenHides()
	{
		Board();
		GameObject stand = Make("Stand", typeof(MeshRenderer));
		GameObject m = Scenes.Child(stand, "M", typeof(MeshRenderer), typeof(BoxCollider), typeof(ParticleSystem), typeof(TALTADORAirMachine));
		TALTADORAirMachine air = m.GetComponent<TALTADORAirMachine>();
		air.Pivot = Scenes.Make("Pivot", new Vector3(9f, 5f, 0f));
		air.FinishEffect = Scenes.Effect(stand, "Done");
		// Air fills at 25 from a start of 5 while the ship is held; the wait loop caps at 2000
		// passes of 5 ms, about 10 s.
		air.FillSpeed = 25;
		hero.AirTime = 5;
		Step();
		Hit("OnTriggerEnter", ship.gameObject, m);
		Input.Press("Jump");
		Step();
		Assert.True(hero.Pause && m.particleSystem.isPlaying);
		for (int i = 0; i < 2000 && hero.Pause; i++)
		{
			Thread.Sleep(5);
			Step();
		}
		Assert.False(hero.Pause);
		Assert.True(Vector3.Distance(ship.transform.position, air.Pivot.transform.position) < 0.1f);
		Assert.Equal(Vector3.zero, ship.rigidbody.velocity);
		// The check only needs the air time to end between 15 and 25.
		Assert.InRange(hero.AirTime, 15, 25);
		// Once filling is done, the machine and its stand are hidden, the collider is off, the
		// particles have stopped and the finish effect plays.
		Assert.False(m.renderer.enabled || stand.renderer.enabled || m.collider.enabled || m.particleSystem.isPlaying);
		Assert.True(air.FinishEffect.particleSystem.isPlaying);
	}

	GameObject Pickup(T type)
	{
		GameObject p = Make("P", typeof(BoxCollider), typeof(TALTADORBubbleEngineBoost));
		p.GetComponent<TALTADORBubbleEngineBoost>().ToolType = type;
		// A 300 ms boost, matched by the Thread.Sleep(300) in the boost test.
		p.GetComponent<TALTADORBubbleEngineBoost>().BoostTimeMS = 300;
		Scenes.Child(p, "Look", typeof(SpriteRenderer), typeof(ParticleSystem));
		Step();
		Hit("OnTriggerEnter", ship.gameObject, p);
		Step();
		return p;
	}

	[Fact]
	public void BoostPushesForItsTimeFixClearsCracks()
	{
		Board();
		// Collecting the pickup hides its sprite.
		Assert.False(Pickup(T.Engine_Boost).GetComponentInChildren<SpriteRenderer>().enabled);
		float vx = ship.rigidbody.velocity.x;
		Step();
		Assert.True(ship.rigidbody.velocity.x > vx);
		// While the boost lasts, engine particles are scaled to 3 and velocity x grows each frame;
		// after 300 ms it holds steady and the scale is back to 1.
		Assert.Equal(3f, ship.RightEngine.GetComponent<ParticleScaler>().particleScale);
		Thread.Sleep(300);
		Step();
		vx = ship.rigidbody.velocity.x;
		Step();
		Assert.Equal(vx, ship.rigidbody.velocity.x);
		Assert.Equal(1f, ship.LeftEngine.GetComponent<ParticleScaler>().particleScale);

		// One rock hit shows a crack, which the Engine_Fix pickup then clears.
		Hit("OnCollisionEnter", ship.gameObject, Make("Rock"));
		Pickup(T.Engine_Fix);
		Assert.False(ship.Cracks[0].activeSelf);
	}

	[Theory]
	[InlineData("Untagged")]
	[InlineData("EnemyStatic")]
	public void HitsCrackGlassThenShipBreaks(string last)
	{
		Board();
		GameObject rock = Make("Rock", typeof(BoxCollider));
		for (int i = 1; i <= 3; i++)
		{
			Hit("OnCollisionEnter", ship.gameObject, rock);
			// Hit number i shows exactly i cracks, for i = 1, 2 and 3.
			Assert.Equal(i, ship.Cracks.Count(c => c.activeSelf));
		}
		Assert.False(hero.Death);
		rock.tag = last;
		// The fourth hit breaks the ship, whether it comes as an untagged collision or as an
		// EnemyStatic trigger.
		Hit(last == "Untagged" ? "OnCollisionEnter" : "OnTriggerEnter", ship.gameObject, rock);
		Assert.True(hero.Death && ship.BreakableGlass.activeSelf && ship.audio.isPlaying);
		Assert.False(ship.rigidbody || ship.FullGlass.activeSelf || ship.Cracks.Any(c => c.activeSelf));
	}

	// The hero gets into a mine cart on its track (layer 31).
	TALTADORCharacterController Cart()
	{
		TALTADORCharacterController h = HeroOnGround();
		Scenes.Ground(-20f, 20f).layer = 31;
		cart = Scenes.Make("Cart", new Vector3(0f, 0.5f, 0f), typeof(Rigidbody), typeof(BoxCollider), typeof(TALTADORCartController)).GetComponent<TALTADORCartController>();
		cart.BrakesEffect = Scenes.Effect(cart.gameObject, "Brakes");
		// The cart buttons start hidden and the Old object is listed in oldButtons, so boarding
		// should swap them.
		foreach (GameObject b in new[] { cart.BrakeButton = Button(B.BUTTON_CART_BRAKE, 0.1f), cart.JumpButton = Button(B.BUTTON_CART_JUMP, 0.3f), cart.SpeedButton = Button(B.BUTTON_CART_SPEED, 0.5f) })
			b.SetActive(false);
		cart.oldButtons = new[] { old = Make("Old") };
		Step();
		Hit("OnTriggerEnter", h.gameObject, cart.gameObject);
		Step();
		return h;
	}

	int Shown
	{
		// The number of cart buttons showing, from 0 to 3.
		get { return new[] { cart.SpeedButton, cart.JumpButton, cart.BrakeButton }.Count(b => b.activeSelf); }
	}

	static GameObject Followed
	{
		get { return Camera.main.GetComponent<TALTADORCameraController>().Target; }
	}

	[Fact]
	public void HeroInCartIsFrozenAndCartButtonsDriveItUntilExit()
	{
		TALTADORCharacterController h = Cart();
		Assert.True(h.TrackKills && Shown == 3 && !old.activeSelf);
		Input.SetAxis("Horizontal", -1f);
		// With left input and a touch on the speed button at 0.5, the cart moves right at Speed
		// while the frozen hero faces right with zero x velocity of its own.
		Touch(0.5f);
		Step();
		Assert.Equal(cart.Speed, cart.rigidbody.velocity.x, 3);
		Assert.Equal(TALTADORCharacterController.PlayerDirections.Direction_Right, h.PlayerDirection);
		Assert.Equal(0f, h.rigidbody.velocity.x);

		GameObject exit = Make("Exit");
		exit.tag = "CartExit";
		// A CartExit collision ends the ride; clearing the touches keeps the speed button from
		// being pressed in the next frame.
		Hit("OnCollisionEnter", cart.gameObject, exit);
		Input.SetTouches();
		Step();
		Assert.True(old.activeSelf && !h.TrackKills && Shown == 0);
		// Out of the cart, the same left input now moves the hero at -Speed.
		Assert.Equal(-h.Speed, h.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void BrakeOnlyWhileMovingRightJumpOncePerLanding()
	{
		Cart();
		cart.OnCartJumpButtonDown();
		// Two presses give one jump: velocity y equals Jump, not more.
		cart.OnCartJumpButtonDown();
		Assert.Equal(cart.Jump, cart.rigidbody.velocity.y, 3);
		Step(3);
		// The cart is put back on the track at y 0.5 with fresh velocities before the brake
		// checks.
		cart.transform.position = new Vector3(0f, 0.5f, 0f);
		cart.rigidbody.velocity = new Vector3(-5f, 0f, 0f);
		cart.OnCartBrakeButtonDown();
		// Braking does nothing while the cart moves left.
		Assert.Equal(-5f, cart.rigidbody.velocity.x);
		cart.rigidbody.velocity = new Vector3(60f, 0f, 0f);
		cart.OnCartBrakeButtonDown();
		// Moving right at 60, a brake takes BrakeForce off velocity x.
		Assert.Equal(60f - cart.BrakeForce, cart.rigidbody.velocity.x, 3);
		Step();
		// The brake effect plays in the frame after braking and stops in the next one.
		Assert.True(cart.BrakesEffect.particleSystem.isPlaying);
		Step();
		Assert.False(cart.BrakesEffect.particleSystem.isPlaying);
		cart.OnCartJumpButtonDown();
		Assert.Equal(cart.Jump, cart.rigidbody.velocity.y, 3);
	}

	[Fact]
	public void HeroLeavingCartIsReleasedOnlyOutOfContact()
	{
		TALTADORCharacterController h = Cart();
		Hit("OnCollisionStay", cart.gameObject, h.gameObject);
		// Leaving the cart's trigger while still in collision contact does not release the hero,
		// and all three buttons stay shown.
		Hit("OnTriggerExit", h.gameObject, cart.gameObject);
		Assert.Equal(3, Shown);
		Hit("OnCollisionExit", cart.gameObject, h.gameObject);
		Hit("OnTriggerExit", h.gameObject, cart.gameObject);
		// Only after the collision ends does the trigger exit release the hero, showing the old
		// buttons and hiding the cart ones.
		Assert.True(old.activeSelf && Shown == 0);
	}
}
