// Stand-in for the Unity engine: colliders, CharacterController, Physics queries (Raycast, OverlapSphere), RaycastHit, Bounds.
// There is no rigid-body simulation. Queries test the enabled colliders of active scene objects with exact shapes
// (oriented, scaled boxes; spheres; upright capsules for CharacterController; a flat quad for MeshCollider).
// Trigger messages (OnTriggerEnter/Exit) are sent by Engine.PhysicsStep (Engine.Input.cs).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }
		public bool Intersects(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}

	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		Vector3 m_Barycentric;
		float m_Distance;
		int m_Triangle;
		Vector2 m_UV;
		Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		/// <summary>The UV where a MeshCollider (a quad here) was hit, 0..1 across it; zero for other colliders.</summary>
		public Vector2 textureCoord { get { return m_UV; } }
		public Collider collider { get { return m_Collider; } }
		/// <summary>The hit collider's transform (there are no rigid bodies to prefer).</summary>
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }

		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance, Vector2 uv)
		{
			m_Collider = c; m_Point = point; m_Normal = normal; m_Distance = distance; m_UV = uv;
			m_Barycentric = Vector3.zero; m_Triangle = c is MeshCollider ? 0 : -1;
		}
	}

	[System.Flags]
	public enum CollisionFlags
	{
		None = 0, Below = 4
	}

	/// <summary>Base of every collider. A plain Collider has no shape and is never hit.</summary>
	public class Collider : Component
	{
		public Collider() { Tracked<Collider>.Add(this); }
		internal override Component CloneComponent()
		{
			var copy = (Collider)base.CloneComponent();
			Tracked<Collider>.Add(copy);
			return copy;
		}

		public bool enabled { get; } = true;
		public bool isTrigger { get; set; }
		/// <summary>World-space axis-aligned box around the collider.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		// ---- shape queries (world space); ray.direction is a unit vector, so t is a distance ----
		internal virtual bool Intersect(Ray ray, out float t, out Vector3 normal, out Vector2 uv)
		{
			t = 0f; normal = Vector3.zero; uv = Vector2.zero;
			return false;
		}
		internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
		/// <summary>For round shapes: the point of the shape's core (centre or axis) nearest to `toward`, and the radius.</summary>
		internal virtual bool Round(Vector3 toward, out Vector3 core, out float radius) { core = Vector3.zero; radius = 0f; return false; }

		// ---- helpers for shapes defined in the transform's local space (scaled, rotated) ----
		internal static Vector3 Div(Vector3 a, Vector3 s) { return new Vector3(a.x / s.x, a.y / s.y, a.z / s.z); }
		internal static bool Degenerate(Vector3 s) { return Mathf.Abs(s.x) < 1e-7f || Mathf.Abs(s.y) < 1e-7f || Mathf.Abs(s.z) < 1e-7f; }
		/// <summary>The ray in unscaled local coordinates; the same parameter t gives the same point in both spaces.</summary>
		internal void ToLocal(Ray ray, out Vector3 o, out Vector3 d)
		{
			Transform tr = transform;
			Quaternion inv = Quaternion.Inverse(tr.rotation);
			Vector3 s = tr.lossyScale;
			o = Div(inv * (ray.origin - tr.position), s);
			d = Div(inv * ray.direction, s);
		}
		internal Vector3 LocalNormalToWorld(Vector3 n)
		{
			return (transform.rotation * Div(n, transform.lossyScale)).normalized;
		}
		internal Bounds BoundsOfLocalBox(Vector3 lo, Vector3 hi)
		{
			Transform tr = transform;
			var b = new Bounds(tr.TransformPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(tr.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return b;
		}

		// ---- sphere and capsule math shared by the round colliders ----
		internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
		{
			t = 0f;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f) return false;               // starts inside: Unity does not report it
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			return t >= 0f;
		}
		internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = Vector3.Dot(ab, ab);
			if (len2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}
		/// <summary>First entry of the ray into the capsule (segment a-b, radius r); the union of a finite
		/// cylinder and two spheres, so the entry is the nearest entry into any of them.</summary>
		internal static bool RayCapsule(Ray ray, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
		{
			t = 0f; normal = Vector3.zero;
			Vector3 o = ray.origin, d = ray.direction;
			if ((ClosestOnSegment(a, b, o) - o).sqrMagnitude <= r * r) return false;   // starts inside
			float best = float.PositiveInfinity;
			Vector3 ab = b - a;
			float abab = Vector3.Dot(ab, ab);
			if (abab > 1e-12f)
			{
				Vector3 ao = o - a;
				float abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
				float qa = abab - abd * abd;
				float qb = abab * Vector3.Dot(d, ao) - abao * abd;
				float qc = abab * Vector3.Dot(ao, ao) - abao * abao - r * r * abab;
				float h = qb * qb - qa * qc;
				if (qa > 1e-9f && h >= 0f)
				{
					float tc = (-qb - Mathf.Sqrt(h)) / qa;
					float y = abao + tc * abd;
					if (tc >= 0f && y > 0f && y < abab) best = tc;
				}
			}
			if (RaySphere(ray, a, r, out float ta) && ta < best) best = ta;
			if (RaySphere(ray, b, r, out float tb) && tb < best) best = tb;
			if (float.IsPositiveInfinity(best)) return false;
			t = best;
			Vector3 p = ray.GetPoint(t);
			normal = (p - ClosestOnSegment(a, b, p)).normalized;
			return true;
		}
		internal static Vector3 ClosestOnCapsule(Vector3 a, Vector3 b, float r, Vector3 p)
		{
			Vector3 q = ClosestOnSegment(a, b, p);
			Vector3 dir = p - q;
			float len = dir.magnitude;
			return len <= r ? p : q + dir * (r / len);
		}
	}

	/// <summary>A box: `center` and `size` in the transform's local space, so it is rotated and scaled with the object.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		Vector3 Lo { get { return center - Abs(size) * 0.5f; } }
		Vector3 Hi { get { return center + Abs(size) * 0.5f; } }
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, out Vector2 uv)
		{
			t = 0f; normal = Vector3.zero; uv = Vector2.zero;
			if (Degenerate(transform.lossyScale)) return false;
			ToLocal(ray, out Vector3 o, out Vector3 d);
			Vector3 lo = Lo, hi = Hi;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i];
				if (Mathf.Abs(di) < 1e-12f)
				{
					if (oi < lo[i] || oi > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - oi) / di, t2 = (hi[i] - oi) / di;
				float s = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;     // starts inside (or behind): not reported, as in Unity
			t = tmin;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = LocalNormalToWorld(n);
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Transform tr = transform;
			if (Degenerate(tr.lossyScale)) return tr.position;
			Vector3 local = Div(Quaternion.Inverse(tr.rotation) * (p - tr.position), tr.lossyScale);
			return tr.TransformPoint(Vector3.Min(Vector3.Max(local, Lo), Hi));
		}
		internal override Bounds WorldBounds() { return BoundsOfLocalBox(Lo, Hi); }
	}

	/// <summary>A sphere: `center` in local space, `radius` scaled by the largest scale axis.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center { get; } = Vector3.zero;
		public float radius { get; } = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, out Vector2 uv)
		{
			normal = Vector3.zero; uv = Vector2.zero;
			Vector3 c = WorldCenter;
			if (!RaySphere(ray, c, WorldRadius, out t)) return false;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p) { return ClosestOnCapsule(WorldCenter, WorldCenter, WorldRadius, p); }
		internal override Bounds WorldBounds() { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(2 * r, 2 * r, 2 * r)); }
		internal override bool Round(Vector3 toward, out Vector3 core, out float r) { core = WorldCenter; r = WorldRadius; return true; }
	}

	/// <summary>
	/// Stands for a flat screen mesh: a 1 x 1 quad in the local XY plane, centred on the object, facing -Z
	/// (like Unity's Quad primitive), scaled and rotated by the transform. Rays hit it from either side.
	/// RaycastHit.textureCoord is (local x + 0.5, local y + 0.5): (0,0) at the local (-0.5,-0.5) corner,
	/// (1,1) at (+0.5,+0.5). Size it with the transform's localScale.
	/// </summary>
	public class MeshCollider : Collider
	{
		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, out Vector2 uv)
		{
			t = 0f; normal = Vector3.zero; uv = Vector2.zero;
			if (Degenerate(transform.lossyScale)) return false;
			ToLocal(ray, out Vector3 o, out Vector3 d);
			if (Mathf.Abs(d.z) < 1e-12f) return false;
			t = -o.z / d.z;
			if (t < 0f) return false;
			Vector3 p = o + d * t;
			if (Mathf.Abs(p.x) > 0.5f || Mathf.Abs(p.y) > 0.5f) return false;
			uv = new Vector2(p.x + 0.5f, p.y + 0.5f);
			normal = LocalNormalToWorld(new Vector3(0f, 0f, d.z > 0f ? -1f : 1f));
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Transform tr = transform;
			if (Degenerate(tr.lossyScale)) return tr.position;
			Vector3 local = Div(Quaternion.Inverse(tr.rotation) * (p - tr.position), tr.lossyScale);
			return tr.TransformPoint(new Vector3(Mathf.Clamp(local.x, -0.5f, 0.5f), Mathf.Clamp(local.y, -0.5f, 0.5f), 0f));
		}
		internal override Bounds WorldBounds() { return BoundsOfLocalBox(new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)); }
	}

	/// <summary>
	/// An upright capsule (radius, height, center) that moves its transform with Move. It does not collide with
	/// other colliders; the only obstacle is the ground plane y = 0: a downward Move that would take the bottom
	/// of the capsule below y = 0 stops it there (or, if it already was below, where it was) and reports Below.
	/// </summary>
	public class CharacterController : Collider
	{
		CollisionFlags lastFlags;

		public float radius { get; } = 0.5f;
		public float height { get; } = 2f;
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 velocity { get; private set; }
		/// <summary>True after a Move that ended on the ground, or while the capsule's bottom is at or below y = 0.</summary>
		public bool isGrounded { get { return (lastFlags & CollisionFlags.Below) != 0 || Bottom(transform.position) <= 1e-4f; } }

		void Shape(Vector3 position, out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float h = Mathf.Max(Mathf.Abs(height) * Mathf.Abs(s.y), 2f * r);
			Vector3 c = position + transform.rotation * Vector3.Scale(s, center);
			a = c + Vector3.down * (h * 0.5f - r);
			b = c + Vector3.up * (h * 0.5f - r);
		}
		float Bottom(Vector3 position) { Shape(position, out Vector3 a, out Vector3 b, out float r); return a.y - r; }

		public CollisionFlags Move(Vector3 motion)
		{
			Transform tr = transform;
			Vector3 before = tr.position;
			Vector3 target = before + motion;
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y < 0f)
			{
				float bottomBefore = Bottom(before);
				float floor = Mathf.Min(0f, bottomBefore);
				float bottomAfter = bottomBefore + motion.y;
				if (bottomAfter <= floor)
				{
					target.y += floor - bottomAfter;
					flags |= CollisionFlags.Below;
				}
			}
			tr.position = target;
			lastFlags = flags;
			velocity = Time.deltaTime > 0f ? (target - before) / Time.deltaTime : Vector3.zero;
			return flags;
		}

		internal override bool Intersect(Ray ray, out float t, out Vector3 normal, out Vector2 uv)
		{
			uv = Vector2.zero;
			Shape(transform.position, out Vector3 a, out Vector3 b, out float r);
			return RayCapsule(ray, a, b, r, out t, out normal);
		}
		internal override Vector3 ClosestPoint(Vector3 p) { Shape(transform.position, out Vector3 a, out Vector3 b, out float r); return ClosestOnCapsule(a, b, r, p); }
		internal override Bounds WorldBounds()
		{
			Shape(transform.position, out Vector3 a, out Vector3 b, out float r);
			var bb = new Bounds(a, Vector3.zero);
			bb.Encapsulate(b);
			bb.Expand(2f * r);
			return bb;
		}
		internal override bool Round(Vector3 toward, out Vector3 core, out float r)
		{
			Shape(transform.position, out Vector3 a, out Vector3 b, out r);
			core = ClosestOnSegment(a, b, toward);
			return true;
		}
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = defaultGravity;
		/// <summary>Unity 4: raycasts hit trigger colliders too, unless this is turned off.</summary>
		public static bool raycastsHitTriggers { get; set; } = true;

		internal static void ResetSettings() { gravity = defaultGravity; raycastsHitTriggers = true; }

		/// <summary>Enabled colliders of active scene objects.</summary>
		internal static List<Collider> SceneColliders()
		{
			var list = new List<Collider>();
			foreach (Collider c in Tracked<Collider>.InScene()) if (c.enabled) list.Add(c);
			return list;
		}

		// ---- Raycast ----
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1e-20f) return false;
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		/// <summary>The nearest hit within distance among enabled colliders of active objects whose layer is in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Hits(ray, distance, layerMask))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		static List<RaycastHit> Hits(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in SceneColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !raycastsHitTriggers) continue;
				if (c.Intersect(ray, out float t, out Vector3 n, out Vector2 uv) && t <= distance)
					hits.Add(new RaycastHit(c, ray.GetPoint(t), n, t, uv));
			}
			return hits;
		}

		// ---- overlap ----
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		/// <summary>Enabled colliders of active objects (triggers too) that touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (Collider c in SceneColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>Approximate contact test used for trigger messages: bounding boxes, refined for round shapes.</summary>
		internal static bool Overlaps(Collider a, Bounds ba, Collider b, Bounds bb)
		{
			if (!ba.Intersects(bb)) return false;
			if (a.Round(bb.center, out Vector3 ca, out float ra))
				return (b.ClosestPoint(ca) - ca).sqrMagnitude <= ra * ra;
			if (b.Round(ba.center, out Vector3 cb, out float rb))
				return (a.ClosestPoint(cb) - cb).sqrMagnitude <= rb * rb;
			return true;
		}
	}
}
