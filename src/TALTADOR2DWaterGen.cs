/*
 * Spawns copies of WaterTemplate while firstInit is set, placing each at a random offset near this
 * object, starting it at rest and tracking it, until ParticlesCount is reached; then firstInit
 * clears. Whenever it is not spawning and AddRandomForce is on, every tracked object, the template
 * included, gets a random impulse each physics step. DestroyWaterObjects destroys the spawned
 * drops and hides the template.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
public class TALTADOR2DWaterGen : MonoBehaviour {

	public GameObject WaterTemplate;
	public int ParticlesCount = 200;
	public int rand = 10;
	
	private Stopwatch timer = new Stopwatch();
	private List<GameObject> particles = new List<GameObject>();
	private int currentCount = 0;
	
	public bool firstInit = false;
	public bool AddRandomForce= false;
	public Vector3 MinRandomForce = new Vector3(0,0,0);
	public Vector3 MaxRandomForce = new Vector3(0,0,0);

	// Use this for initialization
	void Start () {
		// The template itself is tracked, so DestroyWaterObjects hides it too.
		particles.Add(WaterTemplate);
		SphereCollider[] sp = WaterTemplate.GetComponents<SphereCollider>();
		foreach(SphereCollider s in sp){
			s.enabled = true;
			s.rigidbody.velocity = new Vector3(0,0,0);
		}
	}
	
	public void DestroyWaterObjects(){
		// Later drops are copied from the template, so it is hidden, not destroyed.
		particles.Remove(WaterTemplate);
		WaterTemplate.SetActive(false);
		foreach(GameObject go in particles)
		{
			Destroy(go);
		}
		particles.Clear();
	}
	
	void FixedUpdate () {
		if(firstInit)
		{
			if(!timer.IsRunning)
				timer.Start();
			
			if(currentCount < ParticlesCount)
			{
				// Allows one drop per 200 ms because the timer restarts after each spawn, so 200
				// drops take at least about 40 seconds.
				if(timer.ElapsedMilliseconds < 200)
					return;
				
				timer.Reset();
				
				// Random.Range with int arguments excludes its maximum, so rand 10 gives
				// whole-number offsets from -10 to 9 on x and y.
				GameObject g = (GameObject)Instantiate(WaterTemplate
					, transform.position 
						+ new Vector3(Random.Range(-rand,rand),Random.Range(-rand,rand),0),new Quaternion());
				g.SetActive(true);
				SphereCollider[] sp = g.GetComponents<SphereCollider>();
				foreach(SphereCollider s in sp){
					s.enabled = true;
					s.rigidbody.velocity = new Vector3(0,0,0);
				}
				particles.Add(g);
				currentCount++;
			}else{
				
				firstInit = false;
				timer.Stop();			
			}
		}else
		{
			if(AddRandomForce)
			{
				foreach(GameObject g in particles)
				{
					g.rigidbody.AddForce(new Vector3(
						Random.Range(MinRandomForce.x,MaxRandomForce.x)
						,Random.Range(MinRandomForce.y,MaxRandomForce.y)
						,Random.Range(MinRandomForce.z,MaxRandomForce.z)), ForceMode.Impulse);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
