/*
 * Draws a column of six buttons in the top-left corner every GUI pass; each button tells one of
 * three assigned character objects to show its knife or its spear.
 */
using System;
using UnityEngine;

[Serializable]
public class menu : MonoBehaviour {

	public GameObject tiki_god_1;
	public GameObject tiki_god_2;
	public GameObject tiki_god_3;

	public void OnGUI () {
		// A 100 by 500 pixel area leaves room for all six stacked buttons.
		GUILayout.BeginArea (new Rect (10, 10, 100, 500));
		if (GUILayout.Button ("Tiki 1 Knife"))
			tiki_god_1.SendMessage ("show_knife", true, SendMessageOptions.DontRequireReceiver);
		if (GUILayout.Button ("Tiki 1 Spear"))
			tiki_god_1.SendMessage ("show_spear", true, SendMessageOptions.DontRequireReceiver);
		if (GUILayout.Button ("Tiki 2 Knife"))
			tiki_god_2.SendMessage ("show_knife", true, SendMessageOptions.DontRequireReceiver);
		if (GUILayout.Button ("Tiki 2 Spear"))
			tiki_god_2.SendMessage ("show_spear", true, SendMessageOptions.DontRequireReceiver);
		if (GUILayout.Button ("Tiki 3 Knife"))
			tiki_god_3.SendMessage ("show_knife", true, SendMessageOptions.DontRequireReceiver);
		if (GUILayout.Button ("Tiki 3 Spear"))
			tiki_god_3.SendMessage ("show_spear", true, SendMessageOptions.DontRequireReceiver);
		GUILayout.EndArea ();
	}
}
