// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour. A destroyed object compares equal to null and is false as a bool, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Takes effect at once: a GameObject goes with its children and components, a component
		/// leaves its GameObject.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if (go != null)
				go.DestroyTree();
			else
			{
				Component c = obj as Component;
				// Destroying a Transform is silently ignored here, while Unity logs an error and
				// keeps it.
				if (c != null && !(c is Transform))
				{
					c.gameObject.components.Remove(c);
					c.destroyed = true;
				}
			}
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			// For a component, the copy of its GameObject is returned. Unity returns the matching
			// component on the copy instead.
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			return go.Clone(null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>Active objects only.</summary>
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy)
					continue;
				Component c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.gameObject = this;
			components.Add(mTransform);
			EngineHost.objects.Add(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && active && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Particle systems that play on awake start when their object becomes active.</summary>
		public void SetActive(bool value)
		{
			// Only particle systems react here: scripts get no OnEnable or OnDisable, unlike in
			// Unity.
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					if (p.playOnAwake)
						p.Play();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			// Awake waits for the next EngineHost.Step here. Unity calls Awake and OnEnable inside
			// AddComponent when the object is active.
			EngineHost.added.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>Skips inactive objects, the object itself included.</summary>
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return mTransform.Descendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// Calls the method on every script of this object that has it, public or private, declared
		/// on the script's class or a base class, with no argument or one. Inactive objects get
		/// nothing.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					if (c.destroyed)
						continue;
					MethodInfo m = EngineHost.FindMessage(c.GetType(), methodName);
					if (m == null)
						continue;
					received = true;
					EngineHost.Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			// No error is logged when nothing receives the message. Unity's
			// BroadcastMessage(string) requires a receiver by default.
			foreach (Transform t in mTransform.Descendants())
				t.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}

		internal void DestroyTree()
		{
			foreach (Transform child in mTransform.children.ToArray())
				child.gameObject.DestroyTree();
			if (mTransform.parent != null)
				mTransform.parent.children.Remove(mTransform);
			foreach (Component c in components)
				c.destroyed = true;
			destroyed = true;
			EngineHost.objects.Remove(this);
		}

		/// <summary>
		/// Copies this object, its children and its components' public fields; references into the
		/// copied hierarchy point at the copies.
		/// </summary>
		internal GameObject Clone(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(map);
			copy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform)
					continue;
				for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					bool engineType = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
							continue;
						f.SetValue(pair.Value, Remap(f.GetValue(from), map));
					}
				}
			}
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null) && map.ContainsKey(o))
				return map[o];
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				// Only arrays of engine objects get their own copy. Other arrays, lists and class
				// values are shared with the original, while Unity's Instantiate gives the copy
				// its own.
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.active = active;
			map[this] = copy;
			map[mTransform] = copy.mTransform;
			copy.mTransform.localPosition = mTransform.localPosition;
			copy.mTransform.localRotation = mTransform.localRotation;
			copy.mTransform.localScale = mTransform.localScale;
			foreach (Component c in components)
				if (!(c is Transform))
					map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in mTransform.children)
			{
				GameObject childCopy = child.gameObject.CloneTree(map);
				childCopy.mTransform.SetParentLocal(copy.mTransform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public Camera camera { get { return gameObject.camera; } }
		public HingeJoint hingeJoint { get { return gameObject.hingeJoint; } }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: enabling or disabling sends no OnEnable or OnDisable, unlike Unity's
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs to its first yield at once, as in the engine.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineHost.FindMessage(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)EngineHost.Invoke(this, m, null);
			return StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			c.Advance(this);
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so AddComponent adds no required component, as Unity does.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
