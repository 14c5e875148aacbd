/*
 * On-screen joystick buttons: a touch on the jump button finds the hero and jumps it, and a
 * pressed button turns red, then gets its own colour back after two frames. A held touch fires
 * pause only once unless EnableTurbo is on, and some button types scale their inset.
 */
using UnityEngine;
using Xunit;
using Host = UnityEngine.EngineHost;
using Type = TALTADORJoystickButton.JoystickButtonType;

public class TouchTests : EngineTest
{
	[Fact]
	public void JumpButtonFindsTheHeroJumpsItAndShowsRedWhilePressed()
	{
		TALTADORCharacterController hero = HeroOnGround();
		TALTADORJoystickButton jump = UI.Stick(Type.BUTTON_JUMP);
		Color own = jump.guiTexture.color;
		UI.Touch(jump);
		Assert.Same(hero.gameObject, jump.PlayerObject);
		Assert.Equal(hero.JumpForce, hero.rigidbody.velocity.y, 3);
		Assert.Equal(Color.red, jump.guiTexture.color);
		Host.Step(2);
		Assert.Equal(own, jump.guiTexture.color);
	}

	[Fact]
	public void HeldTouchFiresOnceUnlessTurbo()
	{
		TALTADORJoystickButton pause = UI.Stick(Type.BUTTON_PAUSE, Scenes.Make("Menu", Vector3.zero));
		Color own = pause.guiTexture.color;
		UI.Touch(pause);
		// timeScale is set back to 1 after the first touch, so the held touches show whether pause
		// fires again.
		Time.timeScale = 1f;
		for (int i = 0; i < 3; i++)
		{
			UI.Touch(pause, TouchPhase.Stationary);
			Assert.Equal(Color.red, pause.guiTexture.color);
		}
		Assert.Equal(1f, Time.timeScale);
		Host.Step(2);
		Assert.Equal(own, pause.guiTexture.color);
		pause.EnableTurbo = true;
		UI.Touch(pause, TouchPhase.Stationary);
		// With EnableTurbo on, a held touch fires again and drops timeScale to 0.
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void CartAndAutoResizeButtonsScaleTheirInsetOnce()
	{
		Host.SetScreen(2510, 1412);
		TALTADORJoystickButton cart = UI.Stick(Type.BUTTON_CART_SPEED), auto = UI.Stick(Type.BUTTON_ATTACK), plain = UI.Stick(Type.BUTTON_JUMP);
		auto.AutoResize = true;
		Host.Step(2);
		// At 2510 by 1412, the cart button and the auto-resized button get an 80-pixel inset while
		// a plain button keeps 40.
		Assert.Equal(80f, cart.guiTexture.pixelInset.width);
		Assert.Equal(80f, auto.guiTexture.pixelInset.height);
		Assert.Equal(40f, plain.guiTexture.pixelInset.width);
	}
}
