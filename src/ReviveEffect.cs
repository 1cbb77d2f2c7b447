/*
 * Plays a revive effect in stages. The particles run for 3 seconds, and then StopAllParticles
 * snapshots them and gives each one a gather time of 1 to 3 seconds. While the object spins,
 * GatherParticles pulls each particle toward a point half a unit above it, and every arrival grows
 * reviveBox and slows its spin. When all have arrived, DoneGathering hides the particles, calls
 * the callback passed to Init, and fades the box out.
 */
using UnityEngine;

public class ReviveEffect : MonoBehaviour {
	
	float timeSinceStartEffect;
	
	bool isParticleStopped;
	bool isRotating = false;
	
	ParticleSystem _particleSystem;
	Transform myTransform;
	float rotateSpeed;
	
	ParticleSystem.Particle[] particleList;
	float[] gatherDuration;
	
	float haloGrowPerParticle;
	float currentHaloSize;
	
	float fadingCountdown = 0.5f;
	float maxHaloSize = 1.2f;
	public Transform reviveBox;
	
	Color origionalBoxColor ;
	
	float boxSpinSpeed;
	float boxDeAccell;
	
	DoneEffectCallback currentCallback;
	 
	void Awake()
	{
		_particleSystem = particleSystem;
		myTransform = transform;
		// Keeps the box's starting color so Init can restore it after a fade.
		origionalBoxColor = reviveBox.renderer.material.color;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public void Init(DoneEffectCallback callback)
	{
		currentCallback = callback;
		timeSinceStartEffect = 0;
		isParticleStopped = false;
		isRotating = false;	
		rotateSpeed = 0;
		currentHaloSize = 0;
		reviveBox.localScale = Vector3.zero;
		// Detaching the box keeps it from turning with this object's self-rotation.
		reviveBox.parent = null;
		reviveBox.renderer.material.color = origionalBoxColor;
		boxSpinSpeed = 10;
	}
	
	
	// Update is called once per frame
	void Update () {
		timeSinceStartEffect += Time.deltaTime;
		
		if (timeSinceStartEffect >= 3 && !isParticleStopped)
		{
			isParticleStopped = true;
			StopAllParticles();
			isRotating = true;
		}
		
		if (isRotating)
		{
			this.SelfRotate(Time.deltaTime);
			
			if (isParticleStopped)
			{
				this.GatherParticles(Time.deltaTime);
				reviveBox.RotateAround(Vector3.up, boxSpinSpeed*Time.deltaTime);
			}
		}
	}
	
	void SelfRotate(float deltaTime)
	{
		// Ramps the speed up by 4 per second until it reaches 4.
		if (rotateSpeed < 4)
		{
			rotateSpeed += 4*deltaTime;
		}
		
		myTransform.RotateAround(Vector3.up, deltaTime*rotateSpeed );
	}
	
	void GatherParticles(float deltaTime)
	{
		bool isGatheringDone = true;
		for (int i=0; i<particleList.Length; i++)
		{
			if (gatherDuration[i] <= 0)
			{
				continue;
			}
			
			isGatheringDone = false;
			
			Vector3 particlePos = particleList[i].position;
			
			// Perpendicular to the offset from the center point, which makes the particles swirl
			// around the vertical axis.
			Vector3 rotateDisplacement = deltaTime*Vector3.Cross(myTransform.position + Vector3.up/2 - particlePos, Vector3.up);
			
			Vector3 gatherDisplacement = Vector3.zero;
			
			// Only in its last second does a particle also move inward, by its remaining distance
			// divided by its remaining time, so it reaches the center as its time runs out.
			if (gatherDuration[i] < 1)
			{
				gatherDisplacement = deltaTime * (myTransform.position + Vector3.up/2 - particlePos)/gatherDuration[i];
				particleList[i].position += rotateDisplacement + gatherDisplacement;
				
				Debug.DrawRay (particleList[i].position, gatherDisplacement, Color.green);
				Debug.DrawRay (particleList[i].position, rotateDisplacement, Color.yellow);
			}
			else
			{
				particleList[i].position += (rotateDisplacement + gatherDisplacement);
			}
			
			gatherDuration[i] -= deltaTime;
			
			if (gatherDuration[i] <= 0)
			{
				// Each arrival adds an equal share, so the box reaches maxHaloSize and its spin
				// reaches zero when the last particle lands; raising the box by half its size
				// keeps its base in place.
				currentHaloSize += haloGrowPerParticle;
				reviveBox.localScale = currentHaloSize*Vector3.one;
				reviveBox.position = myTransform.position + currentHaloSize/2*Vector3.up;
				
				boxSpinSpeed -= boxDeAccell;
			}
		}
		
		_particleSystem.SetParticles(particleList, particleList.Length);
		
		if (isGatheringDone)
		{
			DoneGathering();
		}
	}
	
	void StopAllParticles()
	{
		particleList = new ParticleSystem.Particle[particleSystem.particleCount];
		int particleCount = _particleSystem.GetParticles( particleList );
		
		gatherDuration = new float[particleCount];
		
		for (int i=0; i<particleCount; i++)
		{
			gatherDuration[i] = 1 + 2*Random.value;
		}
		
		_particleSystem.SetParticles(particleList, particleCount);
		
		// For example, 40 particles give 0.03 of growth and a spin drop of 0.25 per arrival.
		haloGrowPerParticle = maxHaloSize/ particleCount;
		boxDeAccell = boxSpinSpeed/particleCount;
	}
	
	void DoneGathering()
	{
		isRotating = false;
		
		// Shutdown 
		for (int i=0; i<particleList.Length; i++)
		{
			particleList[i].size = 0;
		}
		
		_particleSystem.SetParticles(particleList, particleList.Length);
		
		_particleSystem.Clear();
		
		if (currentCallback != null)
		{
			currentCallback(fadingCountdown, myTransform.position);
		}
		
		iTween.FadeTo(reviveBox.gameObject, 0, fadingCountdown);
	}
	
	public delegate void DoneEffectCallback(float functionDelay, Vector3 position);
}
