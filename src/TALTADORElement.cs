using UnityEngine;

/// <summary>
/// A UI element's saved layout: its object's name and its viewport position. Written and read
/// by XmlSerializer (ENKUIForm).
/// </summary>
public class TALTADORElement
{
	public string ObjectName;
	public Vector3 NormalizedScreenPosition;
}
