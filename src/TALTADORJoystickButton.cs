/*
 * Turns touches on a GUITexture into game actions. Each frame Update hit-tests every touch against
 * the texture. A press that lands on it in its Began phase sets isButtonDown and sends the action
 * chosen by ButtonType, to the player, the cart, the parent menu or static menu and load-screen
 * state. While isButtonDown is set, the same finger does not fire again until no touch is over the
 * button, unless EnableTurbo is on, which fires on every frame the button is touched. Start caches
 * the texture and its colour, optionally rescales it to the screen width, and finds the player
 * when none is assigned.
 */
using UnityEngine;

public class TALTADORJoystickButton : MonoBehaviour
{
    public enum JoystickButtonType
    {
        BUTTON_JUMP = 0,
        BUTTON_ATTACK = 1,
        BUTTON_PAUSE = 2,
        BUTTON_PLAY = 3,
        BUTTON_REPLAY = 4,
        BUTTON_LEVELS = 5,
        BUTTON_SOUND_OFF = 6,
        BUTTON_SOUND_ON = 7,
        BUTTON_SELECT_LEVEL = 8,
        BUTTON_CART_BRAKE = 9,
        BUTTON_CART_JUMP = 10,
        BUTTON_CART_SPEED = 11,
        BUTTON_NEXT_LEVEL = 12
    }

    /// <summary>
    /// True from the first accepted touch until a frame in which no touch hits the texture; it also
    /// drives the red tint.
    /// </summary>
    public bool isButtonDown = false;

    Vector2 touchPosition = new Vector2();

    private GUITexture gui;
    
    private Color originalColor;

    public GameObject PlayerObject;

    bool touchDown;

    public bool EnableTurbo = false;

    public ENKUIButton CurrentUIButton;

    public JoystickButtonType ButtonType;

    bool isResized;

    public GameObject ToggleButton;

    public bool AutoResize = false;

    #region SoundButtons
    /// <summary>
    /// The SOUND_ON button pauses audio and the SOUND_OFF button resumes it. The new state is saved
    /// to PlayerPrefs "SoundOn" as 0 or 1. ToggleButton is then shown and this button hidden, so
    /// only one of the pair is visible. Other button types return before anything is saved.
    /// </summary>
    void toggleSound()
    {
        if (ButtonType == JoystickButtonType.BUTTON_SOUND_ON)
        {
            AudioListener.pause = true;
        }
        else if (ButtonType == JoystickButtonType.BUTTON_SOUND_OFF)
        {
            AudioListener.pause = false;
        }
        else return;

        if (AudioListener.pause)
        {
            PlayerPrefs.SetInt("SoundOn", 0);
        }
        else PlayerPrefs.SetInt("SoundOn", 1);


        ToggleButton.SetActive(true);
        gameObject.SetActive(false);
    }
    #endregion

    void Start()
    {
        gui = (GUITexture)GetComponent(typeof(GUITexture));
        // The colour is captured before any tint, so Update can restore it after a press.
        originalColor = gui.color;

        // Cart buttons always resize, and other buttons resize only with AutoResize. The inset is
        // scaled by the screen width over 1255. On a 2510-pixel-wide screen the scale is 2, so a
        // 100×50 inset at (10, 20) becomes 200×100 at (20, 40).
        if (ButtonType == JoystickButtonType.BUTTON_CART_BRAKE || ButtonType == JoystickButtonType.BUTTON_CART_JUMP || ButtonType == JoystickButtonType.BUTTON_CART_SPEED || AutoResize)
        {
            // isResized stops the inset from being scaled a second time.
            if (isResized)
            {
                return;
            }

            float scale = Screen.width/1255f;
            isResized = true;

            guiTexture.pixelInset = new Rect(scale * guiTexture.pixelInset.x, scale * guiTexture.pixelInset.y, scale * guiTexture.pixelInset.width, scale * guiTexture.pixelInset.height);
        }

        if (PlayerObject == null)
        {
            TALTADORCharacterController player = FindObjectOfType<TALTADORCharacterController>();
            if (player != null)
            {
                PlayerObject = player.gameObject;
            }
        }
    }

