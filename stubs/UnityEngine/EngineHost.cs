// The engine's own part in the stand-in: the hooks that a host (the example or a test) uses to
// build scenes, feed input, step frames and deliver contacts, and the frame loop that calls the
// scripts' message methods (Awake, Start, FixedUpdate, Update, OnGUI) and runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> added = new List<Component>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Builders of the scenes that LoadLevel can load, by scene name.</summary>
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>What Debug wrote, and what Application.Quit and OpenURL asked for.</summary>
		public static List<string> Log = new List<string>();
		public static bool QuitRequested;
		public static List<string> OpenedURLs = new List<string>();

		/// <summary>Starts afresh: no objects, time 0, no input, no saved preferences.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				go.DestroyTree();
			objects.Clear();
			added.Clear();
			Scenes.Clear();
			Log.Clear();
			OpenedURLs.Clear();
			QuitRequested = false;
			Time.time = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			AudioListener.pause = false;
			Application.loadedLevelName = "";
			Application.pending = null;
			Application.pendingAsync = null;
			GUILayout.clicked = null;
			Screen.width = 1255;
			Screen.height = 706;
		}

		/// <summary>Loads a scene now, as LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name)
		{
			Application.pending = name;
			Application.ProcessLoad();
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>Steps the given number of frames.</summary>
		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>Steps frames until the given seconds of game time have passed.</summary>
		public static void Run(float seconds)
		{
			Step(Math.Max(1, (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-3)));
		}

		/// <summary>
		/// One frame of Time.fixedDeltaTime: Awake for components added since the last step, Start
		/// before a script's first update, one FixedUpdate and physics step unless time is stopped,
		/// Update, coroutines, OnGUI; then input edges end and a requested scene loads.
		/// </summary>
		public static void Step()
		{
			Application.ProcessLoad();
			AwakeAndStart();
			if (Time.timeScale > 0f)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
					body.Integrate(Time.fixedDeltaTime);
			}
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			AwakeAndStart();
			Call("Update");
			foreach (MonoBehaviour b in Live())
				foreach (Coroutine c in b.coroutines.ToArray())
					if (!b.destroyed && b.gameObject.activeInHierarchy)
						c.Advance(b);
			Call("OnGUI");
			GUILayout.clicked = null;
			Input.EndFrame();
			Time.frameCount++;
			Application.ProcessLoad();
		}

		/// <summary>
		/// Delivers a contact between two objects, as the physics engine does: each side's scripts
		/// get the message ("OnCollisionEnter", "OnTriggerStay"…) about the other side.
		/// </summary>
		public static void Contact(string message, GameObject a, GameObject b)
		{
			Contact(message, a.GetComponent<Collider>(), b.GetComponent<Collider>(), a, b);
		}

		/// <summary>The same with the exact colliders that touch.</summary>
		public static void Contact(string message, Collider a, Collider b)
		{
			Contact(message, a, b, a.gameObject, b.gameObject);
		}

		static void Contact(string message, Collider ca, Collider cb, GameObject a, GameObject b)
		{
			bool collision = message.StartsWith("OnCollision");
			a.SendMessage(message, collision ? (object)new Collision(b, a) : cb, SendMessageOptions.DontRequireReceiver);
			b.SendMessage(message, collision ? (object)new Collision(a, b) : ca, SendMessageOptions.DontRequireReceiver);
		}

		internal static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => !b.destroyed);
		}

		static void AwakeAndStart()
		{
			foreach (Component c in added.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				ParticleSystem p = c as ParticleSystem;
				if (c.destroyed)
					added.Remove(c);
				else if (c.gameObject.activeInHierarchy)
				{
					added.Remove(c);
					if (p != null && p.playOnAwake)
						p.Play();
					if (b == null)
						continue;
					b.awoken = true;
					CallOn(b, "Awake");
				}
			}
			foreach (MonoBehaviour b in Live())
			{
				if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
				{
					b.started = true;
					IEnumerator routine = CallOn(b, "Start") as IEnumerator;
					if (routine != null)
						b.StartCoroutine(routine);
				}
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					CallOn(b, message);
		}

		static object CallOn(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMessage(b.GetType(), message);
			return m != null && m.GetParameters().Length == 0 ? Invoke(b, m, null) : null;
		}

		/// <summary>
		/// A method by name, public or private, on the class or a base class, with no parameter or
		/// one.
		/// </summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (messages.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			messages[key] = found;
			return found;
		}

		/// <summary>Calls a script's method, passing on what it throws as it is.</summary>
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// A running coroutine: yield null waits a frame, WaitForSeconds waits in scaled time, an
	/// AsyncOperation or another Coroutine waits until it is done.
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		internal bool done;
		int lastFrame = -1;

		internal Coroutine(IEnumerator routine)
		{
			stack.Push(routine);
		}

		internal void Advance(MonoBehaviour owner)
		{
			// A coroutine goes on once a frame at most, so one started this frame waits for the next.
			if (done || lastFrame == Time.frameCount)
				return;
			if (waitingFor is WaitForSeconds && Time.time < resumeAt - 1e-5f)
				return;
			if (waitingFor is AsyncOperation && !((AsyncOperation)waitingFor).isDone)
				return;
			if (waitingFor is Coroutine && !((Coroutine)waitingFor).done)
				return;
			waitingFor = null;
			lastFrame = Time.frameCount;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingFor = current;
				if (current is WaitForSeconds)
					resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
