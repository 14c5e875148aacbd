/*
 * Until the menu's Knife button arms the idol, E sets no attack and layer 1 stays at weight 0.
 * Once armed, axes and keys drive speed, direction, jump, attack and dance, and clearing has_knife
 * drops the layer weight again.
 */
using UnityEngine;
using Xunit;

public class TikiTests : EngineTest
{
	[Fact]
	public void MenuArmsTheIdolWhoseAnimatorFollowsTheInput()
	{
		tiki_gods tiki = Scenes.Tiki();
		Scenes.Make("Menu", Vector3.zero, typeof(menu)).GetComponent<menu>().tiki_god_2 = tiki.gameObject;
		Animator anim = tiki.anim;
		EngineHost.Step();
		Input.Press(KeyCode.E);
		EngineHost.Step();
		Assert.False(anim.GetBool("attack"));
		Assert.Equal(0f, anim.GetLayerWeight(1));
		Input.Release(KeyCode.E);

		GUILayout.Click("Tiki 2 Spear");
		EngineHost.Step();
		GUILayout.Click("Tiki 2 Knife");
		EngineHost.Step();
		Assert.True(tiki.knife_trans.gameObject.activeSelf && !tiki.spear_trans.gameObject.activeSelf);
		Assert.Equal(1f, anim.GetLayerWeight(1));

		Input.SetAxis("Vertical", 0.5f);
		Input.SetAxis("Horizontal", 1f);
		// Space, E, T and the int 0 are all pressed in the same frame.
		foreach (object key in new object[] { KeyCode.Space, KeyCode.E, KeyCode.T, 0 })
			Input.Press(key);
		EngineHost.Step();
		Assert.Equal(0.5f, anim.GetFloat("speed"));
		// A Horizontal value of 1 must read back as a direction of 0.08, to four places.
		Assert.Equal(0.08f, anim.GetFloat("direction"), 4);
		Assert.True(anim.GetBool("jump") && anim.GetBool("attack") && anim.GetBool("tiki_dance"));

		tiki.has_knife = false;
		EngineHost.Step();
		Assert.Equal(0f, anim.GetLayerWeight(1));
	}
}
