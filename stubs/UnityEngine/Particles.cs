// Stand-in for the Unity engine: ParticleSystem (Shuriken) and the legacy ParticleEmitter. State only: nothing is
// drawn and nothing is emitted by itself; particles exist only when Emit/SetParticles put them there, and they
// move by their velocity and die when their lifetime runs out (advanced once a frame by the engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Vector3 axisOfRotation { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public float size { get; set; }
			/// <summary>Seconds left to live.</summary>
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public Color32 color { get; set; }
			public float randomValue { get; set; }
		}

		List<Particle> particles = new List<Particle>();
		bool playing, paused, wasRunning;
		float elapsed;

		public ParticleSystem() { Tracked<ParticleSystem>.Add(this); }

		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		/// <summary>Starts playing (no particles) whenever its object becomes active.</summary>
		public bool playOnAwake { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public uint randomSeed { get; set; }
		public float time { get { return elapsed; } set { elapsed = value; } }

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }
		public int particleCount { get { return particles.Count; } }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren)) if (ps.playing || ps.particles.Count > 0) return true;
			return false;
		}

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
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) if (ps.playing) ps.paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.particles.Clear(); }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				if (restart) { ps.particles.Clear(); ps.elapsed = 0f; }
				ps.Age(t);
				ps.paused = true;
				ps.playing = true;
			}
		}

		/// <summary>Adds count particles at the object's position with the start settings.</summary>
		public void Emit(int count)
		{
			Vector3 pos = transform.position, vel = transform.forward * startSpeed;
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
				particles.Add(new Particle { position = pos, velocity = vel, size = startSize, lifetime = startLifetime, startLifetime = startLifetime, color = startColor, rotation = startRotation });
		}
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (particles.Count < maxParticles)
				particles.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color });
		}
		public void Emit(Particle particle) { if (particles.Count < maxParticles) particles.Add(particle); }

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

	/// <summary>A particle of the legacy ParticleEmitter.</summary>
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	/// <summary>The legacy particle emitter: settings and particles; Emit() adds minEmission particles that live minEnergy seconds.</summary>
	public class ParticleEmitter : Component
	{
		List<Particle> list = new List<Particle>();

		public ParticleEmitter() { Tracked<ParticleEmitter>.Add(this); }

		public bool enabled { get; set; } = true;
		/// <summary>Whether the emitter would keep emitting; kept as state only.</summary>
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float emitterVelocityScale { get; set; } = 0.05f;
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public Vector3 rndVelocity { get; set; }
		public bool useWorldSpace { get; set; } = true;
		public int particleCount { get { return list.Count; } }
		public Particle[] particles
		{
			get { return list.ToArray(); }
			set { list = value == null ? new List<Particle>() : new List<Particle>(value); }
		}

		public void Emit() { Emit(Mathf.RoundToInt(minEmission)); }
		public void Emit(int count)
		{
			Vector3 pos = transform.position;
			for (int i = 0; i < count; i++)
				list.Add(new Particle { position = pos, velocity = worldVelocity, size = minSize, energy = minEnergy, startEnergy = minEnergy, color = Color.white });
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			list.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
		}
		public void ClearParticles() { list.Clear(); }
		public void Simulate(float deltaTime) { Advance(deltaTime); }

		internal void Advance(float dt)
		{
			if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Particle p = list[i];
				p.energy -= dt;
				if (p.energy <= 0f) { list.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				list[i] = p;
			}
		}

		internal override Component CloneComponent()
		{
			var copy = (ParticleEmitter)base.CloneComponent();
			copy.list = new List<Particle>(list);
			Tracked<ParticleEmitter>.Add(copy);
			return copy;
		}
	}
}
