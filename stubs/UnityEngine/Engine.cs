// Stand-in for the Unity engine: the player loop (Awake/OnEnable/Start/Update/LateUpdate/OnGUI, coroutines,
// delayed Destroy) and the scenes and prefabs that the host registers. The host drives it frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Seconds of game time one frame lasts (before Time.timeScale).</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Number of exceptions the scripts have thrown (each is logged and the loop goes on, as in Unity).</summary>
		public static int ExceptionCount;

		static readonly Dictionary<int, System.Action> scenes = new Dictionary<int, System.Action>();
		static readonly Dictionary<System.Type, int> executionOrder = new Dictionary<System.Type, int>();
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly HashSet<GameObject> liveSet = new HashSet<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static bool behavioursSorted = true;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
		static int pendingLevel = -1;
		static int orderCounter;

		internal static bool BuildingScene;
		internal static bool BuildingAsset;
		internal static int NextOrder() { return ++orderCounter; }

		public static void RegisterScene(int index, System.Action build) { scenes[index] = build; }
		/// <summary>Script execution order, as in Unity's project settings: lower runs first.</summary>
		public static void SetExecutionOrder(System.Type type, int order) { executionOrder[type] = order; behavioursSorted = false; }

		/// <summary>Builds a prefab: objects created inside build stay out of the scene, and are not awoken, until instantiated.</summary>
		public static GameObject CreatePrefab(string path, System.Action<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			GameObject root;
			try
			{
				root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				if (build != null) build(root);
			}
			finally { BuildingAsset = was; }
			Resources.prefabs[path] = root;
			return root;
		}

		/// <summary>Loads a scene now (the host's start); scripts use Application.LoadLevel, which loads at the end of the frame.</summary>
		public static void LoadLevel(int index)
		{
			if (!scenes.ContainsKey(index)) { Debug.LogError("Level " + index + " is not registered"); return; }
			foreach (GameObject go in live.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
			Application.loadedLevelValue = index;
			Time.levelLoadTime = Time.time;
			BuildingScene = true;
			try { scenes[index](); }
			catch (System.Exception e) { Debug.LogException(e); }
			finally { BuildingScene = false; }
			AwakePending();
		}
		internal static void RequestLevel(int index) { pendingLevel = index; }

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			Time.BeginFrame(FrameTime);
			InputBeginFrame();
			PhysicsStep();
			StartPending();
			foreach (MonoBehaviour mb in Sorted()) if (mb.started && Runs(mb)) Call(mb, "Update");
			ResumeCoroutines(false);
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (timedDestroy[i].Key <= Time.time) { pendingDestroy.Add(timedDestroy[i].Value); timedDestroy.RemoveAt(i); }
			// As in Unity, a script created during Update or a coroutine starts before its first LateUpdate.
			StartPending();
			foreach (MonoBehaviour mb in Sorted()) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
			GuiBeginFrame();
			foreach (MonoBehaviour mb in Sorted())
			{
				if (!mb.started || !Runs(mb)) continue;
				GuiBeforeOnGUI();
				Call(mb, "OnGUI");
				GuiAfterOnGUI(mb);
			}
			GuiEndFrame();
			ResumeCoroutines(true);
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			AdvanceComponents();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}

		/// <summary>Start, once, for each running script that has not started yet.</summary>
		static void StartPending()
		{
			foreach (MonoBehaviour mb in Sorted())
			{
				if (mb.started || !mb.awoken || !Runs(mb)) continue;
				mb.started = true;
				object result = Call(mb, "Start");
				if (result is IEnumerator routine && Runs(mb)) StartCoroutine(mb, routine);
			}
		}

		/// <summary>
		/// Runs frames for the given seconds of game time (real frames: a paused game still counts them). Frames run
		/// faster than real time, so each one first lets the web requests in flight finish (up to 10 s).
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames; i++)
			{
				if (PendingWebRequests > 0) WaitForWebRequests(10f);
				Step();
			}
		}

		/// <summary>Destroys every object, kept ones too, and forgets scenes, prefabs and script state the engine holds.</summary>
		public static void Reset()
		{
			foreach (GameObject go in live.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			live.Clear(); liveSet.Clear(); behaviours.Clear(); coroutines.Clear();
			pendingDestroy.Clear(); timedDestroy.Clear(); pendingLevel = -1;
			scenes.Clear(); executionOrder.Clear(); Resources.Clear();
			Time.Reset();
			ExceptionCount = 0;
			ResetSubsystems();
		}

		static partial void GuiBeginFrame();
		static partial void GuiEndFrame();
		static partial void InputBeginFrame();
		static partial void AdvanceComponents();
		static partial void PhysicsStep();
		static partial void ResetSubsystems();

		internal static IEnumerable<GameObject> AllGameObjects() { return live.ToArray(); }

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static MonoBehaviour[] Sorted()
		{
			if (!behavioursSorted)
			{
				var sorted = behaviours.OrderBy(b => ExecOrder(b.GetType())).ThenBy(b => b.order).ToList();
				behaviours.Clear();
				behaviours.AddRange(sorted);
				behavioursSorted = true;
			}
			return behaviours.ToArray();
		}
		static int ExecOrder(System.Type t)
		{
			for (; t != null; t = t.BaseType) if (executionOrder.TryGetValue(t, out int o)) return o;
			return 0;
		}

		// ---- registration and the lifecycle messages ----

		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			foreach (GameObject g in GameObject.Walk(go, true))
			{
				if (!liveSet.Add(g)) continue;
				live.Add(g);
				foreach (Component c in g.components)
					if (c is MonoBehaviour mb) { behaviours.Add(mb); behavioursSorted = false; }
			}
			if (!BuildingScene) AwakeTree(go);
		}

		internal static void OnComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (go.isAsset || !(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			behavioursSorted = false;
			if (!BuildingScene && go.activeInHierarchy) Wake(mb);
		}

		static void AwakePending()
		{
			foreach (MonoBehaviour mb in Sorted())
				if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		static void AwakeTree(GameObject root)
		{
			foreach (GameObject go in GameObject.Walk(root, false))
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
		}

		/// <summary>Awake once, then OnEnable when enabled, as Unity does for an active object.</summary>
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enableSent = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableSent) return;
			mb.enableSent = false;
			Call(mb, "OnDisable");
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			if (nowActive) { if (!BuildingScene) AwakeTree(go); return; }
			foreach (GameObject g in GameObject.Walk(go, false))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb); }
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject.isAsset || !mb.awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(mb); else Disable(mb);
		}

		internal static void OnReparented(GameObject go, bool wasActive)
		{
			if (go.isAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) { if (!BuildingScene) AwakeTree(go); return; }
			foreach (GameObject g in GameObject.Walk(go, true))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb); }
		}

		// ---- Destroy ----

		internal static void DestroyLater(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			if (delay <= 0f) pendingDestroy.Add(obj);
			else timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.isAsset) { Debug.LogError("Destroying assets is not permitted"); return; }
				foreach (GameObject g in GameObject.Walk(go, true).Reverse())
				{
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
					g.destroyed = true;
					liveSet.Remove(g);
					live.Remove(g);
				}
				go.transform.AttachTo(null);
				return;
			}
			if (obj is Transform) { DestroyNow(((Component)obj).gameObject); return; }
			if (obj is Component comp) { DestroyComponent(comp, true); return; }
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool detach)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			if (detach) c.gameObject.components.Remove(c);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == owner) { co.done = true; coroutines.Remove(co); }
		}

		static void Advance(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (System.Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			co.waitFor = co.routine.Current;
			if (co.waitFor is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				object w = co.waitFor;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt && co.steppedFrame < Time.frameCount;
				else if (w is Coroutine inner) ready = inner.done;
				else if (w is IWaitable waitable) ready = waitable.IsDone;
				else ready = co.steppedFrame < Time.frameCount;
				if (ready) Advance(co);
			}
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Methods(System.Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(x, m)))
						list.Add(m);
			}
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}
		static bool SameSignature(MethodInfo a, MethodInfo b)
		{
			return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
		}

		/// <summary>Calls a message with no argument; returns what it returned (an IEnumerator for a coroutine Start).</summary>
		internal static object Call(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0) return Run(mb, m, null);
			return null;
		}

		/// <summary>SendMessage: calls the method by name with the value (or none); true when the script has it.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			MethodInfo pick = null;
			foreach (MethodInfo m in ms)
			{
				var ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
			}
			if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (pick == null) return false;
			object result = Run(mb, pick, pick.GetParameters().Length == 1 ? new[] { value } : null);
			if (result is IEnumerator routine) StartCoroutine(mb, routine);
			return true;
		}

		/// <summary>Calls a one-argument message (OnTriggerEnter(Collider), ...) on every script of the object.</summary>
		internal static void Broadcast(GameObject go, string name, object value)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && Runs(mb)) Invoke(mb, name, value);
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}

	/// <summary>Something a coroutine can wait on until it is done (a WWW request).</summary>
	internal interface IWaitable { bool IsDone { get; } }
}
