// Stand-in for the engine's Transform: a local position, rotation and scale under a parent, so a
// child moves with its parent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, whose parent setter also changes localScale so that the world scale stays the
	/// same, this stub keeps localScale, so a reparented child's lossyScale follows its new parent.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				// The world position and rotation are kept, as the engine does.
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentLocal(Transform value)
		{
			if (mParent != null)
				mParent.children.Remove(this);
			mParent = value;
			if (value != null)
				value.children.Add(this);
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale
		{
			// The scales multiply per axis and leave rotation out, whereas Unity skews the result
			// when a rotated child sits under a parent with non-uniform scale.
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation.Sane : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value.Sane : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0f ? 0f : local.x / s.x, s.y == 0f ? 0f : local.y / s.y, s.z == 0f ? 0f : local.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }

		/// <summary>Turns about the object's own axes.</summary>
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		/// <summary>Finds a descendant by a path of names such as "a/b/c".</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		internal IEnumerable<Transform> Descendants()
		{
			yield return this;
			foreach (Transform child in children.ToArray())
				foreach (Transform t in child.Descendants())
					yield return t;
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
