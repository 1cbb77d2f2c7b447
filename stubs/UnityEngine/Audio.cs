// Stand-in for the Unity engine: AudioSource. In place of a speaker it prints what starts or stops through
// Debug.Log: "[audio] loop NAME (volume V)", "[audio] play NAME (volume V)", "[audio] one-shot NAME (volume V)",
// "[audio] stop NAME". A loop plays until stopped; any other clip plays for clip.length seconds (real time);
// PlayDelayed starts (and prints) after its delay in real time.
using System.Globalization;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		AudioClip clipValue;
		float volumeValue = 1f;
		bool playing;          // the main clip (Play)
		float endsAt;          // realtime when a non-loop main clip ends
		float oneShotEndsAt = -1f;
		float startsAt = -1f;  // realtime when a PlayDelayed clip starts
		bool wasRunning, touched;

		public AudioSource() { Tracked<AudioSource>.Add(this); }

		/// <summary>Setting another clip while one plays stops it, as in Unity.</summary>
		public AudioClip clip
		{
			get { return clipValue; }
			set
			{
				touched = true;
				if (ReferenceEquals(value, clipValue)) return;
				if (PlayingMain) Halt(true);
				clipValue = value;
			}
		}
		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public bool loop { get; set; }
		/// <summary>When the source becomes active with a clip and no script has touched it, it starts playing.</summary>
		public bool playOnAwake { get; } = true;
		public float time { get; set; }

		static float Now { get { return Time.realtimeSinceStartup; } }
		float ClipSeconds(AudioClip c) { return c == null ? 0f : c.length; }
		bool PlayingMain { get { return playing && clipValue != null && (loop || Now < endsAt); } }

		/// <summary>True while the clip plays (a loop until Stop; otherwise for clip.length seconds) or a one-shot sounds.</summary>
		public bool isPlaying
		{
			get { return isActiveAndEnabled && (PlayingMain || Now < oneShotEndsAt); }
		}

		public void Play()
		{
			touched = true;
			if (clipValue == null) return;
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true;
			time = 0f;
			endsAt = Now + ClipSeconds(clipValue);
			Debug.Log("[audio] " + (loop ? "loop " : "play ") + clipValue.name + " (volume " + Format(volumeValue) + ")");
		}
		public void PlayDelayed(float delay)
		{
			touched = true;
			if (delay > 0f) startsAt = Now + delay;
			else Play();
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			touched = true;
			if (clip == null) return;
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			oneShotEndsAt = Mathf.Max(oneShotEndsAt, Now + ClipSeconds(clip));
			Debug.Log("[audio] one-shot " + clip.name + " (volume " + Format(volumeValue * volumeScale) + ")");
		}

		void Halt(bool print)
		{
			if (print && PlayingMain) Debug.Log("[audio] stop " + clipValue.name);
			playing = false;
			startsAt = -1f;
		}

		static string Format(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

		/// <summary>Once a frame: a source that becomes active plays its clip (playOnAwake); one that is
		/// deactivated, disabled or destroyed stops.</summary>
		internal void Refresh()
		{
			bool running = !destroyed && isActiveAndEnabled;
			if (running && startsAt >= 0f && Now >= startsAt) { startsAt = -1f; Play(); }
			if (running && !wasRunning && playOnAwake && !touched && clipValue != null && !PlayingMain) Play();
			if (!running && wasRunning)
			{
				Halt(true);
				oneShotEndsAt = -1f;
				touched = false;
			}
			wasRunning = running;
		}

		/// <summary>Instantiate: the clone keeps the settings and clip but is not playing.</summary>
		internal override Component CloneComponent()
		{
			var copy = (AudioSource)base.CloneComponent();
			copy.playing = false;
			copy.oneShotEndsAt = -1f;
			copy.startsAt = -1f;
			copy.wasRunning = false;
			copy.touched = false;
			Tracked<AudioSource>.Add(copy);
			return copy;
		}
	}
}
