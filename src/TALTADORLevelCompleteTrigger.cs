using UnityEngine;

public class TALTADORLevelCompleteTrigger : MonoBehaviour
{
    public GameObject WinningScreen;
    
	// Use this for initialization
	void Start()
    {
	}

    /// <summary>
    /// The main camera loses its AudioListener and stops rendering before WinningScreen is shown.
    /// </summary>
    public void LevelComplete()
    {
        Destroy(Camera.main.GetComponent<AudioListener>());
        
        Camera.main.enabled = false;

        WinningScreen.SetActive(true);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
