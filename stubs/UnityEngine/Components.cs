// Stand-in for the engine's built-in components: renderers and cameras (a plain orthographic
// mapping onto the screen, no drawing), GUI elements, particles, audio and the Animator (its
// parameters, layer weights and current state, no animation clips).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		public string sortingLayerName = "Default";
		public int sortingOrder;

		/// <summary>The host sets the drawn size; the box follows the object.</summary>
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }

		/// <summary>True while enabled, active and inside the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null)
					return false;
				Bounds b = bounds;
				Vector3 lo = cam.WorldToViewportPoint(b.min), hi = cam.WorldToViewportPoint(b.max);
				return hi.x >= 0f && lo.x <= 1f && hi.y >= 0f && lo.y <= 1f;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>
	/// Plays from Play (or from when its object becomes active, with playOnAwake) until Stop, or for
	/// its duration unless it loops.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true, playOnAwake = true;
		bool playing;
		float startedAt;

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
		}

		public void Stop() { playing = false; }

		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }

		public bool IsAlive() { return isPlaying; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public TransparencySortMode transparencySortMode;

		/// <summary>The enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy)
						return c;
				}
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>x and y from 0 to 1 across the view around the camera; z is the depth.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(0.5f + (p.x - c.x) / (2f * HalfWidth), 0.5f + (p.y - c.y) / (2f * orthographicSize), p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * HalfWidth, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}

		/// <summary>A ray from the screen point at the camera's depth, along its forward.</summary>
		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward);
		}
	}

	public class GUIElement : Behaviour { }

	/// <summary>Its screen rectangle is its viewport position plus pixelInset.</summary>
	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition)
		{
			return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(screenPosition);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize;
	}

	/// <summary>Button returns true once for the label that the host clicked (Click).</summary>
	public static class GUILayout
	{
		internal static string clicked;

		/// <summary>Host: clicks the button with this label in the next OnGUI.</summary>
		public static void Click(string label) { clicked = label; }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }

		public static bool Button(string text)
		{
			if (clicked != text)
				return false;
			clicked = null;
			return true;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;

		/// <summary>True for the state's name alone or with its layer, "Base Layer.name".</summary>
		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	/// <summary>
	/// Parameters by name or hash, layer weights, and the current state, which the host puts it in
	/// with Play. A trigger stays set, and reads through GetBool, until the state it leads to plays.
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, int> ints = new Dictionary<int, int>();
		Dictionary<int, bool> bools = new Dictionary<int, bool>();
		HashSet<int> triggers = new HashSet<int>();
		Dictionary<int, float> weights = new Dictionary<int, float>();
		string state = "";

		/// <summary>The same name gives the same hash in every run.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char ch in name)
					h = (h ^ ch) * 16777619;
				return h;
			}
		}

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { floats[id] = value; }

		/// <summary>Moves toward the value by deltaTime over dampTime of the way.</summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			SetFloat(name, dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime));
		}

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(StringToHash(name), out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return triggers.Contains(id) || (bools.TryGetValue(id, out v) && v); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { triggers.Add(id); }
		public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { float v; return weights.TryGetValue(layerIndex, out v) ? v : layerIndex == 0 ? 1f : 0f; }

		/// <summary>Puts the animator into a state, by name or "Base Layer.name"; set triggers are used up.</summary>
		public void Play(string stateName)
		{
			state = stateName.StartsWith("Base Layer.") ? stateName.Substring("Base Layer.".Length) : stateName;
			triggers.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
	}
}
