/*
 * Destroys its GameObject once its renderer is off screen. With DestroyAfterVisibility set, it
 * first waits for the renderer to be seen and then to leave view. It then destroys the object at
 * once, or after waitToDestoryTime seconds with child TALTADOROrbitor components disabled first.
 */
using UnityEngine;
using System.Collections;

public class TALTADORAutoDestruct : MonoBehaviour {

	public float waitToDestoryTime = 5.0f;
	public bool DestroyAfterVisibility;
	public bool ImmediateDestroy;
	private bool firstVisible;

	private Renderer mRen;

	// Use this for initialization
	void Start () {
		// Prefers a renderer on this object and falls back to the first one found in its children.
		if(GetComponent<Renderer>()!=null)
			mRen = GetComponent<Renderer>();
		else
			mRen = GetComponentInChildren<Renderer>();
	}
	
	IEnumerator WaitToDestroy()
	{
		yield return new WaitForSeconds(waitToDestoryTime);
		TALTADOROrbitor[] orbs = GetComponentsInChildren<TALTADOROrbitor>();
		foreach(TALTADOROrbitor o in orbs)
			o.enabled = false;
		Destroy(this.gameObject);
		
	}
	
	void FixedUpdate () {
		if(DestroyAfterVisibility)
		{
			if(mRen != null)
			{
				if(mRen.isVisible && !firstVisible)
				{
					firstVisible = true;
				}
				else if(firstVisible && !mRen.isVisible)
				{
					if(ImmediateDestroy==true)
						Destroy(gameObject);
					else
						StartCoroutine("WaitToDestroy");
				}
			}
		}
		else
		{	
			if(!mRen.isVisible)
			{
				Destroy(gameObject);
			}
		}
	}

	void Update () {
	}
}
