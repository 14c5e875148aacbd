/*
 * Switches the player character between moving on foot and piloting a bubble ship. Entering a
 * BubbleEnter trigger makes the character a child of the ship, retargets the camera, swaps the
 * on-screen buttons and starts an air countdown. While aboard, Jump becomes thrust along the left
 * engine and RunLeft or RunRight rotates both engines, which steers later thrust. FixedUpdate
 * removes one unit of air per second and calls Die when it reaches zero. ReleaseFromShip undoes
 * the boarding so the base controller takes over again.
 */
using UnityEngine;

public class TALTADORBubbleController : TALTADORCharacterController {

    public float ThrustForce = 10.0f;
    public int AirTime = 20;
    public float ThrustRotationSpeed = 2.0f;

    public GameObject BubbleShip { get; set; }
    public GameObject ThrustButton;
    public bool InsideBubble = false;
    private Vector3 direction = new Vector3(1, 1, 1);
    GameObject LeftEngine;
    GameObject RightEngine;
    public GameObject FPSObject;
    public bool Pause = false;
    
    /// <summary>
    /// Measures time aboard; startTime holds the elapsed-millisecond mark of the last one-second
    /// tick.
    /// </summary>
    System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
    private long startTime;
    public GameObject AirTimeLabel;

    protected override void OnTriggerEnter(Collider other)
    {
       
        // On boarding, the collider is disabled and the rigidbody removed so the character rides
        // along as a child of the ship. The ship's engines are cached here for thrust and
        // steering.
        if (other.gameObject.tag == "BubbleEnter")
        {
            this.collider.enabled = false;
            Destroy(this.rigidbody);
            AirTime = 20;
            BubbleShip = other.gameObject.GetComponent<TALTADORBubbleEnterTrigger>().TargetShip;

            LeftEngine = BubbleShip.GetComponent<TALTADORBubbleShip>().LeftEngine;
            RightEngine = BubbleShip.GetComponent<TALTADORBubbleShip>().RightEngine;

            

            this.transform.position = BubbleShip.transform.position;
            this.transform.parent = BubbleShip.transform;
            this.CurrentFsmEvent = standEvent;
            Camera.main.GetComponent<TALTADORCameraController>().Target = BubbleShip;
            Camera.main.GetComponent<TALTADORCameraController>().VerticalAlignment = 0.0f;
            Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment = 0.0f;

            AirTimeLabel.SetActive(true);
            AirTimeLabel.guiText.text = AirTime.ToString();

            timer.Reset();
            timer.Start();
            startTime = timer.ElapsedMilliseconds;



            JumpButton.gameObject.SetActive(false);
            AttackButton.gameObject.SetActive(false);
            ThrustButton.SetActive(true);
            ThrustButton.GetComponent<TALTADORJoystickButton>().EnableTurbo = true;
            InsideBubble = true;
            Pause = false;
        }
        // Checked after boarding, so the trigger that starts boarding is not also passed to the
        // base handler.
        if (!InsideBubble)
        {
            base.OnTriggerEnter(other);
            
        }
    }
    public override void Jump ()
    {
        if (!InsideBubble)
        {
            base.Jump();
        }
        else
        {
            thrust();
        }
    }
    private void thrust()
    {
        if (Pause)
            return;
        
        // Thrust follows the left engine's local x axis, flattened into the z=0 plane of play.
        direction = LeftEngine.transform.TransformDirection(new Vector3(1, 0, 0));
        direction.z = 0;
        float boost = 1.0f;
        // Scales the force against frame rate, capped at 60: an FPS of 30 gives a boost of 2, and
        // 60 or more gives 1.
        if(FPSObject != null)
			boost = 60.0f / Mathf.Min(FPSObject.GetComponent<ENKFPS>().FPS,60);
     
        BubbleShip.rigidbody.AddForce(direction * ThrustForce * boost , ForceMode.Force);
    }
    
