using UnityEngine;

public class TALTADORAutoResize : MonoBehaviour {
	
	bool isResized;
    
	// Use this for initialization
	void Start ( ) {
    
		if( isResized )
			return;
    
		// Scales against a 1255-pixel-wide screen: at 2510 pixels wide, sizes double.
		float howMuchIsIt = ( Screen.width / 1255.0f );
   
		isResized = true;
    
		if( guiTexture != null ) {
			transform.localScale *= howMuchIsIt;
		}
    
		if( guiText != null ) {
			guiText.fontSize = (int)( guiText.fontSize * howMuchIsIt );
		}
	}
    
	// Update is called once per frame
	void Update () {
        
	}
}
