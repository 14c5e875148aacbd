/*
 * Saves and restores scene positions of objects that carry an ENKUIElement component, using XML.
 * GenerateUIForm gathers each such component's mElement into a list and serializes it to
 * Resources/GeneratedUI/<scene>.txt under the data path. LoadUIForm reads that file back by scene
 * name into data, then updateUI moves objects whose names match. Update runs one load once LoadUI
 * is true.
 */
using UnityEngine;

using System.Xml.Serialization;
using System.IO;
using System;
using System.Collections.Generic;


public class ENKUIForm : MonoBehaviour {

	public bool LoadUI;
	List<TALTADORElement> data;
	/// <summary>
	/// Set before loading in Update, so a failed load is not retried every frame.
	/// </summary>
	bool isLoaded;
	// Use this for initialization
	void Start () {
	
	}

	public void LoadUIForm() {

		try{
			var sceneName = Application.loadedLevelName;

			var resourcePath = "GeneratedUI/"+sceneName;
			// Resources.Load takes the path without extension, so the ".txt" file written by
			// GenerateUIForm is found here.
			TextAsset textAsset = (TextAsset)Resources.Load(resourcePath, typeof(TextAsset));
			
			if (textAsset == null) {
				Debug.Log("Null");
				return ;
			}
		
		XmlSerializer reader = new XmlSerializer(typeof(List<TALTADORElement>));
        
		data = (List<TALTADORElement>)reader.Deserialize(new StringReader(textAsset.text));
		updateUI();
		Debug.Log("Load Completed");
		} catch(Exception e) {
			Debug.Log(e);
		}
	}
	
	void updateUI() {
		
		// FindObjectsOfTypeAll also returns inactive objects, so hidden elements are positioned
		// too.
		GameObject[] all = Resources.FindObjectsOfTypeAll<GameObject>();
		List<ENKUIElement> uiContents = new List<ENKUIElement>();
		
		foreach(GameObject x in all) {
			ENKUIElement uiElement = x.GetComponent<ENKUIElement>();
			if(uiElement!=null) {
				uiContents.Add(uiElement);
			}
		}
		
		foreach(TALTADORElement ele in data) {
			foreach(ENKUIElement UIEle in uiContents) {
				// Matching is by name only, so same-named objects all get one position.
				if(UIEle.gameObject.name == ele.ObjectName) {
                var pos = Camera.main.ViewportToWorldPoint(ele.NormalizedScreenPosition);
                // For example, a 1920-wide landscape screen multiplies x by 1920/1255, about 1.53.
                pos.x *= Mathf.Max(Screen.width,Screen.height)/1255.0f;
                Debug.Log(pos);
					UIEle.gameObject.transform.position = pos;
				}
			}
		}
	}
	
	

	public void GenerateUIForm() {
		var inputFileName = Application.loadedLevelName+".txt";
		if(!Directory.Exists(Application.dataPath+"/Resources/GeneratedUI")) {
			Directory.CreateDirectory(Application.dataPath+"/Resources/GeneratedUI");
		}
		
		string xmlName = Application.dataPath+"/Resources/GeneratedUI/"+inputFileName;
		
		GameObject[] all = Resources.FindObjectsOfTypeAll<GameObject>();
		
		List<TALTADORElement> elements = new List<TALTADORElement>();
		
		foreach(GameObject x in all) {
			ENKUIElement uiElement = x.GetComponent<ENKUIElement>();
			if(uiElement!=null) {
				elements.Add(uiElement.mElement);
			}
		}
		
		TextWriter writer = null;
		
		try {
			
			var serializer = new XmlSerializer(typeof(List<TALTADORElement>));
			
			// StreamWriter overwrites any earlier file for this scene.
			writer = new StreamWriter(xmlName);
			serializer.Serialize(writer, elements);
			writer.Close();


			Debug.Log("Save Completed");
		}
		catch(Exception e) 
		{
			Debug.Log(e);
			if(e.InnerException!=null) {
				Debug.Log(e.InnerException.Message);
			}
			
			if(writer!=null)
				writer.Close();
		}
	}
	
	// Update is called once per frame
	void Update () {
	if(!isLoaded && LoadUI) {
		isLoaded = true;
		LoadUIForm();
	}
	}
}