    /// <summary>
    /// A boost pickup calls this each fixed step while its effect lasts. Unlike thrust, it ignores
    /// frame rate, and it also stops once Death is set.
    /// </summary>
    public void ExtraEngineBoost(float boost)
    {
        if (Pause || Death)
            return;
        
        direction = LeftEngine.transform.TransformDirection(new Vector3(1, 0, 0));
        direction.z = 0;
        BubbleShip.rigidbody.AddForce(direction * ThrustForce * boost , ForceMode.Force);
    }
	
    public override void RunLeft ()
    {
        if (!InsideBubble)
            base.RunLeft();
        else
            moveLeft();
    }

    protected override void OnAttackButtonDown()
    {
        if (!InsideBubble)
            base.OnAttackButtonDown();
    }
	
    public override void RunRight ()
    {
        if (!InsideBubble)
            base.RunRight();
        else
            moveRight();
    }
	
    public  override void Run (float hAxis)
    {
        if (!InsideBubble)
        {
            base.Run(hAxis);
            return;
        }

        // Aboard the ship, axis values within ±0.2 leave the current event unchanged unless the
        // axis is exactly zero.
        if (hAxis > 0.2f)
            CurrentFsmEvent = runRightEvent;
        else if (hAxis < -0.2f)
            CurrentFsmEvent = runLeftEvent;
        else if (hAxis == 0)
            CurrentFsmEvent = standEvent;
    }

    /// <summary>
    /// Both engines turn together by ThrustRotationSpeed degrees about z on each call, which
    /// redirects later thrust.
    /// </summary>
    void moveRight()
    {
        LeftEngine.transform.Rotate(new Vector3(0, 0, -ThrustRotationSpeed));
        RightEngine.transform.Rotate(new Vector3(0, 0, -ThrustRotationSpeed));
    }
    void moveLeft()
    {
        LeftEngine.transform.Rotate(new Vector3(0, 0, ThrustRotationSpeed));
        RightEngine.transform.Rotate(new Vector3(0, 0, ThrustRotationSpeed));
    }

    protected override void FixedUpdate()
    {

        if (InsideBubble)
        {
            if (ExtraLife != null)
                ExtraLife.SetActive(false);
        }
        else
        {
            if (ExtraLife != null)
                ExtraLife.SetActive(true);
        }
        
        // Counts whole seconds of air: each time 1000 ms have passed since startTime, one unit is
        // lost. Pause stops the countdown, but the stopwatch keeps running, so the first tick
        // after unpausing comes at once.
        if (timer.ElapsedMilliseconds - startTime >= 1000 && !Pause)
        {
            startTime = timer.ElapsedMilliseconds;
            AirTime--;
        }
        if (AirTime == 0)
        {
            Die();
        }
        
        base.FixedUpdate();

        if (AirTime >= 0)
        {
            AirTimeLabel.guiText.text = AirTime.ToString();
        }
    }

    public void ReleaseFromShip(Vector3 releasePosition)
    {
        InsideBubble = false;
        // Air counts down only aboard; boarding restarts the stopwatch.
        timer.Stop();
        this.transform.position = releasePosition;
        this.collider.enabled = true;
        // A new Rigidbody replaces the one removed on boarding, with z position and rotation
        // frozen. body is pointed at it so the base controller moves the character again.
        this.gameObject.AddComponent<Rigidbody>();
        this.gameObject.rigidbody.mass = 1.0f;
        this.gameObject.rigidbody.angularDrag = 0.05f;
        this.gameObject.rigidbody.drag = 0.0f;

        JumpButton.gameObject.SetActive(true);
        AttackButton.gameObject.SetActive(true);
        ThrustButton.gameObject.SetActive(false);
        
        this.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        this.body = this.gameObject.rigidbody;
        this.gameObject.transform.parent = null;
        Camera.main.GetComponent<TALTADORCameraController>().Target = gameObject;
        Camera.main.GetComponent<TALTADORCameraController>().VerticalAlignment = 0.400f;
        Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment = 0.4000f;
        AirTimeLabel.SetActive(false);
    }

    protected override void Start()
    {
		// Fixes the physics step at 60 Hz before the base setup runs.
		Time.fixedDeltaTime = 1f/60f;
        base.Start();
    }
}
