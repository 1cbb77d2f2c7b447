// Stand-in for iTween: tweens of position, rotation and material colour, each run by an iTween component on its target.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One running tween. The static methods add one of these to the target; it advances in Update with
/// Time.deltaTime (after its delay), and removes itself when done unless it loops.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	// The scripts name easeInOutExpo and easeInOutBack by string ("easeType", "easeInOutExpo").
	public enum EaseType { linear, easeInOutExpo, easeInOutBack }

	enum Kind { Move, MoveBy, Rotate, RotateBy, Color }

	// Tween state, set by Launch. Kept non-public so Instantiate does not copy a half tween; a copy
	// without state removes itself.
	bool ready, running, reversing, stopped;
	Kind kind;
	string tweenName;
	float duration, delay, elapsed;
	LoopType loop;
	System.Func<float, float> ease;
	Hashtable args;
	object lookTarget;

	Vector3 fromVector, toVector;
	Quaternion fromRotation;
	Vector3[] path;
	float[] pathLengths;
	bool alphaOnly;
	float toAlpha;
	Color toColor;
	Material[] materials;
	Color[] fromColors;

	// ---- the static API ----

	/// <summary>Builds a Hashtable from alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		if (args == null) return table;
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: an odd number of arguments was given; the last one is ignored");
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, Kind.Move, Hash("position", position, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, Kind.MoveBy, Hash("amount", amount, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time)); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }
	public static void FadeTo(GameObject target, Hashtable args)
	{
		Hashtable a = Normalize(args);
		a["__fade"] = true;
		Launch(target, Kind.Color, a);
	}
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

	/// <summary>Removes every tween running on the target.</summary>
	public static void Stop(GameObject target) { StopWhere(target, null); }

	/// <summary>Removes the tweens on the target that were given this "name".</summary>
	public static void StopByName(GameObject target, string name) { if (name != null) StopWhere(target, name); }

	static void StopWhere(GameObject target, string name)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>())
			if (name == null || tween.tweenName == name) tween.Finish();
	}

	// ---- setting up ----

	static Hashtable Normalize(Hashtable args)
	{
		var table = new Hashtable();
		if (args == null) return table;
		foreach (DictionaryEntry e in args)
			if (e.Key != null) table[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return table;
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null) { Debug.LogError("iTween: the target is missing"); return; }
		Hashtable a = Normalize(args);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = a;
		tween.tweenName = a["name"] as string;
		tween.duration = Mathf.Max(0f, Number(a["time"], 1f));
		tween.delay = Number(a["delay"], 0f);
		tween.loop = ParseEnum(a["looptype"], LoopType.none);
		tween.ease = Curve(ParseEnum(a["easetype"], EaseType.linear));
		tween.lookTarget = a["looktarget"];
		tween.ready = true;
	}

	static float Number(object value, float fallback)
	{
		if (value is System.IConvertible c && !(value is string s && s.Length == 0))
		{
			try { return System.Convert.ToSingle(c, CultureInfo.InvariantCulture); }
			catch (System.FormatException) { }
			catch (System.InvalidCastException) { }
		}
		return fallback;
	}

	static T ParseEnum<T>(object value, T fallback) where T : struct
	{
		if (value is T t) return t;
		if (value is string s && System.Enum.TryParse(s, true, out T parsed)) return parsed;
		return fallback;
	}

	/// <summary>Reads "key" as a Vector3, or builds one from "x"/"y"/"z" over the given base values.</summary>
	Vector3 VectorArg(string key, Vector3 baseValue)
	{
		object v = args[key];
		if (v is Vector3 vec) return vec;
		if (v is Transform t && t != null) return key == "rotation" ? t.eulerAngles : t.position;
		return new Vector3(Number(args["x"], baseValue.x), Number(args["y"], baseValue.y), Number(args["z"], baseValue.z));
	}

	/// <summary>Captures the start values when the tween begins to run (after its delay).</summary>
	void Begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				fromVector = t.position;
				if (args["path"] is Vector3[] points && points.Length > 0) BuildPath(points);
				else toVector = VectorArg("position", fromVector);
				break;
			case Kind.MoveBy:
				fromVector = t.position;
				toVector = fromVector + t.rotation * VectorArg("amount", Vector3.zero);
				break;
			case Kind.Rotate:
				fromVector = t.eulerAngles;
				Vector3 target = VectorArg("rotation", fromVector);
				// Turn the short way round on each axis.
				toVector = new Vector3(fromVector.x + Mathf.DeltaAngle(fromVector.x, target.x),
					fromVector.y + Mathf.DeltaAngle(fromVector.y, target.y),
					fromVector.z + Mathf.DeltaAngle(fromVector.z, target.z));
				break;
			case Kind.RotateBy:
				fromRotation = t.localRotation;
				toVector = VectorArg("amount", Vector3.zero) * 360f;
				break;
			case Kind.Color:
				var mats = new List<Material>();
				bool children = !(args["includechildren"] is bool inc) || inc;
				foreach (Renderer r in children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>())
					if (r != null && r.material != null) mats.Add(r.material);
				materials = mats.ToArray();
				fromColors = new Color[materials.Length];
				for (int i = 0; i < materials.Length; i++) fromColors[i] = materials[i].color;
				alphaOnly = args.ContainsKey("__fade");
				toAlpha = Number(args.ContainsKey("alpha") ? args["alpha"] : args["amount"], 0f);
				toColor = args["color"] is Color c ? c : new Color(Number(args["r"], 1f), Number(args["g"], 1f), Number(args["b"], 1f), Number(args["a"], 1f));
				break;
		}
	}

	void BuildPath(Vector3[] points)
	{
		var list = new List<Vector3>();
		if (points[0] != fromVector) list.Add(fromVector);
		list.AddRange(points);
		path = list.ToArray();
		pathLengths = new float[path.Length];
		for (int i = 1; i < path.Length; i++) pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
	}

	/// <summary>A point on the Catmull-Rom curve through the path, at a fraction of its length.</summary>
	Vector3 PathPoint(float p)
	{
		int last = path.Length - 1;
		if (last == 0 || pathLengths[last] <= 0f) return path[last];
		float d = Mathf.Clamp01(p) * pathLengths[last];
		int i = 0;
		while (i < last - 1 && pathLengths[i + 1] < d) i++;
		float seg = pathLengths[i + 1] - pathLengths[i];
		float u = seg > 0f ? (d - pathLengths[i]) / seg : 1f;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Mathf.Min(i + 2, last)];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	// ---- running ----

	void Update()
	{
		if (stopped) return;
		if (!ready) { Finish(); return; }
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			running = true;
			Begin();
			elapsed = 0f;
		}
		elapsed += Time.deltaTime;
		bool end = duration <= 0f || elapsed >= duration - 0.0001f;
		float raw = end ? 1f : elapsed / duration;
		Apply(reversing ? 1f - raw : raw, end);
		if (!end) return;
		switch (loop)
		{
			case LoopType.loop:
				elapsed = duration > 0f ? Mathf.Max(0f, elapsed - duration) : 0f;
				break;
			case LoopType.pingPong:
				elapsed = duration > 0f ? Mathf.Max(0f, elapsed - duration) : 0f;
				reversing = !reversing;
				break;
			default:
				Finish();
				break;
		}
	}

	/// <summary>Sets the target at fraction p of the way (0 = start, 1 = end); exact values at the ends.</summary>
	void Apply(float p, bool atEnd)
	{
		bool exact = atEnd && (p == 0f || p == 1f);
		float e = exact ? p : ease(p);
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				if (path != null) t.position = PathPoint(e);
				else t.position = exact ? (p == 1f ? toVector : fromVector) : fromVector + (toVector - fromVector) * e;
				break;
			case Kind.Rotate:
				t.eulerAngles = fromVector + (toVector - fromVector) * e;
				break;
			case Kind.RotateBy:
				t.localRotation = fromRotation * Quaternion.Euler(toVector * e);
				break;
			case Kind.Color:
				for (int i = 0; i < materials.Length; i++)
				{
					if (materials[i] == null) continue;
					Color from = fromColors[i];
					Color to = alphaOnly ? new Color(from.r, from.g, from.b, toAlpha) : toColor;
					materials[i].color = exact ? (p == 1f ? to : from) : from + (to - from) * e;
				}
				break;
		}
		if (lookTarget is Transform look && look != null) t.LookAt(look);
		else if (lookTarget is Vector3 point) t.LookAt(point);
	}

	void Finish()
	{
		stopped = true;
		Destroy(this);
	}

	// ---- easing: each curve maps 0..1 to 0..1; the in-out form is built from the "in" curve ----

	static System.Func<float, float> Curve(EaseType type)
	{
		System.Func<float, float> easeIn;
		if (type == EaseType.easeInOutExpo) easeIn = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
		else if (type == EaseType.easeInOutBack) easeIn = x => x * x * (2.70158f * x - 1.70158f);
		else return x => x;
		return x => x < 0.5f ? easeIn(2f * x) / 2f : 1f - easeIn(2f - 2f * x) / 2f;
	}
}
