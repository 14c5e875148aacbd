/*
 * Plays the player's sound effects from assigned AudioSources. Unassigned sources are skipped.
 */
using System;
using UnityEngine;

public class TALTADORPlayerSoundSFX : MonoBehaviour
{
    public AudioSource JumpSoundFX;
    public AudioSource RunSoundFX;

    public AudioSource[] AttacksSoundFX;

    public AudioSource GroundTouchSoundSFX;

    public AudioSource EnemyHeadHitSoundSFX;

    public void playRunSFX()
    {
        PlaySoundSFX(RunSoundFX);
    }
    
    public void playJumpSFX()
    {
        PlaySoundSFX(JumpSoundFX);
    }

    public void playAttackSFX()
    {
        if (AttacksSoundFX.Length > 0)
        {
            // Random.Range with integer bounds excludes the upper bound, so any index from 0 to
            // Length - 1 can be chosen.
            PlaySoundSFX(AttacksSoundFX[UnityEngine.Random.Range(0, AttacksSoundFX.Length)]);
        }
    }

    public void playGroundTouchSFX()
    {
        PlaySoundSFX(GroundTouchSoundSFX);
    }

    public void playEnemyHeadHitSFX()
    {
        PlaySoundSFX(EnemyHeadHitSoundSFX);
    }

    public AudioSource CollectDiamondSFX;

    public void playDiamondSoundSFX()
    {
        PlaySoundSFX(CollectDiamondSFX, true);
    }

    /// <summary>
    /// Without forcePlay, a source already playing is left alone, so repeated calls such as running
    /// do not restart it. With forcePlay, as used for diamonds, it always restarts from the
    /// beginning.
    /// </summary>
    void PlaySoundSFX(AudioSource audioSource, bool forcePlay = false)
    {
        if (audioSource != null)
        {
            if (!audioSource.isPlaying && !forcePlay)
            {
                audioSource.Play();
            }
            else if(forcePlay)
            {
                audioSource.Play();
            }
        }
    }
	// Use this for initialization
	void Start ()
    {	
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}
}
