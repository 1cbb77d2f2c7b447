// Stand-in for the Unity engine: ParticleSystem (Shuriken) and the legacy ParticleEmitter. State only: nothing is
// drawn and nothing is emitted by itself; a system's particles exist only when SetParticles puts them there, and
// they move by their velocity and die when their lifetime runs out (advanced once a frame by the engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; }
			public float size { get; set; }
			/// <summary>Seconds left to live.</summary>
			public float lifetime { get; set; }
		}

		List<Particle> particles = new List<Particle>();
		bool playing, paused, wasRunning;
		float elapsed;

		public ParticleSystem() { Tracked<ParticleSystem>.Add(this); }

		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; } = 1f;
		public float duration { get; } = 5f;
		public bool loop { get; } = true;
		/// <summary>Starts playing (no particles) whenever its object becomes active.</summary>
		public bool playOnAwake { get; } = true;

		public int particleCount { get { return particles.Count; } }

		List<ParticleSystem> Targets(bool withChildren)
		{
			var list = new List<ParticleSystem> { this };
			if (withChildren && gameObject != null)
				foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
					if (ps != this) list.Add(ps);
			return list;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				if (!ps.playing) ps.elapsed = 0f;
				ps.playing = true;
				ps.paused = false;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) { ps.playing = false; ps.paused = false; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.particles.Clear(); }

		/// <summary>Copies the live particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			if (particles == null) return 0;
			int n = System.Math.Min(particles.Length, this.particles.Count);
			for (int i = 0; i < n; i++) particles[i] = this.particles[i];
			return n;
		}
		/// <summary>Replaces the live particles with the first size entries of the array.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			this.particles.Clear();
			if (particles == null) return;
			int n = System.Math.Min(System.Math.Max(size, 0), particles.Length);
			for (int i = 0; i < n; i++) this.particles.Add(particles[i]);
		}

		void Age(float dt)
		{
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) { particles.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				particles[i] = p;
			}
		}

		/// <summary>Once a frame: playOnAwake on activation; particles age while the system runs (not paused);
		/// a non-looping system stops playing after its duration.</summary>
		internal void Advance(float dt)
		{
			bool running = gameObject != null && gameObject.activeInHierarchy;
			if (running && !wasRunning && playOnAwake) { playing = true; paused = false; elapsed = 0f; }
			wasRunning = running;
			if (!running || paused) return;
			dt *= playbackSpeed;
			Age(dt);
			if (playing)
			{
				elapsed += dt;
				if (!loop && elapsed >= duration) playing = false;
			}
		}

		internal override Component CloneComponent()
		{
			var copy = (ParticleSystem)base.CloneComponent();
			copy.particles = new List<Particle>(particles);
			copy.wasRunning = false;
			Tracked<ParticleSystem>.Add(copy);
			return copy;
		}
	}

	/// <summary>The legacy particle emitter: its emit flag only; a burst leaves nothing, as nothing is drawn.</summary>
	public class ParticleEmitter : Component
	{
		/// <summary>Whether the emitter would keep emitting; kept as state only.</summary>
		public bool emit { get; set; } = true;

		public void Emit() { }
	}
}
