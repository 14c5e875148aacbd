/*
 * A multi-purpose 3D menu button whose public boolean flags pick its role: a level launcher, info
 * or credits toggle, settings or sound switch, web link or purchase button. FixedUpdate detects a
 * new press by casting a ray from the main camera through the mouse position and runs the chosen
 * action when the ray hits this object. Level launches write the target into static fields on
 * TALTADORLoadScreen and then load the "LoadScreen" scene. LoadLevel is a second, public launch
 * path that applies trial and unlock rules. While the player stands in this object's trigger, the
 * button registers itself on the JoystickButton's TALTADORJoystickButton.
 */
using System;
using System.Collections;
using UnityEngine;

public class ENKUIButton : MonoBehaviour
{
    /// <summary>
    /// Started once by BringButtonToFront; the 1.5 s wait gives the button time to glide toward the
    /// origin first. Only LevelName is set here, so the boss flag and level index keep their old
    /// values.
    /// </summary>
    private IEnumerator waitToLaunch()
    {
        yield return new WaitForSeconds(1.5f);
        TALTADORLoadScreen.LevelName = this.LevelName;
        // The scene change takes effect after the current frame, so the assignment below still
        // runs first.
        Application.LoadLevel("LoadScreen");
        TALTADORLoadScreen.IsWinningScreen = false;
    }

    /// <summary>
    /// The done flag makes this one-shot: once a load has started, later calls return at once. With
    /// AllowTrial off, trial mode also sets done, so the button stays dead for the rest of the
    /// scene. Index 0 is always playable. For a higher index, a previous-level score of 0 blocks
    /// the load without setting done, so a later call can succeed. Example: LevelIndex 3 with a
    /// previous score of 0 returns here and loads nothing.
    /// </summary>
    public void LoadLevel()
    {
        if (this.done)
        {
            return;
        }
        if (!this.AllowTrial)
        {
            if (TALTADORDontDestroy.IsInTrialMode)
            {
                this.done = true;
                return;
            }
            if (this.LevelIndex > 0 && TALTADORLevelResults.getPreviousLevelScore(this.LevelName) == 0)
            {
                return;
            }
        }
        this.done = true;
        // ENKUIContextMenu later picks the world by looking for substrings of this scene name.
        TALTADORLoadScreen.PreviousLevelsMenu = Application.loadedLevelName;
        TALTADORLoadScreen.LevelName = this.LevelName;
        TALTADORLoadScreen.IsBossLevel = this.IsBossLevel;
        // onNextLevel increments this index to find the following level.
        TALTADORLoadScreen.CurrentLevelIndex = this.LevelIndex;
        Application.LoadLevel("LoadScreen");
        TALTADORLoadScreen.IsWinningScreen = false;
    }

