/*
 * Runs the end-of-level sequence when the player reaches the goal. The trigger freezes the
 * player's input, stops the persistent music, plays the win audio and fireworks, and hides the
 * controls. After 2 seconds FixedUpdate makes the player run until a collision with the platform,
 * or a 5-second fallback, sets allowStart. It then counts the score up on a TextMesh, one step at
 * a time, firing gem animations at set thresholds. When the count passes the total, it shows the
 * winning UI and stores the best score for the level under its name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class TALTADORWinningPlatform : MonoBehaviour
{
    private void Start()
    {
        // Without the background animation, the background is shown at once: the sprite becomes
        // fully opaque and every child is activated and made visible.
        if (this.NoBackgroundAnimation)
        {
            this.BackgroundLayer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            foreach (Transform child in this.BackgroundLayer.transform)
            {
                child.gameObject.SetActive(true);
                if (child.renderer != null)
                {
                    child.renderer.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Fallback in case the player never collides with the platform, so the count starts no later
    /// than 5 seconds after the trigger.
    /// </summary>
    private IEnumerator extraCheck()
    {
        yield return new WaitForSeconds(5f);
        if (!this.allowStart)
        {
            this.allowStart = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (this.IsBossLevel)
            {
                // Boss levels always count to 100, which earns all three gems. That value is also
                // the one saved below.
                ENKGUIScores.Score = 100;
            }
            // The total is captured here; FixedUpdate counts up to it.
            this.totalCount = ENKGUIScores.Score;
            this.playerObject = other.gameObject;
            this.playerObject.GetComponent<TALTADORCharacterController>().WinningFreeze = true;
            if (this.JoystickObject != null)
            {
                this.JoystickObject.SetActive(false);
            }
            base.StartCoroutine("delayStart");
            TALTADORDontDestroy dontDestroy = UnityEngine.Object.FindObjectOfType<TALTADORDontDestroy>();
            if (dontDestroy != null)
            {
                // The persistent object's music stops so that only the winning music plays.
                dontDestroy.audio.Stop();
            }
            TALTADORLoadScreen.IsWinningScreen = true;
            this.WinningMusic.Play();
            this.FireworkSFX.Play();
            base.StartCoroutine("extraCheck");
            foreach (GameObject disabled in this.DisableList)
            {
                disabled.SetActive(false);
            }
            foreach (GameObject firework in this.FireWorks)
            {
                firework.SetActive(true);
            }
            if (this.UI != null)
            {
                this.UI.SetActive(false);
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player")
        {
            this.allowStart = true;
        }
    }

    /// <summary>
    /// Starts the count 2 seconds after the trigger.
    /// </summary>
    private IEnumerator delayStart()
    {
        yield return new WaitForSeconds(2f);
        this.start = true;
        this.timer.Start();
    }

    private void FixedUpdate()
    {
        if (this.start)
        {
            if (!this.allowStart)
            {
                // Until allowStart is set, the player is pushed forward on every physics step.
                this.playerObject.GetComponent<TALTADORCharacterController>().forceRun(1f);
                this.playerObject.GetComponent<TALTADORCharacterController>().AlwaysRunHack = true;
                return;
            }
            this.playerObject.GetComponent<TALTADORCharacterController>().AlwaysRunHack = false;
            this.playerObject.GetComponent<TALTADORCharacterController>().AlwaysStandHack = true;
            // One count step runs each time more than 50 ms has passed, so a total of 120 takes at
            // least about 6 seconds.
            if (this.timer.ElapsedMilliseconds > this.fillTime)
            {
                // cnt runs from 0 to totalCount inclusive, so 0 is shown first. A count of 1 fires
                // the left gem. Every step from 50 to 99 fires the right gem, and every step from
                // 100 up fires the top gem. A total of 0 earns no gem.
                if (this.cnt <= this.totalCount)
                {
                    this.TextObject.text = this.cnt.ToString();
                    this.DiamondSoundFX.Play();
                    if (this.cnt == 1)
                    {
                        this.GemsCollected = 1;
                        this.LeftGem.GetComponent<Animator>().SetTrigger("Collect");
                    }
                    else if (this.cnt >= 50 && this.cnt < 100)
                    {
                        this.GemsCollected = 2;
                        this.RightGem.GetComponent<Animator>().SetTrigger("Collect");
                    }
                    else if (this.cnt >= 100)
                    {
                        this.TopGem.GetComponent<Animator>().SetTrigger("Collect");
                        this.GemsCollected = 3;
                    }
                }
                else
                {
                    // The count is done: the finish runs once.
                    this.start = false;
                    this.timer.Stop();
                    if (!this.NoBackgroundAnimation)
                    {
                        this.BackgroundLayer.GetComponent<Animator>().SetTrigger("Appear");
                    }
                    foreach (GameObject hidden in this.HideList)
                    {
                        // Turns off the renderers on each object and its children, but leaves the
                        // objects active.
                        Renderer[] renderers = hidden.GetComponentsInChildren<Renderer>();
                        foreach (Renderer r in renderers)
                        {
                            r.enabled = false;
                        }
                        if (hidden.renderer != null)
                        {
                            hidden.renderer.enabled = false;
                        }
                    }
                    this.WinningUI.SetActive(true);
                    int score = ENKGUIScores.Score;
                    if (!TALTADORDontDestroy.IsInTrialMode)
                    {
                        // Keyed by level name, keeping the best score. Trial runs never write.
                        PlayerPrefs.SetInt(TALTADORLoadScreen.LevelName, Mathf.Max(PlayerPrefs.GetInt(TALTADORLoadScreen.LevelName), score));
                        PlayerPrefs.Save();
                    }
                }
                // After the final step, start is false, so this restart and increment have no
                // further effect.
                this.timer.Reset();
                this.timer.Start();
                this.cnt++;
            }
        }
    }

    private Stopwatch timer = new Stopwatch();

    private long fillTime = 50L;

    public GameObject TopGem;

    public GameObject LeftGem;

    public GameObject RightGem;

    public AudioSource DiamondSoundFX;

    public TextMesh TextObject;

    public GameObject JoystickObject;

    public GameObject UI;

    public GameObject[] FireWorks;

    public GameObject WinningUI;

    public AudioSource FireworkSFX;

    public AudioSource WinningMusic;

    public GameObject[] HideList;

    public GameObject[] DisableList;

    public bool IsBossLevel;

    public int GemsCollected;

    public GameObject BackgroundLayer;

    public bool NoBackgroundAnimation;

    private GameObject playerObject;

    private bool allowStart;

    private bool start;

    private int totalCount;

    private int cnt;
}
