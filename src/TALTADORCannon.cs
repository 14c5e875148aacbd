/*
 * Aims at the player and fires cannon balls at intervals while the player is inside its trigger.
 */
using UnityEngine;

public class TALTADORCannon : MonoBehaviour {
    public GameObject PlayerObject;
    public GameObject CannonBall;
    public GameObject CannonBallPivot;
    public float CannonBallSpeed = 100.0f;
    public Vector3 AimAccurcy = new Vector3(50, 0, 0);
    public float ReloadingTime = 1.0f;
    public int HitCounts = 5;
    public Vector3 CorrectionAngles = new Vector3();
    bool startShooting = false;
    bool dead = false;
    float cnt = 0;
    
	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            startShooting = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            startShooting = false;
        }
    }
    
    void FixedUpdate()
    {
        if (startShooting)
        {
            // Aims at the player offset by AimAccurcy, then adds CorrectionAngles to the resulting
            // Euler angles.
            transform.LookAt(PlayerObject.transform.position + AimAccurcy);
            Quaternion aimRotation = new Quaternion();
            aimRotation.eulerAngles = transform.rotation.eulerAngles + CorrectionAngles;
            transform.rotation = aimRotation;
            shoot();
        }
    }
    void shoot()
    {        
        // The reload timer advances only while shooting. In FixedUpdate, Time.deltaTime is the
        // fixed step, so ReloadingTime 1.0 at 60 Hz fires about 61 steps after the last shot.
        cnt += Time.deltaTime;
        
        if (cnt > ReloadingTime)
        {
            GameObject cb = (GameObject)Instantiate(CannonBall, CannonBallPivot.transform.position, new Quaternion());
            cb.transform.LookAt(PlayerObject.transform.position + AimAccurcy);
            cb.SetActive(true);
            // ForceMode.Force is applied for this one step only, so the launch comes from a single
            // step's worth of CannonBallSpeed.
            cb.rigidbody.AddForce(CannonBallSpeed*cb.transform.forward,ForceMode.Force);
            if (audio != null)
                audio.Play();
            cnt = 0;
        }
    }
}
