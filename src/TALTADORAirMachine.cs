/*
 * On its first contact with a BubbleShip, pauses that ship's bubble controller. Over AirAmount
 * times FillSpeed milliseconds, it pulls the ship toward Pivot and raises AirTime by AirAmount in
 * proportion to the elapsed time. When the time is up, it plays the finish effect, hides itself
 * and its parent, disables its collider and unpauses the controller.
 */
using UnityEngine;
using System.Diagnostics;

public class TALTADORAirMachine : MonoBehaviour {

	public GameObject Pivot;
	public GameObject FinishEffect;
	
	public int AirAmount = 20;
	public int FillSpeed = 200;
	private long fillTime;
	
	private Stopwatch timer = new Stopwatch();
	private TALTADORBubbleController ctr;
	private bool used = false;
	
	private int currentAmount = 0;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "BubbleShip" && !used)
		{
			ctr = other.gameObject.GetComponentInChildren<TALTADORBubbleController>();
			fillTime = AirAmount * FillSpeed;
			timer.Reset();
			timer.Start();
			ctr.Pause = true;
			currentAmount = ctr.AirTime;
			GetComponentInChildren<ParticleSystem>().Play();
			used = true;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(timer.IsRunning)
		{
			if(timer.ElapsedMilliseconds < fillTime)
			{
				ctr.BubbleShip.transform.position = Vector3.Slerp(ctr.BubbleShip.transform.position,Pivot.transform.position,0.2f);

				// With AirAmount 20 and FillSpeed 200, fillTime is 4000 ms. At 1000 ms, c is 0.25,
				// so AirTime becomes the starting amount plus 5.
				float c = (float)timer.ElapsedMilliseconds/fillTime;
				ctr.AirTime = currentAmount + (int)(AirAmount * c);
			}else{
				fillTime = 0;
				timer.Stop();
				ctr.AirTime++;
				
				FinishEffect.particleSystem.Play();
				gameObject.renderer.enabled = false;
				transform.parent.gameObject.renderer.enabled = false;
				
				gameObject.collider.enabled = false;
				GetComponentInChildren<ParticleSystem>().Stop();
				
				if(ctr != null)
				{
					ctr.Pause = false;
				}
			}
		}
	}
}
