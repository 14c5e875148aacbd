using UnityEngine;

/// <summary>
/// Marks a UI object whose position ENKUIForm saves and restores.
/// </summary>
public class ENKUIElement : MonoBehaviour
{
	/// <summary>
	/// This object's name and its position in the main camera's viewport.
	/// </summary>
	public TALTADORElement mElement
	{
		get
		{
			TALTADORElement element = new TALTADORElement();
			element.ObjectName = gameObject.name;
			element.NormalizedScreenPosition = Camera.main.WorldToViewportPoint(transform.position);
			
			return element;
		}
	}
}
