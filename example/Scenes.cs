using System;
using UnityEngine;

/// <summary>
/// The example's scenes, built in code as a level file would build them: objects, their
/// components and the fields the scripts expect set.
/// </summary>
public static class Scenes
{
	public static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		return go;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = Make(name, parent.transform.position, components);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>An effect object with a particle system that waits for Play.</summary>
	public static GameObject Effect(GameObject parent, string name)
	{
		GameObject go = Child(parent, name, typeof(ParticleSystem));
		go.particleSystem.playOnAwake = false;
		return go;
	}

	/// <summary>A block the hero stands on, its top at y 0.</summary>
	public static GameObject Ground(float fromX, float toX)
	{
		GameObject ground = Make("Ground", new Vector3((fromX + toX) / 2f, -0.5f, 0f), typeof(BoxCollider));
		ground.GetComponent<BoxCollider>().size = new Vector3(toX - fromX, 1f, 1f);
		return ground;
	}

	/// <summary>
	/// The hero, two units tall with its feet at the given point: body, collider, animator, sounds,
	/// weapon, frames animation and its effects.
	/// </summary>
	public static TALTADORCharacterController Hero(Vector3 feet)
	{
		GameObject hero = Make("Hero", feet + new Vector3(0f, 1f, 0f), typeof(BoxCollider), typeof(Rigidbody), typeof(Animator), typeof(TALTADORFramesAnimation), typeof(TALTADORPlayerSoundSFX));
		hero.tag = "Player";
		hero.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		hero.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		hero.AddComponent<MeshRenderer>().size = new Vector3(1f, 2f, 1f);
		TALTADORPlayerSoundSFX sounds = hero.GetComponent<TALTADORPlayerSoundSFX>();
		sounds.JumpSoundFX = hero.AddComponent<AudioSource>();
		sounds.RunSoundFX = hero.AddComponent<AudioSource>();
		sounds.AttacksSoundFX = new AudioSource[] { hero.AddComponent<AudioSource>() };
		sounds.GroundTouchSoundSFX = hero.AddComponent<AudioSource>();
		sounds.EnemyHeadHitSoundSFX = hero.AddComponent<AudioSource>();
		sounds.CollectDiamondSFX = hero.AddComponent<AudioSource>();
		GameObject weapon = Child(hero, "Weapon", typeof(BoxCollider), typeof(TALTADORPlayerWeapon));
		weapon.tag = "Weapon";
		weapon.layer = 11;
		weapon.GetComponent<BoxCollider>().isTrigger = true;
		TALTADORCharacterController controller = hero.AddComponent<TALTADORCharacterController>();
		controller.playerSoundFX = sounds;
		controller.JumpEffect = Effect(hero, "JumpEffect");
		controller.WallHangEffect = Effect(hero, "WallHangEffect");
		controller.HeadHitEffect = Effect(hero, "HeadHitEffect");
		controller.DeathEffect = Effect(hero, "DeathEffect");
		controller.DeathEffect.SetActive(false);
		return controller;
	}

	/// <summary>The main camera following the target, with its lose screen.</summary>
	public static TALTADORCameraController MainCamera(GameObject target)
	{
		GameObject cam = Make("Main Camera", target.transform.position + new Vector3(0f, 0f, -6.4f), typeof(Camera), typeof(AudioListener), typeof(TALTADORCameraController));
		cam.tag = "MainCamera";
		TALTADORCameraController follow = cam.GetComponent<TALTADORCameraController>();
		follow.Target = target;
		follow.EffectObject = Make("LoseEffect", Vector3.zero, typeof(Animator));
		follow.EffectObject.SetActive(false);
		follow.FadeScreen = Make("FadeScreen", Vector3.zero, typeof(GUITexture));
		follow.FadeScreen.SetActive(false);
		follow.uiGUI = Make("UI", Vector3.zero);
		return follow;
	}

	/// <summary>The object kept across scenes, whose AudioSource is the music.</summary>
	public static TALTADORDontDestroy Keeper()
	{
		return Make("DontDestroy", Vector3.zero, typeof(AudioSource), typeof(TALTADORDontDestroy)).GetComponent<TALTADORDontDestroy>();
	}

	/// <summary>A money bag with its effect and its floating score text.</summary>
	public static TALTADORMoneyBag MoneyBag(Vector3 position)
	{
		GameObject bag = Make("MoneyBag", position, typeof(MeshRenderer), typeof(BoxCollider));
		// Layer 11 is left out of the hero's movement and stomp rays.
		bag.layer = 11;
		bag.GetComponent<BoxCollider>().isTrigger = true;
		GameObject effect = Child(bag, "BagEffect", typeof(ParticleSystem));
		Child(effect, "Points", typeof(TextMesh));
		effect.SetActive(false);
		TALTADORMoneyBag money = bag.AddComponent<TALTADORMoneyBag>();
		money.EffectObject = effect;
		return money;
	}

	/// <summary>
	/// A tiki idol: its Animator and the model's bones down to the hand that holds both weapons.
	/// </summary>
	public static tiki_gods Tiki()
	{
		GameObject idol = Make("tiki_god", Vector3.zero, typeof(Animator));
		GameObject bone = idol;
		foreach (string name in "tiki_god_pelvis/tiki_god_spine/tiki_god_chest/tiki_god_r_arm_upperarm/tiki_god_r_arm_forearm/tiki_god_r_arm_hand/tiki_god_r_hand_attach".Split('/'))
			bone = Child(bone, name);
		Child(bone, "tg_knife", typeof(MeshRenderer));
		Child(bone, "tg_spear", typeof(MeshRenderer));
		tiki_gods tiki = idol.AddComponent<tiki_gods>();
		tiki.anim = idol.GetComponent<Animator>();
		return tiki;
	}
}
