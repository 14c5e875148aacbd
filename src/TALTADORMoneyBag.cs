/*
 * A collectable that adds PointsValue to ENKGUIScores.Score when a player, bubble ship, spaceship
 * or cart enters its trigger. It only reacts when EffectObject is assigned. Collection plays a
 * sound, shows the effect, hides the mesh and collider, and schedules destruction after one
 * second. FixedUpdate skips untaken bags that are offscreen, floats the effect's text upward while
 * its particles play, and destroys a taken bag once the particles stop, whichever happens first.
 */
using UnityEngine;
using System.Collections;

public class TALTADORMoneyBag : MonoBehaviour
{
    /// <summary>
    /// Static and only incremented, so it counts every bag awakened since the class loaded, across
    /// scenes.
    /// </summary>
    public static int TotalCount = 0;

    public GameObject EffectObject;

    public static bool printCount = true;

    public GameObject GlowEffect;

    public int PointsValue = 10;


    // Use this for initialization
    void Awake()
    {
        TotalCount++;
    }

    IEnumerator waitToDestroy()
    {

        yield return new WaitForSeconds(1.0f);

        Destroy(gameObject);
    }

    bool taken = false;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "BubbleShip" || other.gameObject.tag == "Spaceship" || other.gameObject.tag == "Cart")
        {
            if (EffectObject != null)
            {
                // taken makes the score and sound happen once even if more colliders enter before
                // destruction.
                if (!taken)
                {
                    ENKGUIScores.Score += PointsValue;
                    playSoundFX(other.gameObject);

                    taken = true;
                }

                EffectObject.SetActive(true);

                renderer.enabled = false;
                collider.enabled = false;

                StartCoroutine("waitToDestroy");

                if (GlowEffect != null)
                {
                    GlowEffect.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Cart has no branch here, so carts collect points silently.
    /// </summary>
    void playSoundFX(GameObject other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<TALTADORCharacterController>().playerSoundFX.playDiamondSoundSFX();
        }
        else if (other.tag == "BubbleShip")
        {
            other.GetComponentInChildren<TALTADORBubbleShip>().PlayerObject.GetComponent<TALTADORCharacterController>().playerSoundFX.playDiamondSoundSFX();
        }
        else if (other.tag == "Spaceship")
        {
            other.GetComponent<TALTADORSpaceship>().PlayerObject.GetComponent<TALTADORCharacterController>().playerSoundFX.playDiamondSoundSFX();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        // An untaken offscreen bag does nothing; a taken one keeps running so its effect and
        // destruction proceed.
        if (!taken && !renderer.isVisible)//optimization of offscreen objects
        {
            return;
        }

        if (!taken && GlowEffect != null)
        {
            GlowEffect.SetActive(true);
        }

        if (EffectObject != null)
        {
            if (EffectObject.particleSystem.isPlaying)
            {
                if (EffectObject.gameObject.GetComponentInChildren<TextMesh>() != null)
                {
                    // Moves the effect's text up 0.05 units each fixed step while the particles
                    // play.
                    EffectObject.gameObject.GetComponentInChildren<TextMesh>().gameObject.transform.Translate(0, 0.05f, 0);
                }
            }
            else if (taken)
            {
                Destroy(gameObject);
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
