// Stand-in for sTween: small linear tweens (turn by fractions of a full turn, move, fade to transparent) run on the engine's loop.
using UnityEngine;

/// <summary>
/// Positional tweens: (target, time, delay, ...). Each call adds an sTween.Runner to the target, which
/// advances with Time.deltaTime after the delay and removes itself when done.
/// </summary>
public static class sTween
{
	/// <summary>Turns the target in its own space by x, y, z full turns (0.25 = 90 degrees); overlapping turns add up.</summary>
	public static void rotateBy(GameObject target, float time, float delay, float x, float y, float z)
	{
		Start(target, time, delay, Runner.Kind.Rotate, new Vector3(x, y, z) * 360f);
	}

	/// <summary>Moves the target to a local position (relative to its parent); replaces a move already running.</summary>
	public static void moveTo(GameObject target, float time, float delay, Vector3 position)
	{
		Start(target, time, delay, Runner.Kind.MoveLocal, position);
	}

	/// <summary>Moves the target to a world position; replaces a move already running.</summary>
	public static void moveToWorld(GameObject target, float time, float delay, Vector3 worldPosition)
	{
		Start(target, time, delay, Runner.Kind.MoveWorld, worldPosition);
	}

	/// <summary>Fades the alpha of the target's renderer material colour to exactly 0; replaces a fade already running.</summary>
	public static void fadeTo(GameObject target, float time, float delay)
	{
		Start(target, time, delay, Runner.Kind.Fade, Vector3.zero);
	}

	static void Start(GameObject target, float time, float delay, Runner.Kind kind, Vector3 value)
	{
		if (target == null) { Debug.LogError("sTween: the target is missing"); return; }
		if (kind != Runner.Kind.Rotate)
			foreach (Runner old in target.GetComponents<Runner>())
				if (old.SameChannel(kind)) old.Stop();
		Runner runner = target.AddComponent<Runner>();
		runner.Setup(kind, Mathf.Max(0f, time), delay, value);
	}

	/// <summary>One running sTween on its target.</summary>
	internal sealed class Runner : MonoBehaviour
	{
		internal enum Kind { Rotate, MoveLocal, MoveWorld, Fade }

		// Non-public state: a copy made by Instantiate has none and removes itself.
		bool ready, running, stopped;
		Kind kind;
		float duration, delay, elapsed, done;
		Vector3 value, from;
		float fromAlpha;

		internal void Setup(Kind kind, float time, float delay, Vector3 value)
		{
			this.kind = kind; duration = time; this.delay = delay; this.value = value;
			ready = true;
		}

		internal bool SameChannel(Kind other)
		{
			bool move = kind == Kind.MoveLocal || kind == Kind.MoveWorld, otherMove = other == Kind.MoveLocal || other == Kind.MoveWorld;
			return !stopped && (move ? otherMove : kind == other);
		}

		internal void Stop() { stopped = true; Destroy(this); }

		void Update()
		{
			if (stopped) return;
			if (!ready) { Stop(); return; }
			if (!running)
			{
				delay -= Time.deltaTime;
				if (delay > 0f) return;
				running = true;
				from = kind == Kind.MoveLocal ? transform.localPosition : transform.position;
				Renderer r = renderer;
				fromAlpha = r != null && r.material != null ? r.material.color.a : 0f;
			}
			elapsed += Time.deltaTime;
			bool end = duration <= 0f || elapsed >= duration - 0.0001f;
			float p = end ? 1f : elapsed / duration;
			switch (kind)
			{
				case Kind.Rotate:
					transform.Rotate(value * (p - done));
					break;
				case Kind.MoveLocal:
					transform.localPosition = end ? value : from + (value - from) * p;
					break;
				case Kind.MoveWorld:
					transform.position = end ? value : from + (value - from) * p;
					break;
				case Kind.Fade:
					Renderer r = renderer;
					if (r != null && r.material != null)
					{
						Color c = r.material.color;
						c.a = end ? 0f : fromAlpha * (1f - p);
						r.material.color = c;
					}
					break;
			}
			done = p;
			if (end) Stop();
		}
	}
}
