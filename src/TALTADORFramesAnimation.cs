using UnityEngine;

public class TALTADORFramesAnimation : MonoBehaviour
{
	public bool FlipX;
	
	/// <summary>
	/// A frame's rectangle in the atlas, read by XmlSerializer from the atlas XML.
	/// </summary>
	public class RectangleF
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;
	}
}