    /// <summary>
    /// Reacts only to objects tagged "Player", and only when a JoystickButton is assigned.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && this.JoystickButton != null)
        {
            this.JoystickButton.GetComponent<TALTADORJoystickButton>().CurrentUIButton = this;
            this.isButtonActive = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && this.JoystickButton != null)
        {
            // Clears the registration when the player leaves the trigger.
            this.JoystickButton.GetComponent<TALTADORJoystickButton>().CurrentUIButton = null;
            this.isButtonActive = false;
        }
    }

    private void Start()
    {
        // Purchase buttons stay visible only in trial mode.
        if (this.IsPurchaseButton && !TALTADORDontDestroy.IsInTrialMode)
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on every FixedUpdate once a BringToFront button has been clicked. The first call
    /// detaches the button from its parent, removes every TALTADOROrbitor component on it and
    /// starts waitToLaunch, and firstInit keeps this from repeating. Each call then moves the
    /// position 10% of the way toward the origin. Because Slerp interpolates magnitude linearly, a
    /// distance of 10 becomes 9, then 8.1.
    /// </summary>
    private void BringButtonToFront()
    {
        if (this.firstInit)
        {
            base.gameObject.transform.parent = null;
            TALTADOROrbitor[] orbitors = base.gameObject.GetComponents<TALTADOROrbitor>();
            foreach (TALTADOROrbitor orbitor in orbitors)
            {
                UnityEngine.Object.Destroy(orbitor);
            }
            this.firstInit = false;
            base.StartCoroutine("waitToLaunch");
        }
        base.gameObject.transform.LookAt(new Vector3(0f, 0f, 1f));
        base.gameObject.transform.position = Vector3.Slerp(base.transform.position, new Vector3(0f, 0f, 0f), 0.1f);
    }

    /// <summary>
    /// Closes the credits view: it deactivates CreditsImg, turns its renderer back on after the
    /// HideInfo path switched it off, and reactivates everything in HideList.
    /// </summary>
    private void hideInfo()
    {
        this.CreditsImg.SetActive(false);
        this.CreditsImg.renderer.enabled = true;
        foreach (GameObject hidden in this.HideList)
        {
            hidden.SetActive(true);
        }
    }

    /// <summary>
    /// Lets the HideInfo path hide the image at once and finish the rest of the close 0.5 s later.
    /// </summary>
    private IEnumerator delayShow()
    {
        yield return new WaitForSeconds(0.5f);
        this.hideInfo();
    }

    private void FixedUpdate()
    {
        // Player-activated buttons ignore pointer input and act only through the trigger and
        // LoadLevel path.
        if (this.PlayerActivationButton)
        {
            return;
        }
        int touchCount = Input.touchCount;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Edge detection: only the first step of a touch acts, and mouseDown stays set until the
        // touch count falls to 0. mouseDown is set only when the ray hits some collider, so a
        // touch that hits nothing is tested again on every step.
        if (touchCount > 0 && !this.mouseDown)
        {
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit))
            {
                if (raycastHit.collider.gameObject == base.gameObject)
                {
                    // A button with no role flag loads LevelName directly, without the trial and
                    // unlock checks in LoadLevel.
                    if (!this.BringToFront && !this.InfoButton && !this.HideInfo && !this.IsSettingsButton && !this.IsSoundOffButton && !this.IsSoundOnButton && !this.IsWebLinkButton && !this.IsPurchaseButton)
                    {
                        TALTADORLoadScreen.PreviousLevelsMenu = Application.loadedLevelName;
                        TALTADORLoadScreen.LevelName = this.LevelName;
                        Application.LoadLevel("LoadScreen");
                    }
                    else if (this.InfoButton)
                    {
                        if (this.CreditsImg.activeSelf)
                        {
                            this.hideInfo();
                        }
                        else
                        {
                            this.CreditsImg.SetActive(true);
                            foreach (GameObject hidden in this.HideList)
                            {
                                hidden.SetActive(false);
                            }
                        }
                    }
                    else if (this.HideInfo)
                    {
                        this.CreditsImg.renderer.enabled = false;
                        base.StartCoroutine("delayShow");
                    }
                    else if (this.IsSettingsButton)
                    {
                        // If either sound button is showing, both are hidden. Otherwise the saved
                        // "SoundOn" value picks which one to show; a missing key reads as 0 and
                        // shows SoundOff.
                        if (this.SoundOn.activeSelf || this.SoundOff.activeSelf)
                        {
                            this.SoundOn.SetActive(false);
                            this.SoundOff.SetActive(false);
                        }
                        else if (PlayerPrefs.GetInt("SoundOn") == 1)
                        {
                            this.SoundOn.SetActive(true);
                            this.SoundOff.SetActive(false);
                        }
                        else
                        {
                            this.SoundOff.SetActive(true);
                            this.SoundOn.SetActive(false);
                        }
                    }
                    else if (this.IsSoundOffButton)
                    {
                        // The sound-off button switches sound on: it saves 1, unpauses audio,
                        // swaps the visible button and writes the preference to disk at once.
                        PlayerPrefs.SetInt("SoundOn", 1);
                        AudioListener.pause = false;
                        this.SoundOn.SetActive(true);
                        this.SoundOff.SetActive(false);
                        PlayerPrefs.Save();
                    }
                    else if (this.IsSoundOnButton)
                    {
                        // The mirror case: it saves 0, pauses audio and shows the sound-off
                        // button.
                        PlayerPrefs.SetInt("SoundOn", 0);
                        AudioListener.pause = true;
                        this.SoundOn.SetActive(false);
                        this.SoundOff.SetActive(true);
                        PlayerPrefs.Save();
                    }
                    else if (this.IsWebLinkButton)
                    {
                        Application.OpenURL(this.linkAddress);
                    }
                    else if (this.IsPurchaseButton)
                    {
                        Store.CurrentApp.RequestAppPurchase();
                        TALTADORDontDestroy.RefreshAppLicense();
                    }
                    // Never reset, so on BringToFront buttons the check below keeps animating on
                    // every later step.
                    this.clicked = true;
                }
                this.mouseDown = true;
            }
        }
        else if (touchCount == 0)
        {
            this.mouseDown = false;
        }
        if (this.clicked && this.BringToFront)
        {
            this.BringButtonToFront();
        }
    }

    /// <summary>
    /// Press latch that stops a held touch from firing the button again.
    /// </summary>
    private bool mouseDown;

    public bool BringToFront;

    public bool LoadLevelTemp;

    public bool PlayerActivationButton;

    public GameObject JoystickButton;

    private bool clicked;

    private bool done;

    /// <summary>
    /// Keeps the one-time setup in BringButtonToFront from repeating.
    /// </summary>
    private bool firstInit = true;

    private bool isButtonActive;

    public string LevelName = string.Empty;

    public bool IsBossLevel;

    public int LevelIndex;

    public bool InfoButton;

    public bool HideInfo;

    public GameObject CreditsImg;

    public bool IsSettingsButton;

    public GameObject[] HideList;

    public GameObject SoundOn;

    public GameObject SoundOff;

    public bool IsSoundOnButton;

    public bool IsSoundOffButton;

    public bool IsWebLinkButton;

    public bool IsPurchaseButton;

    public bool AllowTrial;

    public string linkAddress = string.Empty;
}
