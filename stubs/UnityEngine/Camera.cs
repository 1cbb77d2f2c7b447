// Stand-in for the Unity engine: Camera (projection between world, viewport and screen; nothing is rendered).
// Unity's conventions: the camera looks down its local +Z with +Y up; screen points are pixels with the origin at
// the bottom left (Input.mousePosition space); viewport points are 0..1 across the camera's rect; the z of a
// screen or viewport point is the distance in front of the camera along its forward axis.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? aspectOverride;

		public Camera() { Tracked<Camera>.Add(this); }
		internal override Component CloneComponent()
		{
			var copy = (Camera)base.CloneComponent();
			Tracked<Camera>.Add(copy);
			return copy;
		}

		public float fieldOfView { get; } = 60f;
		public float nearClipPlane { get; } = 0.3f;
		public float farClipPlane { get; } = 1000f;
		public float depth { get; }
		/// <summary>Normalised viewport rect on the screen (default the whole screen).</summary>
		public Rect rect { get; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
		}
		/// <summary>Width / height of the pixel rect (from Screen) unless set.</summary>
		public float aspect
		{
			get { if (aspectOverride.HasValue) return aspectOverride.Value; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { aspectOverride = value; }
		}

		// ---- which cameras exist ----
		static IEnumerable<Camera> Enabled()
		{
			return Tracked<Camera>.InScene().Where(c => c.enabled);
		}
		/// <summary>The first enabled camera on an active object tagged "MainCamera" (null if none).</summary>
		public static Camera main { get { return Enabled().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }
		/// <summary>Enabled cameras of active objects, by depth (then creation order).</summary>
		public static Camera[] allCameras { get { return Enabled().OrderBy(c => c.depth).ToArray(); } }

		// ---- projection ----
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			halfW = halfH * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float z = local.z;
			float depthForSize = Mathf.Abs(z) < 1e-12f ? 1e-12f : z;
			HalfExtents(depthForSize, out float halfW, out float halfH);
			return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			HalfExtents(position.z, out float halfW, out float halfH);
			var local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return t.position + t.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		/// <summary>A ray from the near plane through the viewport point (z ignored).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = origin - t.position;
			return new Ray(origin, direction);
		}
		/// <summary>A ray from the near plane through the screen point (pixels, bottom-left origin; z ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
