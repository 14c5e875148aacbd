// Stand-in for the engine's physics: rigidbodies keep their state and move by their velocity each
// fixed step (no gravity, no solver); colliders are boxes for Raycast and OverlapSphere; contacts
// are delivered by the host (EngineHost.Contact).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		/// <summary>With no solver there is nothing to put to sleep.</summary>
		public void Sleep() { }

		/// <summary>Impulse F/m, Force F/m·dt, Acceleration F·dt.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }

		/// <summary>
		/// Pushes away from the explosion, weaker with distance and nothing beyond the radius; a body
		/// at the very centre is pushed up.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - explosionPosition;
			float distance = d.magnitude;
			if (distance > explosionRadius)
				return;
			Vector3 dir = distance < 1e-5f ? Vector3.up : d / distance;
			AddForce(dir * explosionForce * (1f - distance / explosionRadius), mode);
		}

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: return f / mass;
				case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
				default: return f * Time.fixedDeltaTime;
			}
		}

		internal void Integrate(float dt)
		{
			Vector3 step = velocity * dt;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) step.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) step.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) step.z = 0f;
			transform.position += step;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		protected virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// <summary>The world box: the collider's size scaled by the object's, around the object.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		protected override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		protected override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis, anchor, connectedAnchor;
		public float breakForce = float.PositiveInfinity;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	/// <summary>What a script's OnCollision… gets about the other object.</summary>
	public class Collision
	{
		public GameObject gameObject { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public ContactPoint[] contacts { get; private set; }

		/// <summary>The contact point is taken halfway between the two objects.</summary>
		internal Collision(GameObject other, GameObject self)
		{
			gameObject = other;
			rigidbody = other.GetComponent<Rigidbody>();
			contacts = new ContactPoint[] { new ContactPoint { point = (other.transform.position + self.transform.position) * 0.5f } };
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = -5;

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return EngineHost.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		/// <summary>
		/// The nearest enabled collider of an active object on the mask that the ray enters within
		/// the distance; a ray that starts inside a collider does not hit it.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			float best = float.MaxValue;
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if (b.Contains(origin))
					continue;
				float t = b.Enter(ray);
				if (t < 0f || t > distance || t >= best)
					continue;
				best = t;
				hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t) };
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders(DefaultRaycastLayers).Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
		}
	}
}
