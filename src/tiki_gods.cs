/*
 * Drives a character's Animator from axis and key input and switches which of two hand-held
 * weapons is visible. Awake finds the weapon child objects and caches parameter hashes, and Start
 * applies the starting weapon flags. show_knife and show_spear keep at most one weapon shown and
 * give animator layer 1 full weight only while one is held. Each frame Update also compares the
 * has_ flags with their old_ copies, so flag changes made outside these methods still refresh the
 * visuals.
 */
using System;
using UnityEngine;

[Serializable]
public class tiki_gods : MonoBehaviour
{
	public Animator anim;
	private float speed_run;
	public KeyCode key_attack;
	public KeyCode key_run;
	public KeyCode key_jump;
	public KeyCode key_dance;
	public bool has_knife;
	public bool has_spear;
	private bool old_has_knife;
	private bool old_has_spear;
	public Transform knife_trans;
	public Transform spear_trans;
	private int dance_hash;
	private int speed_hash;
	private int jump_hash;
	private int attack_hash;

	public tiki_gods ()
	{
		speed_run = 2.56f;
		key_attack = KeyCode.E;
		key_run = KeyCode.W;
		key_jump = KeyCode.Space;
		key_dance = KeyCode.T;
	}

	public void Awake ()
	{
		// Transform.Find returns null unless this path matches the model's hierarchy exactly.
		knife_trans = transform.Find ("tiki_god_pelvis/tiki_god_spine/tiki_god_chest/tiki_god_r_arm_upperarm/tiki_god_r_arm_forearm/tiki_god_r_arm_hand/tiki_god_r_hand_attach/tg_knife");
		spear_trans = transform.Find ("tiki_god_pelvis/tiki_god_spine/tiki_god_chest/tiki_god_r_arm_upperarm/tiki_god_r_arm_forearm/tiki_god_r_arm_hand/tiki_god_r_hand_attach/tg_spear");
		jump_hash = Animator.StringToHash ("jump");
		speed_hash = Animator.StringToHash ("speed");
		attack_hash = Animator.StringToHash ("attack");
		dance_hash = Animator.StringToHash ("tiki_dance");
		anim.SetLayerWeight (0, 1f);
	}

	public void Start ()
	{
		show_spear (has_spear);
		show_knife (has_knife);
	}

	public void show_spear (bool val)
	{
		has_spear = val;
		spear_trans.gameObject.SetActive (val);		
		// Turning the spear on forces the knife off, but turning it off leaves the knife
		// unchanged.
		if (val) {
			has_knife = false;
			knife_trans.gameObject.SetActive (false);
		}
		if (has_knife || has_spear)
			anim.SetLayerWeight (1, 1f);
		else
			anim.SetLayerWeight (1, 0f);
	}

	public void show_knife (bool val)
	{
		has_knife = val;
		knife_trans.gameObject.SetActive (val);
		if (val) {
			has_spear = false;
			spear_trans.gameObject.SetActive (false);
		}
		if (has_knife || has_spear)
			anim.SetLayerWeight (1, 1f);
		else
			anim.SetLayerWeight (1, 0f);
	}

	public void Update ()
	{
		if (anim) {
			float dampTime = 0.25f;
			float v = Input.GetAxis ("Vertical");
			float h = Input.GetAxis ("Horizontal");
			// The speed parameter gets the raw vertical axis, from -1 to 1, while direction is
			// smoothed over 0.25 seconds.
			anim.SetFloat (speed_hash, v);
			anim.SetFloat ("direction", h, dampTime, Time.deltaTime);
						
			if (Input.GetKeyDown (key_jump)) {
				anim.SetTrigger (jump_hash);
			}
			if (has_knife != old_has_knife) {
				old_has_knife = has_knife;
				show_knife (has_knife);
			}
			if (has_spear != old_has_spear) {
				old_has_spear = has_spear;
				show_spear (has_spear);
			}
			// Attacks only trigger while a weapon is held.
			if ((has_spear || has_knife))
				if (Input.GetKeyDown (key_attack) || Input.GetMouseButtonDown (0))
					anim.SetTrigger (attack_hash);
			if (Input.GetKeyDown (key_dance))
				anim.SetTrigger (dance_hash);
		}
	}

	/// <summary>
	/// Declaring this method, even with an empty body, makes Unity pass root motion to the script
	/// instead of applying it.
	/// </summary>
	public void OnAnimatorMove ()
	{
			
	}
}
