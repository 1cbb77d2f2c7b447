using UnityEngine;
using System.Collections.Generic;

public class BaseAmmunition : MonoBehaviour
{
	
	protected Transform myTransform;
	CharacterScript shooter;
	CharacterScript _targetEnemy;
	int damageAmount;
	Skill sourceSkill;
	Vector3 shooterPos;
	List<Ailment> _affectedAilments = new List<Ailment>();
	bool _isCritted;
	Transform _target;
	public float delay;
	Vector3 _flyDirection;
	protected Vector3 lastFrameFlyDirection;
	public bool isReachedTarget;
	float _flyDuration = 0.2f;
	protected float _flySpeed = 20f;
	bool _startedFlying = true;
	
	protected List<Transform> hittedTransforms = new List<Transform>();
	protected Transform targetHitPoint;
	
	public AudioSource[] sounds;
	
	protected Vector3 lastTargetPos;
	Vector3 destination;
	bool isRequireTarget;
	
	float gravityForce = -Physics.gravity.y;
	float firstVerticalVelocity;
	float currentVerticalVelocity;
	float timeToReachHighestPos;
	float timeToReachTarget;
	bool _hasVerticalMovement;
	
	public CharacterScript Shooter
	{
		get
		{
			return shooter;
		}
		set
		{
			// The shooter's position is taken when it is assigned, so the hit uses where the
			// shooter stood when firing.
			if (value != null) {
				shooterPos = value.characterObject.myTransform.position;
			}
			shooter = value;
		}
	}
	
	public CharacterScript TargetEnemy
	{
		get
		{
			return _targetEnemy;
		}
		set
		{
			_targetEnemy = value;
		}
	}
	
	public int DamageAmount
	{
		get
		{
			return damageAmount;
		}
		set
		{
			damageAmount = value;
		}
	}
	
	public Skill SourceSkill
	{
		get
		{
			return sourceSkill;
		}
		set
		{
			if (value != null) {
				// Setting the skill also sets the shooter from it. A null skill leaves the shooter
				// as it was.
				Shooter = value.source;
			}
			sourceSkill = value;
		}
	}
	
	public List<Ailment> AffectedAilments
	{
		get { return _affectedAilments; }
		set { _affectedAilments = value; }
	}

	public bool IsCritted
	{
		get { return _isCritted; }
		set { _isCritted = value; }
	}
	