    void Update()
    {
        int touchCount = Input.touchCount;
        bool found = false;
        
        for (int i = 0; i < touchCount; i++)
        {
            Touch currentTouch = Input.GetTouch(i);
            // touchPosition keeps the position of the last touch examined this frame.
            touchPosition = currentTouch.position;
            
            bool fingerDown = gui.HitTest(touchPosition);
            
            if (fingerDown && touchCount > 0)
            {
                found = true;

                //if touch is not down, process button event or if it's requested to enable turbo mode
                if (!isButtonDown || EnableTurbo)
                {
                    if (currentTouch.phase == TouchPhase.Began || EnableTurbo)
                    {
                            isButtonDown = true;

                            switch (ButtonType)
                            {
                                case JoystickButtonType.BUTTON_JUMP:
                                    PlayerObject.SendMessage("OnJumpButtonDown", SendMessageOptions.DontRequireReceiver);                                    
                                    break;
                                case JoystickButtonType.BUTTON_ATTACK:
                                    PlayerObject.SendMessage("OnAttackButtonDown", SendMessageOptions.DontRequireReceiver);                                    
                                    break;
                                case JoystickButtonType.BUTTON_PAUSE:
                                    // Pausing stops scaled time; BUTTON_PLAY sets it back to 1
                                    // when the menu is hidden.
                                    Time.timeScale = 0;                                    
                                    transform.parent.gameObject.SendMessage("onShowContextMenu", SendMessageOptions.DontRequireReceiver);                                    
                                    break;
                                case JoystickButtonType.BUTTON_PLAY:
                                    Time.timeScale = 1;                                    
                                    transform.parent.gameObject.SendMessage("onHideContextMenu", SendMessageOptions.DontRequireReceiver);                                    
                                    break;
                                case JoystickButtonType.BUTTON_REPLAY:
                                    Time.timeScale = 1;                                    
                                    // Replay restores time and sets the player's Death flag
                                    // instead of reloading anything here.
                                    PlayerObject.GetComponent<TALTADORCharacterController>().Death = true;                                    
                                    break;
                                case JoystickButtonType.BUTTON_LEVELS:
                                    ENKUIContextMenu.onBackToLevelsMenu();
                                    FindObjectOfType<TALTADORDontDestroy>().setPosition = true;
                                    break;
                                case JoystickButtonType.BUTTON_SOUND_OFF:
                                    toggleSound();
                                    break;
                                case JoystickButtonType.BUTTON_SOUND_ON:
                                    toggleSound();
                                    break;
                                case JoystickButtonType.BUTTON_SELECT_LEVEL:
                                    if (CurrentUIButton != null)
                                    {
                                        CurrentUIButton.LoadLevel();
                                        TALTADORLoadScreen.IsWinningScreen = false;
                                    }
                                    // The player's current position is saved to the chapter slot
                                    // when the previous levels menu is "Levels_Menu", and to
                                    // LastPosition otherwise.
                                    if (TALTADORLoadScreen.PreviousLevelsMenu == "Levels_Menu")
                                    {
                                        FindObjectOfType<TALTADORDontDestroy>().LastChapterPosition = FindObjectOfType<TALTADORCharacterController>().gameObject.transform.position;
                                    }
                                    else FindObjectOfType<TALTADORDontDestroy>().LastPosition = FindObjectOfType<TALTADORCharacterController>().gameObject.transform.position;
                                    break;
                                case JoystickButtonType.BUTTON_CART_BRAKE:
                                    // Cart actions require a TALTADORCartController on
                                    // PlayerObject; the message is sent to that component's
                                    // object.
                                    PlayerObject.GetComponent<TALTADORCartController>().SendMessage("OnCartBrakeButtonDown", SendMessageOptions.DontRequireReceiver);
                                    break;
                                case JoystickButtonType.BUTTON_CART_JUMP:
                                    PlayerObject.GetComponent<TALTADORCartController>().SendMessage("OnCartJumpButtonDown", SendMessageOptions.DontRequireReceiver);
                                    break;
                                case JoystickButtonType.BUTTON_CART_SPEED:
                                    PlayerObject.GetComponent<TALTADORCartController>().SendMessage("OnCartSpeedButtonDown", SendMessageOptions.DontRequireReceiver);
                                    break;
                                case JoystickButtonType.BUTTON_NEXT_LEVEL:
                                    ENKUIContextMenu.onNextLevel();
                                    break;                                
                            }
                        
                    }
                }
            }
        }

        // The tint reflects the state after this frame's touches: red while held, and the original
        // colour is restored only when it has changed.
        if (isButtonDown)
        {
            gui.color = Color.red;
        }
        else if (gui.color != originalColor)
        {
            gui.color = originalColor;
        }

        // Releasing is detected by absence: once no touch hits the texture, the next Began touch
        // fires again.
        if (!found)
        {
            isButtonDown = false;
        }
    }
}
