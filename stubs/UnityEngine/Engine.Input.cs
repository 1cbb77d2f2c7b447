// Stand-in for the Unity engine: the player loop's input, physics and per-frame component hooks, and the host's
// input commands (Engine.Tap, Engine.Drag).
//   InputBeginFrame: the next queued mouse state (position, left button), OnMouseDown / OnMouseUp on the collider
//     under the mouse (Camera.main), and a GUI click at a tapped point (Engine.ClickGuiAt).
//   PhysicsStep: OnTriggerEnter / OnTriggerExit when two enabled colliders of active objects (at least one a
//     trigger, not on the same root object) start / stop touching.
//   AdvanceComponents: Animation states, particles and audio sources advance by the frame's time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Every engine component of one kind that was created (prefab ones too), for the per-frame hooks and queries.</summary>
	internal static class Tracked<T> where T : Component
	{
		static readonly List<T> items = new List<T>();

		internal static void Add(T c) { items.Add(c); }
		internal static void Clear() { items.Clear(); }

		/// <summary>All tracked, destroyed ones included, then forgets the destroyed ones.</summary>
		internal static T[] AllThenPrune()
		{
			T[] all = items.ToArray();
			items.RemoveAll(c => c.destroyed);
			return all;
		}
		/// <summary>Those on scene objects (not prefabs, not destroyed), active or not, in creation order.</summary>
		internal static List<T> Alive()
		{
			items.RemoveAll(c => c.destroyed);
			var list = new List<T>();
			foreach (T c in items)
			{
				GameObject go = c.gameObject;
				if (!ReferenceEquals(go, null) && !go.isAsset && !go.destroyed) list.Add(c);
			}
			return list;
		}
		/// <summary>Those on active scene objects (not prefabs, not destroyed), in creation order.</summary>
		internal static List<T> InScene() { return Alive().FindAll(c => c.gameObject.activeInHierarchy); }
	}

	public static partial class Engine
	{
		struct MouseFrame
		{
			public Vector2 screen;      // bottom-left origin
			public bool held;
			public bool guiClick;       // a tap: also press the GUI control under the point
			public Vector2 gui;         // top-left origin
		}

		static readonly Queue<MouseFrame> mouseQueue = new Queue<MouseFrame>();
		static GameObject mouseDownObject;
		static Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		/// <summary>Frames a drag spends moving from its first point to its second (press and release frames not counted).</summary>
		public static int DragMoveFrames = 5;

		// ---- the host's input ----

		/// <summary>
		/// A left click at a GUI-space point (origin top left, pixels). The next frame the mouse is there
		/// (Input.mousePosition has y = Screen.height - y), GetMouseButtonDown(0) and GetMouseButton(0) are true,
		/// the collider under it (Camera.main) gets OnMouseDown and the GUI control under it is pressed; the frame
		/// after, GetMouseButtonUp(0) is true and the button is up. Queued after any earlier input.
		/// </summary>
		public static void Tap(float x, float y)
		{
			Vector2 screen = new Vector2(x, Screen.height - y);
			mouseQueue.Enqueue(new MouseFrame { screen = screen, held = true, guiClick = true, gui = new Vector2(x, y) });
			mouseQueue.Enqueue(new MouseFrame { screen = screen, held = false });
		}

		/// <summary>Press at the first GUI-space point, move to the second over DragMoveFrames frames (button held), release there.</summary>
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Vector2 a = new Vector2(x1, Screen.height - y1), b = new Vector2(x2, Screen.height - y2);
			int n = System.Math.Max(1, DragMoveFrames);
			mouseQueue.Enqueue(new MouseFrame { screen = a, held = true });
			for (int k = 1; k <= n; k++) mouseQueue.Enqueue(new MouseFrame { screen = Vector2.Lerp(a, b, (float)k / n), held = true });
			mouseQueue.Enqueue(new MouseFrame { screen = b, held = false });
		}

		/// <summary>Blocks (real time) until every WWW request in flight is done or the timeout passes; true when none is left.
		/// Frames run faster than real time, so a host can call this before running frames that expect an answer.</summary>
		public static bool WaitForWebRequests(float timeoutSeconds) { return WWW.WaitForPending(timeoutSeconds); }
		/// <summary>Number of WWW requests still in flight.</summary>
		public static int PendingWebRequests { get { return WWW.PendingCount; } }

		/// <summary>The object whose collider Camera.main's ray through the mouse hits first (null if none).</summary>
		static GameObject ObjectUnderMouse()
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out RaycastHit hit, cam.farClipPlane, Physics.DefaultRaycastLayers)) return hit.collider.gameObject;
			return null;
		}

		// ---- hooks ----

		static partial void InputBeginFrame()
		{
			bool wasHeld = Input.held;
			MouseFrame frame = default(MouseFrame);
			bool hasFrame = mouseQueue.Count > 0;
			if (hasFrame)
			{
				frame = mouseQueue.Dequeue();
				Input.mouse = new Vector3(frame.screen.x, frame.screen.y, 0f);
				Input.held = frame.held;
			}
			Input.down = Input.held && !wasHeld;
			Input.up = !Input.held && wasHeld;

			if (hasFrame && frame.guiClick) ClickGuiAt(frame.gui);
			if (Input.down)
			{
				mouseDownObject = ObjectUnderMouse();
				if (mouseDownObject != null) Broadcast(mouseDownObject, "OnMouseDown", null);
			}
			else if (Input.up)
			{
				GameObject pressed = mouseDownObject;
				mouseDownObject = null;
				if (pressed != null && pressed.activeInHierarchy)
				{
					Broadcast(pressed, "OnMouseUp", null);
					if (ObjectUnderMouse() == pressed) Broadcast(pressed, "OnMouseUpAsButton", null);
				}
			}
		}

		static partial void AdvanceComponents()
		{
			float dt = Time.deltaTime;
			// inactive ones too: they notice being (re)activated (playAutomatically, playOnAwake)
			foreach (Animation a in Tracked<Animation>.Alive()) a.Advance(dt);
			foreach (ParticleSystem p in Tracked<ParticleSystem>.Alive()) p.Advance(dt);
			foreach (AudioSource s in Tracked<AudioSource>.AllThenPrune())
			{
				GameObject go = s.gameObject;
				if (!ReferenceEquals(go, null) && !go.isAsset) s.Refresh();
			}
		}

		static partial void PhysicsStep()
		{
			List<Collider> cols = Physics.SceneColliders();
			var bounds = new Bounds[cols.Count];
			var roots = new Transform[cols.Count];
			for (int i = 0; i < cols.Count; i++) { bounds[i] = cols[i].WorldBounds(); roots[i] = cols[i].transform.root; }

			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++)
			{
				if (!cols[i].isTrigger) continue;
				for (int j = 0; j < cols.Count; j++)
				{
					if (j == i || (cols[j].isTrigger && j < i)) continue;    // each pair once
					if (roots[i] == roots[j]) continue;
					if (!Physics.Overlaps(cols[i], bounds[i], cols[j], bounds[j])) continue;
					Collider a = cols[i], b = cols[j];
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
					now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}

			var previous = contacts;
			contacts = now;
			foreach (var pair in now.OrderBy(p => p.Key))
				if (!previous.ContainsKey(pair.Key)) SendContact(pair.Value.Key, pair.Value.Value, "OnTriggerEnter");
			foreach (var pair in previous.OrderBy(p => p.Key))
				if (!now.ContainsKey(pair.Key)) SendContact(pair.Value.Key, pair.Value.Value, "OnTriggerExit");
		}

		static bool InPlay(Collider c)
		{
			return !c.destroyed && c.enabled && !ReferenceEquals(c.gameObject, null) && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;
		}

		/// <summary>Each object's scripts get the other collider, while both are still in play.</summary>
		static void SendContact(Collider a, Collider b, string message)
		{
			if (InPlay(a) && InPlay(b)) Broadcast(a.gameObject, message, b);
			if (InPlay(a) && InPlay(b)) Broadcast(b.gameObject, message, a);
		}

		static partial void InputReset()
		{
			mouseQueue.Clear();
			mouseDownObject = null;
			Input.Reset();
		}

		static partial void PhysicsReset()
		{
			contacts.Clear();
			Physics.ResetSettings();
			Tracked<Collider>.Clear();
			Tracked<Camera>.Clear();
			Tracked<Animation>.Clear();
			Tracked<AudioSource>.Clear();
			Tracked<ParticleSystem>.Clear();
		}
	}
}
