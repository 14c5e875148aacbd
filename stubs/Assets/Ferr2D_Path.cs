// Stand-in for the Ferr2D asset's Ferr2D_Path component.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A 2D path given by its vertices, in the object's local space.
/// </summary>
public class Ferr2D_Path : MonoBehaviour
{
	public List<Vector2> pathVerts = new List<Vector2>();
	
	/// <summary>
	/// A copy of the path's vertices.
	/// </summary>
	public List<Vector2> GetVertsRaw()
	{
		if (pathVerts == null)
			return new List<Vector2>();
		
		return new List<Vector2>(pathVerts);
	}
}