	public Transform Target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}

	public float FlyDuration
	{
		get
		{
			return _flyDuration;
		}
		set
		{
			_flyDuration = value;
		}
	}

	public float FlyHorizontalSpeed
	{
		get
		{
			return _flySpeed;
		}
		set
		{
			_flySpeed = value;
		}
	}

	public Vector3 FlyHozirontalDirection
	{
		get
		{
			return _flyDirection; 
		}
		set
		{
			_flyDirection = value;
		}
	}

	public bool StartedFlying
	{
		get
		{
			return _startedFlying; 
		}
		set
		{
			_startedFlying = value; 
		}
	}

	public Vector3 Destination
	{
		get 
		{
			return destination;
		}
		set
		{
			destination = value;
		}
	}

	public bool IsRequireTarget
	{
		get
		{
			return isRequireTarget; 
		}
		set
		{
			isRequireTarget = value; 
		}
	}

	public bool HasVerticalMovement
	{
		get
		{
			return _hasVerticalMovement; 
		}
		set
		{
			_hasVerticalMovement = value; 
		}
	}

	void Awake()
	{
		myTransform = transform;
	}

	/// <summary>
	/// Init runs from Start, so the target, destination and duration must be set before the first
	/// frame.
	/// </summary>
	public void Start()
	{	
		gameObject.layer = 10;
		isReachedTarget = false;
		Init();
	}
	
	public virtual void Init()
	{
		hittedTransforms.Clear();
		
		// The hit point is looked up in this order: "hit_point", then "ShieldPos", then the target
		// itself.
		if (IsRequireTarget) {
			if (Target != null) {
				targetHitPoint = Target.FindChild("hit_point");
			}
			if (targetHitPoint == null) {
				targetHitPoint = Target.FindChild("ShieldPos");
				if (targetHitPoint == null)
				{
					targetHitPoint = Target;
				}
			}
			
		} else {
			
			if (HasVerticalMovement)
			{
				// to make 'vertical palabolic' move with nice shape, this values are perfect
				timeToReachTarget = FlyDuration;
				// With FlyDuration 1 s and default gravity 9.81, the peak comes at 0.4 s and the
				// launch speed upward is 0.4 * 9.81 = 3.92 per second.
				timeToReachHighestPos = FlyDuration * 0.4f;		// ۱. time to reach the highest position, (0.4 second of start move)
				firstVerticalVelocity = timeToReachHighestPos * gravityForce;
				currentVerticalVelocity = firstVerticalVelocity;			// ۲. vertical speed: 		to go up 
			}
			
			// Speed is set so the flight covers the distance in exactly FlyDuration, e.g. 10 units
			// over 0.5 s gives 20 units per second. FlyDuration must be above zero here.
			FlyHorizontalSpeed = (Destination - gameObject.transform.position).magnitude / FlyDuration;
		}
	}
	
	protected virtual void StartFly()
	{
		transform.parent = null;
		
		// ۴. move object 1m as first step to make sure about 'onTriggerEnter detection'
		if (IsRequireTarget) {		// homming missile will start after detect a target
			if (targetHitPoint != null) {
				transform.position += transform.forward;
				StartedFlying = true;
			} else {
				EffectManager.Hide(gameObject, 0.2f);
			}
		} else {	// non-tracking missile will start to fire right after creation
			StartedFlying = true;
		}
	}

	void Update()
	{
		// While the game is paused, the delay and the flight both stop.
		if (GamePresentation.IsPausedLogically) {
			return;
		}
		_Update(Time.deltaTime);
	}
	
	protected virtual void _Update(float _deltaTime)
	{
		// ۴. Fly object
		if (StartedFlying) {
			if (FlyDuration > 0f) {	// be sure that flying only count with flyDuration
				Flying(_deltaTime);
			} else if (FlyDuration <= 0f && transform.parent == null) {		// if flyDuration end before reach target
				// just move to target 
				if (Target != null && IsRequireTarget) {	// misile with targeter
					transform.position = targetHitPoint.position;
				} else {
					EffectManager.Hide(gameObject, 0f, 0f);
				}
			}
		}
	
		// This runs after the flight step, so the first movement happens on the frame after
		// StartFly.
		if (delay >= 0) {
			delay -= _deltaTime;
			if (delay < 0) {
				// The large value keeps StartFly from running again, since the countdown cannot go
				// below zero a second time in any real battle.
				delay = 9999;
				StartFly();
			}
		}
	}
	
	private void Flying(float _deltaTime)
	{
		Vector3 verticalVelocity = Vector3.zero;
		
		if (HasVerticalMovement)
		{
			if (timeToReachHighestPos > 0f) {	// ۳.a FLY VERTICALLY: 	to go up 
				timeToReachHighestPos -= _deltaTime;
				// FlyDuration counts down in Flying, so timeToReachTarget - FlyDuration is the
				// time flown so far, giving v = v0 - g*t.
				currentVerticalVelocity = firstVerticalVelocity - gravityForce * (timeToReachTarget - FlyDuration);
				verticalVelocity = Vector3.up * currentVerticalVelocity * _deltaTime;
			} else {										// 		   to go down 
				float fallingDistance = timeToReachTarget / 2 - FlyDuration;
				currentVerticalVelocity = gravityForce * fallingDistance;
				verticalVelocity = Vector3.down * currentVerticalVelocity * _deltaTime;
			}
		}
		
		if (IsRequireTarget) { // tracking missile
			// After hiding, the rest of this frame's move still runs.
			if (_targetEnemy.IsDying || _targetEnemy.IsDied) {	// agar zamani ke dar hale parvaz az sotoo be hadaf residim hadaf morde boid
				StartedFlying = false;
				// missile go forward and missed a good time to hit target 
				EffectManager.Hide(gameObject, 0f);
			}
			
			// by this way missile will move, but targeter destroy at game start and missile move to target position
			UpdateLastTargetPos();
			FlyHozirontalDirection = lastTargetPos - transform.position;
			Utility.SmoothLookAt(20, lastTargetPos, transform);
		} else if (Destination != Vector3.zero) {
			Vector3 me2d = myTransform.position;
			me2d.y = Destination.y;
			FlyHozirontalDirection = Destination - me2d;
			Utility.SmoothLookAt(20f, Destination, transform);
		}
		
		// Under 0.1 units of horizontal distance left, the flight ends by zeroing FlyDuration, so
		// the next frame snaps to the hit point or hides.
		if (FlyHozirontalDirection.sqrMagnitude >= 0.01f) {
			FlyHozirontalDirection = FlyHozirontalDirection.normalized;
			// This holds the whole move for this frame, vertical part included, not just a
			// direction.
			lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime + verticalVelocity;
			transform.position += lastFrameFlyDirection;
			FlyDuration -= _deltaTime;
		} else { // ### this logic is not good for most skills. as well as most skill not set destination. is was set here but all other skills do not require it ###
			FlyDuration = 0f;
		}
	}
	
	/// <summary>
	/// get final true position of target (including animation movement effect)
	/// </summary>
	protected void UpdateLastTargetPos()
	{
		// If the hit point is gone, the last known position is kept.
		if (targetHitPoint != null) {
			lastTargetPos = targetHitPoint.position;
		}
	}
	

	void OnTriggerEnter(Collider other)
	{
		_OnTriggerEnter(other);
	}
	
	protected virtual void _OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == Common.enemyTag) {
		}
	}
	
	/// <summary>
	/// The hit is applied before flying stops.
	/// </summary>
	public void OnReachedTarget(CharacterScript hittedTarget)
	{
		HitTarget(hittedTarget);
		ReachTargetAnimate();
		
		isReachedTarget = true;
	}

	protected virtual void HitTarget(CharacterScript hittedTarget)
	{
		if (hittedTarget != null) {
			if (SourceSkill != null) { // beacuse of effect that has no parents
				SourceSkill.OnHitEffect(hittedTarget);
			}
			// test for show cirtical or not
			if (DamageAmount > 0) {
				shooter.OnTargetHit(hittedTarget, _isCritted, DamageAmount, sourceSkill, shooterPos);

				if (AffectedAilments != null) {
					for (int i = 0; i < AffectedAilments.Count; i++) {
						hittedTarget.AddAilment(AffectedAilments[i]);
					}
					// The list is emptied after use, so a later hit adds no ailments. A list given
					// through the setter is emptied too.
					AffectedAilments.Clear();
				}
			} else {
				shooter.characterObject.ShowNotice(NoticeType.STATUS, "Miss");	// add miss notice
			}
		}
	}
	
	protected virtual void ReachTargetAnimate()
	{
		StartedFlying = false;
	}
}
