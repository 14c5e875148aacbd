// Stand-in for the engine's static services: Time, Input (fed by the host), Screen, Application
// (scene loading), PlayerPrefs (in memory), Resources (text files under the data folder) and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { Space, Escape, E, T, W }

	public enum TouchPhase { Began, Stationary }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;

		public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
	}

	/// <summary>
	/// Input as the host sets it: axes, buttons, keys and mouse buttons held, with their Down and Up
	/// for one frame, the mouse position and the touches.
	/// </summary>
	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<object> held = new HashSet<object>(), down = new HashSet<object>(), up = new HashSet<object>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition;

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>Host: an axis value, held until set again.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Host: presses a button (a string), a KeyCode or a mouse button (an int).</summary>
		public static void Press(object control)
		{
			if (held.Add(control))
				down.Add(control);
		}

		/// <summary>Host: lets go of what Press pressed.</summary>
		public static void Release(object control)
		{
			if (held.Remove(control))
				up.Add(control);
		}

		/// <summary>Host: the touches of the coming frames.</summary>
		public static void SetTouches(params Touch[] current) { touches = current; }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			axes.Clear();
			held.Clear();
			EndFrame();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1255;
		public static int height { get; internal set; } = 706;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string level;

		/// <summary>Until activation is allowed the load holds at 0.9.</summary>
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public static class Application
	{
		internal static string pending;
		internal static AsyncOperation pendingAsync;

		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate;

		/// <summary>The folder that holds Resources; the host sets it.</summary>
		public static string dataPath = Path.Combine(Path.GetTempPath(), "engine-data");

		/// <summary>The scene switches at the end of the frame.</summary>
		public static void LoadLevel(string name) { pending = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingAsync = new AsyncOperation { level = name };
			return pendingAsync;
		}

		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); }

		internal static void ProcessLoad()
		{
			string name = pending;
			AsyncOperation op = pendingAsync;
			if (name == null && op != null && op.allowSceneActivation)
				name = op.level;
			if (name == null)
				return;
			pending = null;
			if (op != null && op.level == name)
			{
				pendingAsync = null;
				op.isDone = true;
			}
			// The objects not kept by DontDestroyOnLoad go; the host builds the new scene.
			foreach (GameObject go in EngineHost.objects.ToArray())
				if (go.transform.parent == null && !go.keep)
					go.DestroyTree();
			loadedLevelName = name;
			Action build;
			if (EngineHost.Scenes.TryGetValue(name, out build))
				build();
			foreach (GameObject go in EngineHost.objects.ToArray())
				go.SendMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return key != null && values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void Save() { }
		public static void DeleteAll() { values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Reads a TextAsset from dataPath/Resources/path.txt; null when there is none.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
			if (type != typeof(TextAsset) || !File.Exists(file))
				return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		/// <summary>Inactive objects too.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			if (typeof(T) == typeof(GameObject))
				return EngineHost.objects.Cast<T>().ToArray();
			return EngineHost.objects.SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log.Add("" + message); }
		public static void LogWarning(object message) { EngineHost.Log.Add("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Log.Add("Error: " + message); }
	}

	public static class RenderSettings
	{
		public static bool fog;
	}
}
