/*
 * Copies the inspector sorting layer and order to this object's renderer at start.
 */
using UnityEngine;

public class TALTADOR3DRenderSort : MonoBehaviour {

	public string sortingLayerName;
	public int sortingOrder;

	// Use this for initialization
	void Start () {
		renderer.sortingLayerName = sortingLayerName;
		renderer.sortingOrder = sortingOrder;
	}
}
