/*
 * Drives a side-scrolling player character through a finite state machine. Each physics step it
 * casts rays to find the ground, walls ahead and enemies underfoot, and reads the horizontal axis
 * from the keyboard or the on-screen joystick. Run turns that into an event that FixedUpdate sends
 * to the state machine built in initStateMachine. The state machine then runs actions such as
 * Stand, RunLeft, RunRight, Jump or wallJump, which set Animator parameters and apply impulses to
 * the Rigidbody. Collision and trigger handlers decide rope attachment, water entry, extra-life
 * loss and death. Once Death is set, Update, FixedUpdate and most handlers stop early.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class TALTADORCharacterController : MonoBehaviour
{
	/// <summary>
	/// freezeControl makes Run send only standEvent and makes Jump do nothing. alwaysFreeze keeps
	/// it set against the automatic releases on landing (checkGrounded) and when blocked ahead
	/// (AllowMovement).
	/// </summary>
	private bool freezeControl = false,
	alwaysFreeze;
	
	public bool TrackKills = false;
	public TALTADORPlayerSoundSFX playerSoundFX;
	
	private TALTADORPlayerWeapon playerWeapon;
	
	public bool WinningFreeze = false;
	
	public enum PlayerDirections { Direction_Right, Direction_Left };
	
	/// <summary>
	/// Backing field of PlayerDirection. Assigning it directly skips the rotation and camera update
	/// done in that property's setter.
	/// </summary>
	public PlayerDirections playerDirection;
	
	public bool AlwaysRunHack = false;
	
	public bool AlwaysStandHack = false;
	
	public bool AlwaysFishingHack = false;
	
	public bool AllowCameraHorizontalAlignment = true;
	
	/// <summary>
	/// Cleared by loseExtraLife and set again 2 seconds later by waitToAllowHit. While it is false,
	/// enemy contacts are ignored.
	/// </summary>
	private bool allowHit = true;
	
	/// <summary>
	/// Last result of checkGrounded, kept to spot the step where the player lands.
	/// </summary>
	private bool previousGroundedState = true;
	
	/// <summary>
	/// Cleared for 0.1 s after a stomp, during which onEnemiesHeadCheck does nothing.
	/// </summary>
	private bool allowJumpHit = true;
	
	public bool Invincible = false;
	
	public float JumpForce = 12f;
	
	public Vector3 WallJumpForce = new Vector3(15f, 35f, 0f);
	
	public GameObject JumpEffect, WallHangEffect, WaterSplashEffect;
	
	/// <summary>
	/// WallFriction is the drag used while sliding down a wall, and DefaultDrag is used otherwise;
	/// wallCheck picks between them.
	/// </summary>
	public float WallFriction = 10f,
	
	Speed = 2.5f,
	
	DefaultDrag = 0.02f;
	
	/// <summary>
	/// AnalogAxis is the magnitude of the last nonzero horizontal input and scales run speed. For
	/// example, a stick at -0.5 with Speed 2.5 gives a target velocity of -1.25.
	/// </summary>
	protected float AnalogAxis = 1f,
	
	AnalogAxisY = 1f;
	
	protected Rigidbody body;
	
	/// <summary>
	/// Cached once per FixedUpdate from checkGrounded and read through isGrounded.
	/// </summary>
	private bool m_Grounded;
	
	/// <summary>
	/// Set each FixedUpdate from AllowMovement; false means a ray ahead hit something within 2
	/// units. Together with isGrounded it defines IsOnWall (airborne) and IsOnObstacle (grounded).
	/// </summary>
	protected bool m_AllowMovement = true;
	
	protected Animator anim;
	
	public GameObject DeathEffect;
	
	public float WaterEffectYOffset;
	
	public GameObject HeadHitEffect;
	
	public int attacksCounter = 0;
	
	private int attackType = 0;
	
	public bool Death = false;
	
	public JoyStick joystick;
	
	public GameObject JoystickDecoration;
	
	public TALTADORJoystickButton JumpButton, AttackButton;
	
	private bool attackButtonDown = false;
	
	/// <summary>
	/// Acceleration applied along transform.up on every physics step while isInWater is set.
	/// </summary>
	public float UpwardForce = 62.72f;
	
	private TALTADORFramesAnimation fAnim;
	
	private bool onEdge = false;
	
	private bool onRope = false,
	
	isInWater = false;
	
	private bool isOnFastGround = false;
	
	/// <summary>
	/// Latest event chosen by Run, wallCheck, setOnEdge, checkInput, the rope collision and RunLeft
	/// or RunRight. FixedUpdate passes its code to fsmController on each step.
	/// </summary>
	protected TALTADOREvent CurrentFsmEvent = null;
	
	private TALTADORStateMachine stateMachine = null;
	
	protected TALTADORFsmController fsmController = null;
	
	protected TALTADOREvent standEvent = null;
	
	protected TALTADOREvent walkEvent = null;
	
	protected TALTADOREvent runLeftEvent = null;
	
	protected TALTADOREvent almostFallingEvent = null;
	
	protected TALTADOREvent jumpEvent = null;
	
	protected TALTADOREvent attack1Event = null;
	
	protected TALTADOREvent attack2Event = null;
	
	protected TALTADOREvent attack3Event = null;
	
	protected TALTADOREvent ropeHangEvent = null;
	
	protected TALTADOREvent edgeHangEvent = null;
	
	protected TALTADOREvent pushObjectEvent = null;
	
	protected TALTADOREvent cutSceneEvent = null;
	
	protected TALTADOREvent wallJumpEvent = null;
	
	protected TALTADOREvent climbUpEvent = null;
	
	protected TALTADOREvent runRightEvent = null;
	
	protected TALTADOREvent wallHangingEvent = null;
	
	/// <summary>
	/// Started by wallJump and stopped on landing or after 1000 ms. While it runs, Run ignores
	/// input.
	/// </summary>
	Stopwatch wallJumpTimer = new Stopwatch();
	
	/// <summary>
	/// Started when Run first sees IsOnWall. Run ignores input until 550 ms have elapsed.
	/// </summary>
	Stopwatch wallHangTimer = new Stopwatch();
	
	protected virtual void Start ()
	{
		// body and anim are looked up before initStateMachine because the state actions it
		// registers use them.
		body = GetComponent<Rigidbody>();
		
		anim = GetComponentInChildren<Animator>();
		fAnim = GetComponentInChildren<TALTADORFramesAnimation>();
		
		Resources.UnloadUnusedAssets();
		
		initStateMachine();
		
		playerWeapon = GetComponentInChildren<TALTADORPlayerWeapon>();
		
	}
	
	public void UnFreeze()
	{
		freezeControl = false;
		alwaysFreeze = false;
	}
	/// <summary>
	/// FreezeControl(true) keeps the freeze through landing and blocking until UnFreeze clears both
	/// flags.
	/// </summary>
	public void FreezeControl(bool always=false)
	{
		freezeControl=true;
		alwaysFreeze = always;
	}
	
	public PlayerDirections PlayerDirection
	{
		get
		{
			return playerDirection;
		}
			
		set
		{
			// An unchanged value returns early, so calling this every step while running leaves
			// the rotation and camera alone.
			if (playerDirection == value)
				return;
			
			// Facing is done by rotating to Y 180 for left or Y 0 for right, keeping X and Z. The
			// camera's HorizontalAlignment keeps its magnitude and takes the facing's sign: an
			// alignment of 3 becomes -3 on turning left and 3 on turning right.
			if (value == PlayerDirections.Direction_Left)
			{
				Quaternion newRotation = new Quaternion();
				newRotation.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, 180f, transform.rotation.eulerAngles.z);
				transform.rotation = newRotation;
				
				if (AllowCameraHorizontalAlignment)
					Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment = -Mathf.Abs(Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment);
			}
			else if (value == PlayerDirections.Direction_Right)
			{
				Quaternion newRotation = new Quaternion();
				newRotation.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, 0f, transform.rotation.eulerAngles.z);
				transform.rotation = newRotation;
				
				if (AllowCameraHorizontalAlignment)
					Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment = Mathf.Abs(Camera.main.GetComponent<TALTADORCameraController>().HorizontalAlignment);
			}
			
			playerDirection = value;
		}
	}
	
	/// <summary>
	/// When set, a lethal hit instead calls loseExtraLife, which destroys this object's
	/// TALTADORCollectableLife.
	/// </summary>
	public GameObject ExtraLife
	{
		get;
		set;
	}
	
	IEnumerator waitToJumpKill()
	{
		allowJumpHit = false;
		yield return new WaitForSeconds(0.1f);
		allowJumpHit = true;
	}
	
	/// <summary>
	/// Detects a stomp by casting three downward rays from x offsets +1, 0 and -1 around the
	/// player. Each ray is the collider height divided by 1.5 long, so a height of 3 gives rays 2
	/// units long. The first ray that hits an object tagged Enemy calls KillByJump and ends the
	/// check. A destroyed Rigidbody (after Die) skips the check.
	/// </summary>
	public void onEnemiesHeadCheck()
	{
		if (rigidbody == null)
			return;
		
		if (!allowJumpHit)
			return;
		
		RaycastHit hit;
		Ray headRay = new Ray(transform.position, -Vector3.up);
		
		// Inverting the shifted bit gives a mask of every layer except layer 11.
		int RaycastLayerMask = 1 << 11;
		RaycastLayerMask = ~RaycastLayerMask;
			
		for (int i=0;i<3;i++)
		{
			if (Physics.Raycast(transform.position - new Vector3(-1+i, 0f, 0f), -Vector3.up, out hit, collider.bounds.size.y/1.5f, RaycastLayerMask))
			{
				if (hit.collider != null && hit.collider.gameObject.tag == "Enemy")
				{
					StartCoroutine("waitToJumpKill");
					KillByJump(hit.collider.gameObject, hit.point);
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// The player counts as grounded when a ray straight down, collider height plus 0.1 long and
	/// ignoring layer 15, hits something. On the step where the result goes from false to true, it
	/// releases the freeze (unless alwaysFreeze), plays the landing particles and plays the ground
	/// sound. Any grounded step stops wallJumpTimer so Run takes input again. With no Rigidbody, it
	/// returns true.
	/// </summary>
	bool checkGrounded()
	{
		if (rigidbody == null)
			return true;

		int RaycastLayerMask = 1 << 15;
		RaycastLayerMask = ~RaycastLayerMask;
		
		bool state = Physics.Raycast(transform.position, -Vector3.up, collider.bounds.size.y+0.1f, RaycastLayerMask);
		
		if (previousGroundedState == false && state == true)
		{
			if (!alwaysFreeze)
				freezeControl = false;
			
			JumpEffect.particleSystem.Play();
			
			if (playerSoundFX != null)
				playerSoundFX.playGroundTouchSFX();
		}
		
		if (state)
			wallJumpTimer.Stop();
		
		previousGroundedState = state;
		
		return state;
	}
	
	/// <summary>
	/// Determines whether this instance is on grounded.
	/// </summary>
	public bool isGrounded
	{
		get
		{
			return m_Grounded;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is on edge .
	/// </summary>
	private bool IsOnEdge
	{
		get
		{
			// After Die has destroyed the Rigidbody, the player never reports an edge.
			if (rigidbody == null)
				return false;
				
			bool state = true;
			// The probe is a downward ray 2 units ahead in the facing direction. With no ground
			// there, the player is on an edge. When movement is blocked, no probe is cast and
			// state stays true, so the result is false.
			if (m_AllowMovement)
			{
				if (PlayerDirection == PlayerDirections.Direction_Left)
					state = Physics.Raycast(transform.position - new Vector3(2f, 0f, 0f), -Vector3.up, collider.bounds.size.y + 0.1f);
				else
					state = Physics.Raycast(transform.position + new Vector3(2f, 0f, 0f), -Vector3.up, collider.bounds.size.y + 0.1f);
			}
			
			if (state)
				return false;
			
			return true;
		}
	}
	
	IEnumerator waitToAllowHit()
	{
		yield return new WaitForSeconds(2f);
		allowHit = true;
	}
	
	/// <summary>
	/// Determines whether this instance is on wall.
	/// </summary>
	private bool IsOnWall
	{
		get
		{
			// Derived from cached flags with no raycast: blocked ahead while airborne.
			// IsOnObstacle below is the grounded counterpart.
			if (!m_AllowMovement && !isGrounded)
				return true;
			
			return false;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is on obstacle.
	/// </summary>
	private bool IsOnObstacle
	{
		get
		{
			if (!m_AllowMovement && isGrounded)
				return true;
			
			return false;
		}
	}
	/// <summary>
	/// Builds the events, the command wrappers around this class's action methods, and the state
	/// graph. Only the transitions added here exist. Actions are attached only to Idle,
	/// RunningLeft, RunningRight, Jumping, AlmostFalling, Attack1 and WallJumping.
	/// </summary>
	private void initStateMachine()
	{
		standEvent = new TALTADOREvent("Standing", "1");
		
		walkEvent = new TALTADOREvent("Walking", "2");
		
		runLeftEvent = new TALTADOREvent("RunLeft", "3");
		
		runRightEvent = new TALTADOREvent("RunRight", "15");
		
		almostFallingEvent = new TALTADOREvent("AlmostFalling", "4");
		
		jumpEvent = new TALTADOREvent("Jumping", "5");
		
		attack1Event = new TALTADOREvent("Attack1", "6");
		
		attack2Event = new TALTADOREvent("Attack2", "7");
		
		attack3Event = new TALTADOREvent("Attack3", "8");
		
		ropeHangEvent = new TALTADOREvent("RopeHang", "9");
		
		edgeHangEvent = new TALTADOREvent("EdgeHang", "10");
		
		pushObjectEvent = new TALTADOREvent("PushObject", "11");
		
		cutSceneEvent = new TALTADOREvent("CutScene", "12");
		
		wallJumpEvent = new TALTADOREvent("WallJump", "13");
		
		climbUpEvent = new TALTADOREvent("ClimbUp", "14");
		
		wallHangingEvent = new TALTADOREvent("WallHanging", "16");
		

		TALTADORCommand standCommand = new TALTADORCommand(Stand);
		TALTADORCommand runLeftCommand = new TALTADORCommand(RunLeft);
		TALTADORCommand runRightCommand = new TALTADORCommand(RunRight);
		TALTADORCommand jumpCommand = new TALTADORCommand(Jump);
		TALTADORCommand almostFallingCommand = new TALTADORCommand(almostFalling);
		TALTADORCommand wallJumpCommand = new TALTADORCommand(wallJump);
		TALTADORCommand attack1Command = new TALTADORCommand(this.Attack1);
		
		
		
		TALTADORState Idle = new TALTADORState("Idle"),
		Walking = new TALTADORState("Walking"),
		RunningLeft = new TALTADORState("RunningLeft"),
		RunningRight = new TALTADORState("RunningRight"),
		AlmostFalling = new TALTADORState("AlmostFalling"),
		Jumping = new TALTADORState("Jumping"),
		Attack1 = new TALTADORState("Attack1"),
		Attack2 = new TALTADORState("Attack2"),
		Attack3 = new TALTADORState("Attack3"),
		RopeHanging = new TALTADORState("RopeHanging"),
		EdgeHanging = new TALTADORState("EdgeHanging"),
		PushingObject = new TALTADORState("PushingObject"),
		CutSceneStop = new TALTADORState("CutSceneStop"),
		WallJumping = new TALTADORState("WallJumping"),
		ClimbUp = new TALTADORState("ClimbUpState"),
		WallHanging = new TALTADORState("WallHanging");
		
		// States with a transition to themselves can take the same event again on every physics
		// step.
		WallHanging.addTransition(wallHangingEvent, WallHanging);
		WallHanging.addTransition(wallJumpEvent, WallJumping);
		WallHanging.addTransition(standEvent, Idle);
		
		WallJumping.addTransition(standEvent, Idle);
		WallJumping.addAction(wallJumpCommand);
		
		Idle.addTransition(walkEvent, Walking);
		Idle.addTransition(runLeftEvent, RunningLeft);
		Idle.addTransition(runRightEvent, RunningRight);
		Idle.addTransition(jumpEvent, Jumping);
		Idle.addTransition(almostFallingEvent, AlmostFalling);
		Idle.addTransition(cutSceneEvent, CutSceneStop);
		Idle.addTransition(attack1Event, Attack1);
		Idle.addTransition(standEvent, Idle);
		
		AlmostFalling.addTransition(walkEvent, Walking);
		AlmostFalling.addTransition(runLeftEvent, RunningLeft);
		AlmostFalling.addTransition(runRightEvent, RunningRight);
		AlmostFalling.addTransition(jumpEvent, Jumping);
		AlmostFalling.addTransition(almostFallingEvent, AlmostFalling);
		AlmostFalling.addTransition(cutSceneEvent, CutSceneStop);
		AlmostFalling.addTransition(attack1Event, Attack1);
		
		Walking.addTransition(standEvent, Idle);
		Walking.addTransition(runLeftEvent, RunningLeft);
		Walking.addTransition(runRightEvent, RunningRight);
		Walking.addTransition(jumpEvent, Jumping);
		Walking.addTransition(attack1Event, Attack1);
		Walking.addTransition(pushObjectEvent, PushingObject);
		Walking.addTransition(cutSceneEvent, CutSceneStop);
		
		RunningLeft.addTransition(standEvent, Idle);
		RunningLeft.addTransition(runRightEvent, RunningRight);
		RunningLeft.addTransition(walkEvent, Walking);
		RunningLeft.addTransition(jumpEvent, Jumping);
		RunningLeft.addTransition(cutSceneEvent, CutSceneStop);
		RunningLeft.addTransition(attack1Event, Attack1);
		RunningLeft.addTransition(runLeftEvent, RunningLeft);
		RunningLeft.addTransition(ropeHangEvent, RopeHanging);
		
		RunningRight.addTransition(standEvent, Idle);
		RunningRight.addTransition(runRightEvent, RunningRight);
		RunningRight.addTransition(runLeftEvent, RunningLeft);
		RunningRight.addTransition(walkEvent, Walking);
		RunningRight.addTransition(jumpEvent, Jumping);
		RunningRight.addTransition(cutSceneEvent, CutSceneStop);
		RunningRight.addTransition(attack1Event, Attack1);
		RunningRight.addTransition(ropeHangEvent, RopeHanging);
		
		Jumping.addTransition(standEvent, Idle);
		Jumping.addTransition(ropeHangEvent, RopeHanging);
		Jumping.addTransition(edgeHangEvent, EdgeHanging);
		Jumping.addTransition(cutSceneEvent, CutSceneStop);
		Jumping.addTransition(runLeftEvent, RunningLeft);
		Jumping.addTransition(runRightEvent, RunningRight);
		Jumping.addTransition(walkEvent, Walking);
		Jumping.addTransition(attack1Event, Attack1);
		
		// RopeHanging leaves only on jumpEvent. Jump allows that jump while airborne because it
		// checks for a previous state of RopeHanging.
		RopeHanging.addTransition(ropeHangEvent, RopeHanging);
		RopeHanging.addTransition(jumpEvent, Jumping);
		
		// Edge hanging can only lead to ClimbUp, and ClimbUp only back to Idle.
		EdgeHanging.addTransition(climbUpEvent, ClimbUp);
		
		ClimbUp.addTransition(standEvent, Idle);
		
		Attack1.addTransition(attack2Event, Attack2);
		Attack1.addTransition(standEvent, Idle);
		Attack1.addTransition(walkEvent, Walking);
		Attack1.addTransition(runLeftEvent, RunningLeft);
		Attack1.addTransition(runRightEvent, RunningRight);
		Attack1.addTransition(jumpEvent, Jumping);
		
		Attack2.addTransition(attack3Event, Attack3);
		Attack2.addTransition(standEvent, Idle);
		Attack2.addTransition(walkEvent, Walking);
		Attack2.addTransition(runLeftEvent, RunningLeft);
		Attack2.addTransition(runRightEvent, RunningRight);
		Attack2.addTransition(jumpEvent, Jumping);
		
		Attack3.addTransition(attack1Event, Attack1);
		Attack3.addTransition(standEvent, Idle);
		Attack3.addTransition(walkEvent, Walking);
		Attack3.addTransition(runLeftEvent, RunningLeft);
		Attack3.addTransition(runRightEvent, RunningRight);
		Attack3.addTransition(jumpEvent, Jumping);
	
		Idle.addAction(standCommand);
		RunningLeft.addAction(runLeftCommand);
		RunningRight.addAction(runRightCommand);
		Jumping.addAction(jumpCommand);
		AlmostFalling.addAction(almostFallingCommand);
		Attack1.addAction(attack1Command);
		
		// The machine starts in Idle, and standEvent is handled at once so Idle's transition to
		// itself is taken from the start.
		stateMachine = new TALTADORStateMachine(Idle);
		fsmController = new TALTADORFsmController(stateMachine);
		
		fsmController.handle(standEvent.getCode());
	}
	
	private void Attack1()
	{
		if (playerSoundFX != null)
			playerSoundFX.playAttackSFX();
		
		anim.SetTrigger("Attack1Trigger");
	}
	
	private void Awake()
	{
		// Overlay insets are scaled by Screen.width / 1255, so a layout authored at 1255 pixels
		// wide grows in proportion. At 2510 pixels the factor is 2, and an inset x of 50 becomes
		// 100. Both factors come from the width, so each element keeps its aspect ratio.
		Application.targetFrameRate = 30;
		
		float horizontalRes = Screen.width / 1255f;
		float verticalRes = Screen.width / 1255f;
		
		if (joystick != null)
		{
			joystick.gameObject.guiTexture.pixelInset = new Rect (horizontalRes*joystick.gameObject.guiTexture.pixelInset.x, 
			                                                          verticalRes*joystick.gameObject.guiTexture.pixelInset.y,
				                                                      horizontalRes*joystick.gameObject.guiTexture.pixelInset.width, 
				                                                      verticalRes*joystick.gameObject.guiTexture.pixelInset.height);
		
			JumpButton.guiTexture.pixelInset = new Rect (horizontalRes*JumpButton.guiTexture.pixelInset.x, 
			                                             verticalRes*JumpButton.guiTexture.pixelInset.y,
				                                         horizontalRes*JumpButton.guiTexture.pixelInset.width, 
				                                         verticalRes*JumpButton.guiTexture.pixelInset.height);
		
			AttackButton.guiTexture.pixelInset = new Rect (horizontalRes*AttackButton.guiTexture.pixelInset.x, 
			                                               verticalRes*AttackButton.guiTexture.pixelInset.y,
				                                           horizontalRes*AttackButton.guiTexture.pixelInset.width, 
				                                           verticalRes*AttackButton.guiTexture.pixelInset.height);
		
			JoystickDecoration.guiTexture.pixelInset = new Rect (horizontalRes*JoystickDecoration.guiTexture.pixelInset.x, 
			                                                     verticalRes*JoystickDecoration.guiTexture.pixelInset.y,
				                                                 horizontalRes*JoystickDecoration.guiTexture.pixelInset.width, 
				                                                 verticalRes*JoystickDecoration.guiTexture.pixelInset.height);
		}
	}

	/// <summary>
	/// Only acts while grounded. A true argument selects almostFallingEvent, and false leaves the
	/// current event unchanged.
	/// </summary>
	public void setOnEdge(bool edge)
	{
		if (!isGrounded)
			return;
			
		if (edge)
		{
			CurrentFsmEvent = almostFallingEvent;
		}
	}
	
	private void almostFalling()
	{
		anim.SetTrigger ("OnEdgeTrigger");
	}
	
	public void loseExtraLife()
	{
		// waitToAllowHit restores allowHit 2 seconds after this.
		ExtraLife.GetComponent<TALTADORCollectableLife>().DestroyLife();
		StartCoroutine("waitToAllowHit");
		allowHit = false;
		
		anim.SetTrigger ("Hit");
	}
	
	/// <summary>
	/// Checked in this order: a DeathPath tag kills; a Rope tag attaches once; an object with an
	/// enemy weapon child hurts only when its controller is attacking and the player is not; an
	/// Enemy tag hurts; a Track tag kills only when TrackKills is set.
	/// </summary>
	private void OnCollisionEnter(Collision pCollision)
	{
		if (Death)
			return;
		
		if (pCollision.gameObject.tag == "DeathPath")
		{
			Die();
		}
		else if (pCollision.gameObject.tag == "Rope" && onRope == false)
		{
			UnityEngine.Debug.Log("Rope Hanging");
			
			onRope = true;
			
			// Rope hanging is a HingeJoint added to the player; breakRopeJoint removes it and
			// resets onRope, so this branch attaches once per rope hang.
			HingeJoint joint = gameObject.AddComponent<HingeJoint>();
			
			joint.connectedBody = pCollision.gameObject.rigidbody;
			
			joint.axis = new Vector3(0f, 1f, 0f);
			// The hinge anchor is put on the side the sprite faces, judging by fAnim.FlipX.
			if (fAnim.FlipX)
				joint.anchor = new Vector3(-0.5f, 0.5f, 0f);
			else
				joint.anchor = new Vector3(0.5f, 0.5f, 0f);
			
			joint.connectedAnchor = new Vector3(0f, -0.5f, 0f);
			
			CurrentFsmEvent = ropeHangEvent;
			anim.SetTrigger("RopeTrigger");
		}
		else if (pCollision.gameObject.GetComponentInChildren<TALTADOREnemyWeapon>() != null)
		{
			if (allowHit == false)
				return;
			
			// A hit costs the extra life when there is one. Otherwise the player is knocked away
			// from the enemy and then killed.
			if (pCollision.gameObject.GetComponent<TALTADOR3DEnemyController>() != null && pCollision.gameObject.GetComponent<TALTADOR3DEnemyController>().IsAttacking == true)
			{
				if (playerWeapon.Attacking == false)
				{
					if (ExtraLife != null && allowHit)
					{
						loseExtraLife();
						return;
					}
					
					// The knockback points away from the enemy: an enemy to the right gives an
					// impulse of (-18, 10), to the left (18, 10).
					if (pCollision.gameObject.transform.position.x > gameObject.transform.position.x)
					{
						rigidbody.AddForce(new Vector3(-18f, 10f, 0f), ForceMode.Impulse);
					}
					else
					{
						rigidbody.AddForce(new Vector3(18f, 10f, 0f), ForceMode.Impulse);
					}
					
					Die();
				}
			}
		}
		else if (pCollision.gameObject.tag == "Enemy")
		{
			if (Invincible)
				return;

			if (allowHit == false)
				return;
		
			// An attacking enemy kills even while the player's weapon is attacking.
			if (pCollision.gameObject.GetComponent<TALTADOR3DEnemyController>() != null && pCollision.gameObject.GetComponent<TALTADOR3DEnemyController>().IsAttacking == true)
			{
				if (ExtraLife != null && allowHit)
				{
					loseExtraLife();
					return;
				}
				
				if (pCollision.gameObject.transform.position.x > gameObject.transform.position.x)
				{
					rigidbody.AddForce(new Vector3(-18f, 10f, 0f), ForceMode.Impulse);
				}
				else
				{
					rigidbody.AddForce(new Vector3(18f, 10f, 0f), ForceMode.Impulse);
				}
				
				Die();

				return;
			}
			
			// A non-attacking enemy kills only when the player is not attacking, so an attack
			// swing lets the player touch it safely.
			if (playerWeapon.Attacking == false)
			{
				
				if (ExtraLife != null && allowHit)
				{
					loseExtraLife();
					return;
				}
				
				Death = true;
					
				if (pCollision.gameObject.transform.position.x > gameObject.transform.position.x)
				{
					rigidbody.AddForce(new Vector3(-18f, 10f, 0f), ForceMode.Impulse);
				}
				else
				{
					rigidbody.AddForce(new Vector3(18f, 10f, 0f), ForceMode.Impulse);
				}
				
				Die();
			}
		}
		else if (pCollision.gameObject.tag == "Track" && TrackKills)
		{
			Die();
		}
	}
	
	/// <summary>
	/// Destroying the Rigidbody is why several methods check rigidbody for null. The Death flag
	/// makes Update, FixedUpdate and the contact handlers return early.
	/// </summary>
	public void Die()
	{
		if (Invincible)
			return;
		
		Death = true;
		
		Destroy(rigidbody);
		
		if (DeathEffect != null)
		{
			DeathEffect.SetActive(true);
		}

		anim.SetTrigger("DeathTrigger");
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (Death)
			return;
		
		if (Invincible)
			return;
		
		// If the static enemy has a weapon with a controller, the same rule as for an attacking
		// enemy applies, and the method returns without harm when that enemy is not attacking.
		// Without one, contact always costs the extra life or kills with a straight upward impulse
		// of 10.
		if (other.gameObject.tag == "EnemyStatic")
		{
			if (allowHit == false)
				return;
			
			TALTADOREnemyWeapon enemyWeapon = other.gameObject.GetComponentInChildren<TALTADOREnemyWeapon>();
			if (enemyWeapon != null && enemyWeapon.EnemyController != null)
			{
				if (enemyWeapon.EnemyController.IsAttacking == true)
				{
					if (playerWeapon.Attacking == false)
					{
						if (ExtraLife != null && allowHit)
						{
							loseExtraLife();
							return;
						}
						
						if (other.gameObject.transform.position.x > gameObject.transform.position.x)
						{
							rigidbody.AddForce(new Vector3(-18f, 10f, 0f), ForceMode.Impulse);
						}
						else
						{
							rigidbody.AddForce(new Vector3(18f, 10f, 0f), ForceMode.Impulse);
						}
							
						Die();
					}
				}
				
				return;
			}
			
			if (ExtraLife != null && allowHit)
			{
				loseExtraLife();
				return;
			}
			
			if (other.gameObject.transform.position.x > gameObject.transform.position.x)
			{
				rigidbody.AddForce(new Vector3(0f, 10f, 0f), ForceMode.Impulse);
			}
			else
			{
				rigidbody.AddForce(new Vector3(0f, 10f, 0f), ForceMode.Impulse);
			}
				
			Die();
		}
		else if (other.gameObject.tag == "Water")
		{
			if (WaterSplashEffect != null)
			{
				// The splash is placed above the player at 1.5 times the renderer height plus
				// WaterEffectYOffset.
				WaterSplashEffect.transform.position = new Vector3(transform.position.x, transform.position.y+renderer.bounds.size.y*1.5f+WaterEffectYOffset, transform.position.z);
				WaterSplashEffect.SetActive(true);
			}
			
			// The heavy drag and the per-step UpwardForce in FixedUpdate slow the sinking body.
			// The z position moves to 0.28 while in water.
			rigidbody.drag = 5f;
			isInWater = true;
			
			transform.position = new Vector3(transform.position.x, transform.position.y, 0.28f);
			
			Die();
			
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		// Undoes the water entry by setting drag to 0.05, z back to -0.003 and clearing isInWater.
		if (other.gameObject.tag == "Water")
		{
			rigidbody.drag = 0.05f;
			
			transform.position = new Vector3(transform.position.x, transform.position.y, -0.003f);
			
			isInWater = false;
		}
	}
	
	/// <summary>
	/// Attaches the player to a moving platform with a HingeJoint. The method does nothing if any
	/// hinge, such as a rope, is already attached. The constraints are replaced with rotation
	/// freezes only, which releases the Z position lock; breakFastPlatfomJoint puts it back.
	/// </summary>
	public void setOnFastPlatform(GameObject platform)
	{
		if (gameObject.rigidbody.hingeJoint != null)
			return;
		
		isOnFastGround = true;
		
		gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		
		HingeJoint joint = gameObject.AddComponent<HingeJoint>();
		
		joint.connectedBody = platform.rigidbody;
		
		joint.axis = new Vector3(0f, 1f, 0f);
		joint.anchor = new Vector3(0f, 0.5f, -0.03f);
		
		joint.connectedAnchor = new Vector3(0f, -0.5f, -0.03f);
	}
	
	/// <summary>
	/// Sets horizontal velocity to the target in one impulse of mass times the difference. For
	/// example, mass 2, target 2.5 and current 1 give an impulse of 3, a change of 1.5, and a
	/// result of 2.5. Skipped while blocked ahead.
	/// </summary>
	protected virtual void setRunPhysics(float speed)
	{
		if (!m_AllowMovement)
			return;
			
		Vector3 velocity = body.velocity;
		
		float velocityChange = speed - velocity.x;
		
		float force = body.mass * velocityChange;
		
		body.AddForce(new Vector3(force, 0, 0), ForceMode.Impulse);
	}
	
	/// <summary>
	/// The same velocity-matching impulse on one chosen axis. It does not check m_AllowMovement, so
	/// wallJump can use it while pressed against a wall.
	/// </summary>
	protected virtual void setRunPhysics(float speed, bool vertical)
	{
		if (vertical)
		{
			Vector3 velocity = body.velocity;
			
			float velocityChange = speed - velocity.y;
			
			float force = body.mass*velocityChange;
		
			body.AddForce (new Vector3(0f, force, 0f), ForceMode.Impulse);
		}
		else
		{
			Vector3 velocity = body.velocity;
			
			float velocityChange = speed - velocity.x;
			
			float force = body.mass * velocityChange;
			
			body.AddForce (new Vector3(force, 0f, 0f), ForceMode.Impulse);
		}
	}
	
	public virtual void Run (float hAxis)
	{
		// A frozen hero stops repeating its last run event, so a throw or a ride keeps its motion.
		if (freezeControl)
		{
			CurrentFsmEvent = standEvent;
			return;
		}
		
		// On the first step against a wall the hang timer starts. For the next 550 ms Run returns
		// without touching CurrentFsmEvent, so the standEvent set by wallCheck stays.
		if (!wallHangTimer.IsRunning)
		{
			if (IsOnWall)
			{
				wallHangTimer.Reset();
				wallHangTimer.Start();
			}
		}
		else
		{
			if (wallHangTimer.ElapsedMilliseconds < 550.0f)
			{
				return;
			}
			else
			{
				wallHangTimer.Stop();
			}
		}
		
		// During a wall jump, input is ignored until 1000 ms pass or checkGrounded stops the
		// timer. The step on which the timer stops is still ignored.
		if (wallJumpTimer.IsRunning)
		{
			if (wallJumpTimer.ElapsedMilliseconds >= 1000.0f)
			{
				wallJumpTimer.Stop();	
			}
			return;
		}
		
		bool standState = isGrounded;
		// Input between -0.2 and 0.2 that is not exactly zero leaves the previous event in place.
		// Zero input selects stand only when grounded, so in the air the last run event keeps
		// steering.
		if (hAxis > +0.2f)
		{
			CurrentFsmEvent = runRightEvent;
			
			// The run sound plays only when grounded and actually moving horizontally.
			if (standState == true)
			{
				if (rigidbody.velocity.x != 0f)
				{
					if (playerSoundFX != null)
						playerSoundFX.playRunSFX();	
				}
			}
		}
		else if (hAxis < -0.2f)
		{
			CurrentFsmEvent = runLeftEvent;
			
			if (standState == true)
			{
				if (rigidbody.velocity.x != 0f)
				{
					if (playerSoundFX != null)
						playerSoundFX.playRunSFX();	
				}
			}
		}
		else if (standState == true && hAxis == 0f)
		{
			CurrentFsmEvent = standEvent;
		}
	}
	
	public void Stand()
	{
		anim.SetInteger("Speed", 0);
	}
	
	/// <summary>
	/// Action of the RunningLeft state. It faces left and, unless blocked on the ground, matches
	/// velocity to -Speed times AnalogAxis. When blocked it switches the event to stand.
	/// </summary>
	public virtual void RunLeft ()
	{
		PlayerDirection = PlayerDirections.Direction_Left;
		
		if (IsOnObstacle)
		{
			CurrentFsmEvent = standEvent;
			anim.SetInteger("Speed", 0);
		}
		else
		{
			anim.SetInteger("Speed", 1);
			setRunPhysics(-Speed * AnalogAxis);
		}
		
	}
	
	public virtual void RunRight ()
	{
		PlayerDirection = PlayerDirections.Direction_Right;
		
		if (IsOnObstacle)
		{
			CurrentFsmEvent = standEvent;
			anim.SetInteger("Speed", 0);
		}
		else
		{
			anim.SetInteger("Speed", 1);
			setRunPhysics(Speed * AnalogAxis);
		}
		
	}
	
	
	/// <summary>
	/// Like RunRight but always faces right and scales Speed by the given Axis instead of
	/// AnalogAxis.
	/// </summary>
	public virtual void forceRun (float Axis)
	{
		PlayerDirection = PlayerDirections.Direction_Right;
		
		if (IsOnObstacle)
		{
			CurrentFsmEvent = standEvent;
			anim.SetInteger("Speed", 0);
		}
		else
		{
			anim.SetInteger("Speed", 1);
			setRunPhysics(Speed * Axis);
		}
		
	}
	
	/// <summary>
	/// The enemy is recognised by its TALTADOR3DEnemyController first, then TALTADOREnemy. An
	/// object with neither gets no bounce or effect.
	/// </summary>
	public void KillByJump(GameObject enemyObject, Vector3 point)
	{
		if (enemyObject.GetComponent<TALTADOR3DEnemyController>() != null)
		{
			KillJump(1f);
			enemyObject.GetComponent<TALTADOR3DEnemyController>().JumpHit();
			
			if (playerSoundFX != null)
				playerSoundFX.playEnemyHeadHitSFX();
			
			if (HeadHitEffect != null)
			{
				// The head-hit effect is unparented before being moved to the hit point at z -1,
				// so it stays there instead of following the player.
				HeadHitEffect.transform.parent = null;
				point.z = -1f;
				HeadHitEffect.transform.position = point;
				HeadHitEffect.particleSystem.Play();
			}
		}
		else if (enemyObject.GetComponent<TALTADOREnemy>() != null)
		{
			KillJump(1f);
			enemyObject.GetComponent<TALTADOREnemy>().setHit();
			
			if (playerSoundFX != null)
				playerSoundFX.playEnemyHeadHitSFX();
			
			if (HeadHitEffect != null)
			{
				HeadHitEffect.transform.parent = null;
				point.z = -1f;
				HeadHitEffect.transform.position = point;
				HeadHitEffect.particleSystem.Play();
			}
		}
	}
	
	/// <summary>
	/// Action of the Jumping state and also called on input. Order matters: dead or frozen does
	/// nothing; against a wall it becomes a wall jump; in the air it is refused unless coming off a
	/// rope. The upward impulse is JumpForce, so 12 with mass 1 adds 12 to vertical velocity.
	/// </summary>
	public virtual void Jump()
	{
		if (Death)
			return;
			
		if (freezeControl)
			return;
		
		if (IsOnWall)
		{
			wallJump();
			return;
		}
		
		if (!isGrounded && fsmController.PreviousState.Name != "RopeHanging")
			return;
		
		anim.SetTrigger ("JumpTrigger");
		if (playerSoundFX != null)
				playerSoundFX.playJumpSFX();
		
		body.AddForce (new Vector3(0, JumpForce, 0f), ForceMode.Impulse);
	}
	
	public virtual void KillJump (float factorOfNormalJump)
	{
		if (Death)
			return;
		
		// Zeroing vertical (and z) velocity first makes the bounce height independent of how fast
		// the player was falling.
		body.velocity = new Vector3(body.velocity.x, 0f, 0f);
		anim.SetTrigger ("JumpTrigger");
		body.AddForce (new Vector3(0f, factorOfNormalJump*JumpForce, 0f), ForceMode.Impulse);
	}
	
	/// <summary>
	/// Casts four rays forward along the facing direction, each 2 units long and 1 unit apart in
	/// height, starting at a quarter of the collider height below the centre. A height of 2 gives y
	/// offsets -0.5, 0.5, 1.5 and 2.5. Any hit means blocked and returns false. Being blocked also
	/// lifts a freeze that alwaysFreeze does not hold.
	/// </summary>
	public bool AllowMovement()
	{
		Vector3 rayDirection = transform.TransformDirection(Vector3.right);
		
		bool canPush = true;
		float rayStep = 1f;
		
		int RaycastLayerMask = 1 << 11;
		RaycastLayerMask = ~RaycastLayerMask;
		
		for (int i=0;i<4;i++)
		{
			if (Physics.Raycast(transform.position + new Vector3(0f, rayStep*i - collider.bounds.size.y/4f, 0f), rayDirection, 2f, RaycastLayerMask))
				canPush = false;
		}
		
		if (!canPush && !alwaysFreeze)
			freezeControl = false;
		
		return canPush;
	}
	
	/// <summary>
	/// isOnFastGround is cleared even when no joint exists. With a joint, it restores the Z
	/// position lock, stops and sleeps the body, then removes the hinge.
	/// </summary>
	public void breakFastPlatfomJoint()
	{
		isOnFastGround = false;
		
		if (gameObject.rigidbody.hingeJoint != null)
		{
			gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ
				| RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			gameObject.rigidbody.velocity = Vector3.zero;
			gameObject.rigidbody.angularVelocity = Vector3.zero;
			gameObject.rigidbody.Sleep();
			
			UnityEngine.Debug.Log("breakFastPlatfomJoint");
			gameObject.rigidbody.hingeJoint.breakForce = 0.001f;
			Destroy(gameObject.rigidbody.hingeJoint);
		}
	}
	
	/// <summary>
	/// onRope is reset only when a hinge is present, which lets the next rope collision attach
	/// again.
	/// </summary>
	public void breakRopeJoint()
	{
		if (gameObject.rigidbody.hingeJoint != null)
		{
			UnityEngine.Debug.Log("Break joint");
			onRope = false;
			gameObject.rigidbody.hingeJoint.breakForce = 0.001f;
			Destroy(gameObject.rigidbody.hingeJoint);
		}
	}
	
	/// <summary>
	/// Pushes off away from the wall and turns to face away from it. Facing right with
	/// WallJumpForce (15, 35) gives velocity x -15 and y 35. The timer it starts keeps Run from
	/// overriding the push for up to a second.
	/// </summary>
	private void wallJump()
	{
		if (!IsOnWall)
			return;
			
		anim.SetTrigger("WallJumpTrigger");
		wallJumpTimer.Reset();
		wallJumpTimer.Start();
		
		if (PlayerDirection == PlayerDirections.Direction_Right)
		{
			PlayerDirection = PlayerDirections.Direction_Left;
				
			setRunPhysics(-WallJumpForce.x, false);
			setRunPhysics(WallJumpForce.y, true);
			
			if (playerSoundFX != null)
				playerSoundFX.playJumpSFX();
		}
		else if (PlayerDirection == PlayerDirections.Direction_Left)
		{
			setRunPhysics(WallJumpForce.x, false);
			setRunPhysics(WallJumpForce.y, true);
			
			PlayerDirection = PlayerDirections.Direction_Right;
			
			if (playerSoundFX != null)
				playerSoundFX.playJumpSFX();
		}
	}
	
	protected virtual void OnAttackButtonDown()
	{
		fsmController.handle(attack1Event.getCode());
	}
	
	protected virtual void OnJumpButtonDown()
	{
		if (!Death)
		fsmController.handle(jumpEvent.getCode());
	}
	
	protected bool buttonDownCheck = false;
	
	/// <summary>
	/// buttonDownCheck makes one press handle jumpEvent once until the button is released. The
	/// event is also stored in CurrentFsmEvent, so FixedUpdate sends it again until another event
	/// replaces it. Fire1 only tracks attackButtonDown.
	/// </summary>
	protected void checkInput()
	{
		if (Input.GetButtonDown("Jump") && !buttonDownCheck)
		{
			buttonDownCheck = true;
			CurrentFsmEvent = jumpEvent;
			fsmController.handle(jumpEvent.getCode());
		}
		else if (Input.GetButtonUp("Jump"))
		{
			buttonDownCheck = false;
		}
		
		if (Input.GetButtonDown("Fire1") && !attackButtonDown)
		{
			attackButtonDown = true;
		}
		else if (Input.GetButtonUp("Fire1"))
		{
			attackButtonDown = false;
		}
		
	}
	
	/// <summary>
	/// Order matters: grounded and blocked states are refreshed before the head check, Run and the
	/// event dispatch, because IsOnWall, IsOnObstacle and Jump read them.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (Death)
			return;
		
		checkAttack();
		
		m_Grounded = checkGrounded();
		
		m_AllowMovement = AllowMovement();
		
		onEnemiesHeadCheck();
		
		float moveAxis = Input.GetAxisRaw("Horizontal");
		// The joystick is read only when the keyboard axis is exactly zero.
		if (moveAxis == 0 && joystick != null)
		{
			moveAxis = joystick.position.x;
		}
		
		// Values within 0.01 of zero become zero. AnalogAxis keeps the magnitude of the last
		// nonzero input, so releasing the stick does not reset it.
		if (moveAxis > -0.01f && moveAxis < 0.01f)
		{
			moveAxis = 0f;
		}
		else if (moveAxis != 0)
		{
			AnalogAxis = Mathf.Abs(moveAxis);
		}
		
		if (!WinningFreeze)
			Run(moveAxis);
		else
			CurrentFsmEvent = standEvent;
		
		// Unless control is frozen, the last event stays and is sent again every physics step;
		// states whose transition maps to themselves re-run their action, which is what keeps run
		// physics applied each step.
		if (CurrentFsmEvent != null)
			fsmController.handle(CurrentFsmEvent.getCode());
		
		if (isInWater)
		{
			Vector3 force = transform.up * UpwardForce;
			rigidbody.AddRelativeForce(force, ForceMode.Acceleration);
		}
		
		anim.SetBool("Grounded", isGrounded);
		anim.SetBool("OnEdge", IsOnEdge);
	}
	
	/// <summary>
	/// Wall check function - This function will check if the player is hang on the wall and change the physics drag
	/// </summary>
	protected virtual void wallCheck()
	{
		if (rigidbody == null)
			return;
		
		if (IsOnWall)
		{
			if (rigidbody.velocity.y <= 0)
			{
				rigidbody.drag = WallFriction;
			}
			
			if (!anim.GetBool("OnWall"))
			{
				WallHangEffect.particleSystem.Play();
			}
			
			anim.SetBool("OnWall", true);
			
			CurrentFsmEvent = standEvent;
		}
		else
		{
			rigidbody.drag = DefaultDrag;
			
			anim.SetBool("OnWall", false);
		}
			
	}
	
	/// <summary>
	/// playerWeapon.Attacking is true only while base layer 0 is in either named attack animation
	/// state. The contact handlers use this flag to decide whether touching an enemy is lethal.
	/// </summary>
	private void checkAttack()
	{
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.KnightAttackAnim_1") || anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.KnightAttackAnim_2"))
		{
			if (playerWeapon != null)
				playerWeapon.Attacking = true;
		}
		else
		{
			if (playerWeapon != null)
				playerWeapon.Attacking = false;
		}
	}
	
	private bool wallHangDelay = false;
	
	protected virtual void Update ()
	{
		if (Death)
			return;
		
		// This flag sets the Fishing trigger every frame and skips the wall check and input. The
		// Run and Stand flags below only override the Speed parameter and let the frame continue.
		if (AlwaysFishingHack)
		{
			anim.SetTrigger("Fishing");
			return;
		}
		
		if (AlwaysRunHack)
		{
			anim.SetInteger("Speed", 1);
		}
		else if (AlwaysStandHack)
		{
			anim.SetInteger("Speed", 0);
		}
		
		wallCheck();
		
		checkInput();
	}
}
