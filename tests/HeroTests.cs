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
}
