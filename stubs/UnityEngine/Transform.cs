// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentValue;
		internal List<Transform> children = new List<Transform>();

		internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { localPos = p; localRot = r; localScl = s; }
		internal override Component CloneComponent() { throw new System.InvalidOperationException("Transforms are cloned with their GameObject"); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
			set { localPos = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
			set { localRot = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Unity multiplies through the full parent matrix chain, so its result can differ from
		/// this one when a rotated child sits under a non-uniformly scaled parent. Here only the
		/// position, the rotation and the per-axis lossy scale are used.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			AttachTo(newParent);
			if (worldPositionStays)
			{
				position = p; rotation = r;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			Engine.OnReparented(gameObject, wasActive);
		}
		internal void AttachTo(Transform newParent)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A child by name, or a path of names separated by '/'.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		/// <summary>Legacy Unity 4 overload: about a world axis through the object's own position, angle in radians.</summary>
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
		/// <summary>Legacy Unity 4: about a local axis, angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
