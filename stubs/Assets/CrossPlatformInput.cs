// Stand-in for the sample assets' CrossPlatformInput.
using UnityEngine;

/// <summary>
/// Hands input queries on to the engine's Input.
/// </summary>
public static class CrossPlatformInput
{
	public static float GetAxis(string name)
	{
		return Input.GetAxis(name);
	}
	
	public static bool GetButton(string name)
	{
		return Input.GetButton(name);
	}
}
