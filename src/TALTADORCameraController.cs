/*
 * Follows Target each physics step. When the target's character controller reports death, it plays
 * a lose sequence and reloads the current scene.
 */
using UnityEngine;
using System.Collections;

public class TALTADORCameraController : MonoBehaviour {
	
	public GameObject Target;
    public float Distance = 0.32f;
    public float VerticalAlignment = 0.0f;
    public float HorizontalAlignment = 1.0f;
	public float LerpSpeed = 0.05f;
	TALTADORCharacterController ctr;
	float cnt = 0.1f;
	public GameObject EffectObject;
	public GameObject FadeScreen;
	public GameObject uiGUI;
	public bool EnableFog;
	bool pause;
	bool animPlaying;
	
	public bool IsOrthographicsSorting = true;
	
	// Use this for initialization
	void Start () {
		if(IsOrthographicsSorting)
			camera.transparencySortMode = TransparencySortMode.Orthographic;
		else
			camera.transparencySortMode = TransparencySortMode.Perspective;
		Application.targetFrameRate = 30;
		if(Target!=null)
			ctr = Target.GetComponent<TALTADORCharacterController>();
		
		RenderSettings.fog = EnableFog;
	}
	
	/// <summary>
	/// Waits 1.5 s, then fires the lose animation once (guarded by animPlaying), hides the UI and
	/// starts the reload.
	/// </summary>
	IEnumerator DelayStart()
	{
		yield return new WaitForSeconds(1.5f);
		EffectObject.SetActive(true);
		if(!animPlaying)
		{
			animPlaying = true;
        	FadeScreen.SetActive(true);
			EffectObject.GetComponent<Animator>().SetTrigger("LoseAnimTrigger");
		}
		
		uiGUI.SetActive(false);
		StartCoroutine("loseAnimation");
    }
	
	IEnumerator loseAnimation()
	{
		// Blends the fade colour toward black only once, by a small fraction.
		FadeScreen.guiTexture.color = Color.Lerp(FadeScreen.guiTexture.color, Color.black, Time.deltaTime / 2.0f);
		yield return new WaitForSeconds(2.5f);
		// Stops FixedUpdate from following or restarting the sequence before the level loads.
		pause = true;
		Application.LoadLevel(Application.loadedLevelName);
		TALTADORLoadScreen.IsWinningScreen = false;	
	}
	
	void FixedUpdate () {
		
		if(Target == null || pause)
			return;
		if(ctr != null && ctr.Death == true)
		{
			StartCoroutine("DelayStart");
			return;
		}
		Vector3 targetPosition = new Vector3 ( Target.transform.position.x, Target.transform.position.y, Target.transform.position.z);
		
		// The offsets are added after blending from the camera's own position, so it settles at
		// the target plus offset divided by LerpSpeed. For example, Distance 0.32 with LerpSpeed
		// 0.05 rests 6.4 units behind.
		Vector3 newPos = Vector3.Lerp(this.transform.position, targetPosition, LerpSpeed);
			
		newPos.z -= Distance;
		newPos.x += HorizontalAlignment;
		newPos.y += VerticalAlignment;
		
        this.transform.position = newPos;
	}
}
