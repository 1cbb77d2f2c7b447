// Stand-in for the Unity engine: the legacy Animation component, AnimationClip, AnimationState, WrapMode.
// Clips have a name, a length and a wrap mode; nothing is posed. Each frame (Engine's end-of-frame hook) every
// playing state of an enabled Animation on an active object advances by Time.deltaTime * speed: a Loop
// state keeps playing (its time keeps growing, so normalizedTime passes 1), a Once/Default state stops at its
// end and rewinds, and then queued clips start.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum PlayMode { StopSameLayer = 0 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object
	{
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		float timeValue;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float speed { get; set; } = 1f;
		public float time { get { return timeValue; } set { timeValue = value; } }
		/// <summary>time / length (for a looping clip it keeps growing past 1).</summary>
		public float normalizedTime
		{
			get { return clip.length > 0f ? timeValue / clip.length : 0f; }
		}
		/// <summary>True while the state plays.</summary>
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }

		internal WrapMode EffectiveWrap { get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode; } }
		internal bool Ends { get { WrapMode w = EffectiveWrap; return w == WrapMode.Default || w == WrapMode.Once; } }

		internal AnimationState CopyFor(Animation newOwner)
		{
			var copy = (AnimationState)MemberwiseClone();
			copy.owner = newOwner;
			return copy;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queue = new List<string>();
		bool wasRunning;

		public Animation() { Tracked<Animation>.Add(this); }

		/// <summary>The default clip, played by Play() and, when playAutomatically, whenever the object becomes active.</summary>
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		/// <summary>Wrap mode for states whose clip says Default.</summary>
		public WrapMode wrapMode { get; }

		// ---- clips ----
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
			RemoveClip(newName);
			states.Add(new AnimationState(this, clip, newName));
		}
		/// <summary>Host helper: adds a clip with this name and length (seconds) and returns it.</summary>
		public AnimationClip AddClip(string name, float length) { return AddClip(name, length, WrapMode.Default); }
		/// <summary>Host helper: adds a clip with this name, length (seconds) and wrap mode (Loop for idle/move).</summary>
		public AnimationClip AddClip(string name, float length, WrapMode wrapMode)
		{
			var c = new AnimationClip(name, length) { wrapMode = wrapMode };
			AddClip(c, name);
			return c;
		}
		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
			queue.RemoveAll(n => n == clipName);
		}
		public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s == null ? null : s.clip; }

		/// <summary>The state of the named clip, or null when the animation has no such clip.</summary>
		public AnimationState this[string name] { get { return Find(name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		AnimationState Find(string name) { return states.FirstOrDefault(s => s.name == name); }

		// ---- playing ----
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.enabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			AnimationState s = states.FirstOrDefault(x => x.clip == clip);
			if (s == null) { AddClip(clip, clip.name); s = Find(clip.name); }
			return StartState(s);
		}
		/// <summary>Stops the other clips and plays this one (from the start unless it is already playing); false if the clip is missing.</summary>
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) { return StartState(Find(animation)); }

		/// <summary>No blending here: the same as Play.</summary>
		public void CrossFade(string animation, float fadeLength) { StartState(Find(animation)); }

		/// <summary>Plays the clip once every clip now playing has stopped (at once if none plays).</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Queue(animation, QueueMode.CompleteOthers); }

		/// <summary>Stops every clip and rewinds it; forgets queued clips.</summary>
		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; s.weight = 0f; }
			queue.Clear();
		}

		bool StartState(AnimationState s)
		{
			if (s == null) return false;
			foreach (AnimationState other in states)
				if (other != s && other.enabled) { other.enabled = false; other.time = 0f; other.weight = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		AnimationState Queue(string name, QueueMode mode)
		{
			AnimationState s = Find(name);
			if (s == null) return null;
			if (mode == QueueMode.PlayNow || !isPlaying) StartState(s);
			else queue.Add(name);
			return s;
		}

		/// <summary>Advances the playing states by dt (scaled game time); called once a frame by the engine.</summary>
		internal void Advance(float dt)
		{
			bool running = enabled && gameObject.activeInHierarchy;
			if (running && !wasRunning && playAutomatically && clip != null && !isPlaying) Play();
			wasRunning = running;
			if (!running) return;
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.Ends && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					s.enabled = false;
					s.time = 0f;
					s.weight = 0f;
				}
			}
			if (queue.Count > 0 && !isPlaying)
			{
				string next = queue[0];
				queue.RemoveAt(0);
				StartState(Find(next));
			}
		}

		/// <summary>Instantiate: the clone has its own states (same clips) and queue.</summary>
		internal override Component CloneComponent()
		{
			var copy = (Animation)base.CloneComponent();
			copy.states = states.Select(s => s.CopyFor(copy)).ToList();
			copy.queue = new List<string>(queue);
			copy.wasRunning = false;
			Tracked<Animation>.Add(copy);
			return copy;
		}
	}
}
