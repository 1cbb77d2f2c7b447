/*
 * Gives a CharacterScript its body in the scene and drives it each frame. Update runs one motion
 * mode in priority order: following a slide parent, dropping, jumping, sliding, or walking a grid
 * path. It then ticks the CharacterScript, retries the aimed attack on a fixed interval, and
 * releases queued floating notices at most one per interval. A walk is a list of map coordinates
 * in movePlan: SetMoveTarget aims at entry 0, Moving steps toward it, and ReachTarget pops it and
 * aims at the next entry until the list is empty. Init must run before Update reads
 * characterScript, and Start and Update both call it when characterScript is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterObject : MonoBehaviour 
{
	#region Members
	/// <summary>
	/// Logic object for this unit. It can be assigned beforehand; otherwise Init creates it, unless
	/// ownerSide is 2.
	/// </summary>
	public CharacterScript characterScript;
	public int characterNumber;
	public CharacterController controller;
	public Transform myTransform;
	public Transform modelTransfom;
	/// <summary>
	/// Legacy Animation component cached in Awake from modelTransfom. Every animation helper
	/// indexes it by the AnimationEnum name converted to a string.
	/// </summary>
	private Animation modelAnimation;
	public Transform[] rendererTransforms;
	public Renderer[] renderers;
	public TextAsset characterConfig;
	public Transform shieldPosTransform;
	public Transform[] widgetTransforms;
	public HealthBar healthBarScript;
	/// <summary>
	/// Guards BounceColor so that repeated calls start no further iTween colour loops until
	/// StopBounceColor clears it.
	/// </summary>
	private bool isBouncingColor = false;
	public bool isShowingRegenEffect = false;
	private GameObject regenOutsideEffect;
	/// <summary>
	/// Transforms registered through AddLongDurationEffectObj. For ownerSide 1, Update shifts them
	/// 100 units up while the unit is invisible and back down when it is visible again.
	/// </summary>
	private List<Transform> effectAttachTransforms = new List<Transform>();
	
	public int ownerSide = -1;
	#endregion
	
	#region Animation
	/// <summary>
	/// While true, PlayAnimation, CrossFadeAnimation and CrossFadeQueued do nothing. Only
	/// LockAnimation and UnlockAnimation change it.
	/// </summary>
	private bool isAnimationLocked = false;
	/// <summary>
	/// Counts down in Update. While it is above zero, UpdateAimedAttack starts no chase toward an
	/// out-of-range target.
	/// </summary>
	public float PlayingAttackAnimationDuration;
	
	public AnimationEnum currentAnimationName;
	private AnimationEnum currentCrossingAnimationName;
	private AnimationEnum lastAnimationName;
	#endregion

	#region Moving

	/// <summary>
	/// Map coordinates still to walk. Entry 0 is the waypoint currently being approached, and
	/// ReachTarget removes it on arrival.
	/// </summary>
	private List<Vector2> movePlan = new List<Vector2>();
	public List<Vector2> MovePlan 
	{
		get { return movePlan; }
		set { movePlan = value; }
	}
	
	/// <summary>
	/// Receives each waypoint as ReachTarget reaches it. The two-argument SetMovePlan clears it
	/// when a new walk starts.
	/// </summary>
	private List<Vector2> _lastMovePlan = new List<Vector2>();
	public List<Vector2> LastMovePlan
	{
		get { return _lastMovePlan; }
		set { _lastMovePlan = value; }
	}

	private float moveSpeed = 3;
	public float MoveSpeed 
	{
		get { return moveSpeed; }
		set { moveSpeed = value; }
	}

	/// <summary>
	/// Squared horizontal distance to the waypoint from the previous frame. SetMoveTarget resets it
	/// to 1000 so the first frame of a segment never looks like moving away.
	/// </summary>
	private float lastSqrDistanceToTarget = 1000;
	
	private bool playedStepMoveSound = false;
	/// <summary>
	/// World position of the current waypoint, set by SetMoveTarget. JumpTo also sets it to the
	/// landing point.
	/// </summary>
	private Vector3 tempMoveTarget;
	private Vector3 moveDirection;
	private Vector3 oldDirection;
	public Vector3 OldDirection 
	{
		get { return oldDirection; }
		set { oldDirection = value; }
	}

	private bool isMoving;
	public bool IsMoving 
	{
		get { return isMoving; }
		set { isMoving = value; }
	}

	private bool _isMovingToKite;
	public bool IsMovingToKite
	{
		get { return _isMovingToKite; }
		set { _isMovingToKite = value; }
	}

	private bool isMoved;
	public bool IsMoved 
	{
		get { return isMoved; }
		set { isMoved = value; }
	}

	/// <summary>
	/// While isMoving is set, Update counts this down before calling Moving. It starts at 0.2, so
	/// the first walk waits that long; SetMovePlan and ReachTarget reset it to zero.
	/// </summary>
	private float movingDelay = 0.2f;
	private bool needPosCorrection = true;
	
	private bool _isSliding;
	public bool IsSliding 
	{
		get { return _isSliding; }
		set { _isSliding = value; }
	}

	private bool _isCorrectingPos;
	public bool IsCorrectingPos 
	{
		get { return _isCorrectingPos; }
		set { _isCorrectingPos = value; }
	}
	private bool isRolling;
	private float rollAcceleration = 12;
	private float rollMaxSpeed = 12;
	private float currentRollSpeed = 3;
	private float firstRollSpeed = 3;
	private float timeSinceStartRolling = 0;
	private Quaternion firstModelLocalRotation;
	
	private Vector2 _lastDirection;
	public Vector2 LastDirection 
	{
		get { return _lastDirection; }
		set { _lastDirection = value; }
	}

	private Vector3 slideDirection;
	private float slideDuration;
	private float slideSpeed;
	private float slideAcceleration;
	private float slideFirstSpeed;
	private float timeSinceStartSliding;
	/// <summary>
	/// Set by Slide. 0 keeps a constant speed, 1 adds 2 units per second each second, and 2
	/// subtracts 2.
	/// </summary>
	private int slideMode = 0;
	/// <summary>
	/// When non-zero, Sliding moves the unit only while its squared distance from this point, with
	/// the point's height dropped, is above 2. StopSliding resets it to zero.
	/// </summary>
	private Vector3 slideStuckPoint = Vector3.zero;
	private bool pushOtherChar = false;
	private Transform slideFollowTransform;
	/// <summary>
	/// Set by SlideTogether. While it is true, Update pins the unit to slideFollowTransform plus
	/// followDistance and runs no other motion mode.
	/// </summary>
	private bool isSlidingFollow = false;
	private Vector3 followDistance = Vector3.zero;
	private bool isIgnoringObstacle;
	
	public Vector3 standOffSet = 0.06f * Vector3.up;
	
	private float _attackRange;
	private CharacterScript _aimedTarget;
	public CharacterScript AimedTarget 
	{
		get { return _aimedTarget; }
		set { _aimedTarget = value; }
	}

	/// <summary>
	/// Ground point to attack when there is no live target. Vector3.zero stands for "no position",
	/// so UpdateAimedAttack ignores a point exactly at the world origin.
	/// </summary>
	private Vector3 _aimedPosition;
	public float updateAimedAttackInterval = 0.1f;
	/// <summary>
	/// Accumulator for the throttle in UpdateAimedAttack.
	/// </summary>
	private float timeSinceLastUpdateAimedAttack = 0.0f;
	
	#endregion
	
	#region Jumping
	private bool isJumping;
	public bool IsJumping 
	{
		get { return isJumping; }
		set { isJumping = value; }
	}
	private Vector3 horizontalMovement = Vector3.zero;
	private Vector3 jumpHorizontalDirection = Vector3.zero;
	private float timeToReachHighestPos = 0.5f;
	private float timeToReachTarget = 0.7f;
	/// <summary>
	/// Gravity used by JumpTo and Jumping, in units per second squared. Droping uses
	/// Physics.gravity instead.
	/// </summary>
	private float gravityForce = 10.0f;
	private bool isBackFlipping = false;
	
	private float firstVelocity = 0;
	private float currentVelocity = 0;
	private float flyDuration = 0;
	private Vector3 lastTargetPos;
	private bool isDropping = false;
	private float timeSinceStartDropping = 0;
	#endregion
	
	#region EffectObject
	/// <summary>
	/// Queued notices, first in first out. Each entry is the NoticeType number followed by the text
	/// key, and isBigTexts holds the size flag at the same index.
	/// </summary>
	private List<string> noticeList = new List<string>();
	private List<bool> isBigTexts = new List<bool>();
	private float timeSinceLastShowNotice;
	private float minShowNoticeInterval = 0.2f;
	#endregion

	[HideInInspector]
	public MinionInfo minionInfo;
	#region Implemention

	/// <summary>
	/// Caches the transform and the model's Animation. If no shield position was assigned, it looks
	/// for a child named "ShieldPos".
	/// </summary>
	private void Awake() 
	{
		myTransform = transform;
		modelAnimation = modelTransfom.animation;

		if (shieldPosTransform == null)
		{
			shieldPosTransform = myTransform.FindChild("ShieldPos");
		}

		if (shieldPosTransform == null)
		{
			Debug.LogError("No shield pos, fix this");
		}
	}

	/// <summary>
	/// Init runs only when nothing has assigned characterScript yet. Either way, the logic object's
	/// Start is called afterwards.
	/// </summary>
	private void Start () 
	{
		if (characterScript == null)
		{
			Init();
		}
		characterScript.Start();
	}

	/// <summary>
	/// Builds the CharacterScript and instantiates the health bar prefab from Resources under this
	/// unit. It then links the logic object back to this component and caches the
	/// CharacterController. Because controller is fetched only here, a unit whose characterScript
	/// was preassigned must have controller set some other way.
	/// </summary>
	private void Init()
	{
		if (ownerSide != 2)
		{
			characterScript = new CharacterScript(characterNumber, ownerSide, this);
		}
		else
		{
			Debug.LogError("Reached here");
		}

		GameObject healthBarObject = Instantiate(Resources.Load(Common.healthBarPrefabsPath)) as GameObject;
		healthBarObject.transform.parent = myTransform;
		healthBarScript = healthBarObject.GetComponentInChildren<HealthBar>();

		characterScript.characterObject = this;
		controller = GetComponent<CharacterController>();
	}

	private void Update () 
	{
		// A logical pause freezes everything below, including the notice timer and the attack
		// animation countdown.
		if (GamePresentation.IsPausedLogically)
		{
			return;
		}

		if (characterScript == null)
		{
			Init();
		}

		// The else chain makes the motion modes exclusive. A unit that is both jumping and sliding
		// only jumps until isJumping clears.
		if (isSlidingFollow)
		{
			transform.position = slideFollowTransform.position + followDistance;
		}
		else if (isDropping)
		{
			Droping(Time.deltaTime);
		}
		else if (isJumping)
		{
			Jumping(Time.deltaTime);
		}
		else if (_isSliding)
		{
			Sliding();
		}
		else
		if (isMoving)
		{
			if (movingDelay > 0)
			{
				movingDelay -= Time.deltaTime;
			}
			else
			{
				Moving(); 
			}
		}

		// The logic update runs after this frame's motion, so it sees the updated position and
		// coordinate.
		characterScript.Update(Time.deltaTime);
		
		// Attack retries are skipped while the unit is dying, dead, out of control, carrying an
		// acting skill or in the UsingSkill state.
		if (!characterScript.IsDying && !characterScript.IsDied && !characterScript.IsLostControl() && characterScript.ActingSkill == null && characterScript.CurrentState != CharacterState.UsingSkill)
		{
			UpdateAimedAttack(Time.deltaTime);
		}

		#region show notice
		// The timer only grows until it reaches the interval, so a long quiet spell still releases
		// just one notice per frame. For example, at 0.21 a notice shows and the timer drops to
		// 0.01, so the next one waits about 0.19 s.
		if (timeSinceLastShowNotice < minShowNoticeInterval)
		{
			timeSinceLastShowNotice += Time.deltaTime;
		}
        
		// A dead unit drops every pending notice, with their isBigTexts entries.
		if (characterScript.IsDied)
		{
			noticeList.Clear();
			isBigTexts.Clear();
		}

		if (noticeList.Count > 0 && timeSinceLastShowNotice >= minShowNoticeInterval)
		{
			ReallyShowNotice(noticeList[0], isBigTexts[0]);
			noticeList.RemoveAt(0);
			isBigTexts.RemoveAt(0);
			timeSinceLastShowNotice -= minShowNoticeInterval;
		}
		#endregion

		if (PlayingAttackAnimationDuration > 0)
		{
			PlayingAttackAnimationDuration -= Time.deltaTime;
		}

		// Clearing IsDying makes OnDead run once, on the first frame where both flags are set.
		if (characterScript.IsDying && characterScript.IsDied)
		{
			characterScript.IsDying = false;
			OnDead();
		}

		if (ownerSide == 1)
		{
			if (characterScript.isInvisible)
			{
				for (int i=0; i<effectAttachTransforms.Count; i++)
				{
					// The 50 threshold makes each shift happen once. For example, local y 1
					// becomes 101 while invisible and returns to 1 when visible.
					if (effectAttachTransforms[i].localPosition.y < 50f)
					{
						effectAttachTransforms[i].localPosition += 100f * Vector3.up;
					}
				}
			}
			else
			{
				for (int i=0; i<effectAttachTransforms.Count; i++)
				{
					if (effectAttachTransforms[i].localPosition.y >= 50f)
					{
						effectAttachTransforms[i].localPosition -= 100f * Vector3.up;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs its body about once per interval. With an interval of 0.1 and 0.03 s frames, the timer
	/// goes 0.03, 0.06, 0.09, 0.12, and the next call subtracts 0.1, leaving 0.02, and proceeds.
	/// </summary>
	private void UpdateAimedAttack(float deltaTime)
	{
		if (timeSinceLastUpdateAimedAttack < updateAimedAttackInterval)
		{
			timeSinceLastUpdateAimedAttack += deltaTime;
			return;
		}
		timeSinceLastUpdateAimedAttack -= updateAimedAttackInterval;

		// liên tục thử tấn công mục tiêu
		// nếu có hedef => check đủ khoảng cách và có thể attack hay ko
		//    có => attack
		//    ko => MoveToAttack
		// taget  ko => check pos target chưa
		//    có => check đủ khoảng cách và có thể attack ko
		//          có => auto attack
		//          ko => MoveToAttack
		//    ko => ko làm j cả
		bool hasAttackTarget = false;
		Vector3 attackTargetPos = Vector3.zero;
		// A fixed point comes first, and a live target then overrides it. A target that can no
		// longer be targeted is dropped and cancels the attack for this tick even if a point was
		// also set.
		if (_aimedPosition != Vector3.zero)
		{
			hasAttackTarget = true;
			attackTargetPos = _aimedPosition;
		}

		if (AimedTarget != null)
		{
			if (!AimedTarget.CanBeTargeted())
			{
				hasAttackTarget = false;
				AimedTarget = null;
			}
			else
			{
				hasAttackTarget = true;
				attackTargetPos = AimedTarget.characterObject.GetNearestHitBoxPos(myTransform.position);
			}
		}

		if (hasAttackTarget)
		{
			bool isTargetInRange = false;
			// With no skill, or a skill needing neither an enemy nor a location, the unit's
			// FinalRange is used and stored in _attackRange. With a targeted skill, the skill
			// judges range only once it has a picked target; otherwise the target counts as out of
			// range.
			if (characterScript.ActingSkill == null || (!characterScript.ActingSkill.RequireTargetEnemy() && !characterScript.ActingSkill.RequireTargetLocation()))
			{
				_attackRange = characterScript.FinalRange;
				isTargetInRange = characterScript.IsTargetInRange(_attackRange, attackTargetPos);
			}
			else if (characterScript.ActingSkill.PickedTarget != null)
			{
				isTargetInRange = characterScript.ActingSkill.IsTargetInRange();
			}
	
			if (isTargetInRange && characterScript.AttackCooldown <= 0 && characterScript.CanAttack())
			{
				// stop before attack
				if (ownerSide == 1 && characterScript.CurrentState != CharacterState.Attacking
					|| IsMoving)
				{
					// The condition reads as (side 1 and not yet Attacking) or moving, because &&
					// binds tighter than ||. Any moving unit therefore stops, and a standing
					// side-1 unit is also switched to the Attacking state.
					StopMoving(CharacterState.Attacking);
				}

				if (characterScript.ActingSkill == null)
				{
					if (characterScript.IsAutoAttacking)
					{
						characterScript.Attack(AimedTarget);
					}
				}
				else
				{
					Debug.LogError("Cast skill");
				}

				// The point aim is used up by one attack attempt. A live AimedTarget stays and
				// keeps being retried.
				_aimedPosition = Vector3.zero;
			}
			else if (!isTargetInRange && PlayingAttackAnimationDuration <= 0 && characterScript.CanMove())
			{
				// Chasing happens only out of range, with no attack animation still running, and
				// when the unit can move. Kiting is preferred over closing in when CanKite allows
				// it.
				if (AimedTarget != null)
				{
					if (characterScript.CanKite())
					{
						MoveToKite(AimedTarget, _attackRange, characterScript.ActingSkill);
					}
					else if (characterScript.CanMove())
					{
						MoveToAttack(AimedTarget, _attackRange, characterScript.ActingSkill);
					}
				}
				else
				{
					MoveToAttack(_aimedPosition, _attackRange, characterScript.ActingSkill);
				}
			}
		}
	}

	public void MoveToAttack(CharacterScript aimedTarget, float attackRange)
	{
		MoveToAttack(aimedTarget, attackRange, null);
	}

	/// <summary>
	/// Aims at a ground point. It clears AimedTarget and sets ActingSkill even to null, unlike the
	/// target overload. It does nothing when the aimed cell is not walkable. A straight walkable
	/// line gives a single waypoint; otherwise it uses an A* path passed through Map.RealisticPath.
	/// </summary>
	public void MoveToAttack(Vector3 aimedPosition, float attackRange, Skill actingSkill)
	{
		characterScript.stateAfterMove = CharacterState.Attacking;
		
		AimedTarget = null;
		_aimedPosition = aimedPosition;
		_attackRange = attackRange;
		
		characterScript.ActingSkill = actingSkill;

		Vector2 currentCoor = Map.GetApproximateWalkableCoordinate(myTransform.position);
		Vector2 aimedPosCoor = Vector2.zero;
		aimedPosCoor = Map.GetApproximateWalkableCoordinate(aimedPosition);

		if (Map.IsWalkable(aimedPosCoor.x, aimedPosCoor.y))
		{
			bool shouldUseAStar = !Map.IsStraightWalkable(currentCoor, aimedPosCoor, ownerSide);
			if (shouldUseAStar)
			{
				movePlan = AStar.MovePath(currentCoor, aimedPosCoor);
				movePlan = Map.RealisticPath(movePlan);
			}
			else
			{
				movePlan.Clear();
				movePlan.Add(aimedPosCoor);
			}
			
			// The planned list can be null or empty, and then no movement starts.
			if (movePlan != null && movePlan.Count > 0)
			{
				SetMoveTarget();
			}
		}
	}

	public void MoveToAttack(CharacterScript aimedTarget, float attackRange, Skill actingSkill)
	{
		MoveToAttack(aimedTarget, attackRange, actingSkill, false);
	}

	/// <summary>
	/// Picks a destination cell for reaching a live target. It defaults to the target's own cell.
	/// If any other unit stands in one of the walkable cells within range, it switches to a free
	/// cell from that list instead. When kiting, the destination is replaced by the point exactly
	/// attackRange from the target on the unit's side.
	/// </summary>
	public void MoveToAttack(CharacterScript aimedTarget, float attackRange, Skill actingSkill, bool toKite)
	{
		characterScript.stateAfterMove = CharacterState.Attacking;
		
		AimedTarget = aimedTarget;
		_attackRange = attackRange;
		if (actingSkill != null)
		{
			characterScript.ActingSkill = actingSkill;
		}
		Vector2 currentCoor = Map.GetApproximateWalkableCoordinate(myTransform.position);
		Vector2 aimedUnitCoor = Map.GetApproximateCoordinate(aimedTarget.characterObject.GetNearestHitBoxPos(myTransform.position));

		Vector2 moveToCoor = aimedUnitCoor;

		List<Vector2> cellsInRange = Map.staticScript.GetNearWalkableCells(aimedUnitCoor, _attackRange);
		HashSet<Vector2> otherUnitCoors = GameModel.TakenCoorByUnits();
		// The target's own cell must not count as a blocking unit.
		otherUnitCoors.Remove(aimedUnitCoor);
		bool shouldMoveToCellInRange = true;
		foreach (Vector2 occupiedCoor in otherUnitCoors)
		{
			if (cellsInRange.Contains(occupiedCoor))
			{
				shouldMoveToCellInRange = false;
				break;
			}
		}

		if (!shouldMoveToCellInRange)
		{
			// There is no break, so the last free cell in list order wins. If every cell in range
			// is taken, moveToCoor stays on the target's cell.
			for (int i=0; i<cellsInRange.Count; i++)
			{
				if (!otherUnitCoors.Contains(cellsInRange[i]))
				{
					moveToCoor = cellsInRange[i];
				}
			}
		}

		if (toKite)
		{
			// Example: unit at (5,0,0), target at the origin, range 3. The offset normalises to
			// (1,0,0), giving (3,0,0), so the unit moves in to exactly range. From (1,0,0) it
			// would back off to the same point.
			Vector3 targetPos = myTransform.position - aimedTarget.characterObject.myTransform.position;
			targetPos = aimedTarget.characterObject.myTransform.position + attackRange * targetPos.normalized;
			moveToCoor = Map.GetApproximateWalkableCoordinate(targetPos); 
		}
		
		if (Map.IsWalkable(moveToCoor.x, moveToCoor.y, ownerSide))
		{
			bool shouldUseAStar = !Map.IsStraightWalkable(currentCoor, moveToCoor, ownerSide);
			if (shouldUseAStar)
			{
				// replan
				HashSet<Vector2> takenCoor = GameModel.TakenCoorByUnits();
				// Cells held by other units act as obstacles for A*, except the destination
				// itself.
				takenCoor.Remove(moveToCoor);
				movePlan = AStar.MovePath(currentCoor, moveToCoor, takenCoor);
				
				// nếu nằm ở góc, ko có chổ nào để làm đích đến
				Vector2 tempAimCoor = moveToCoor;
				HashSet<Vector2> searchedCoors = new HashSet<Vector2>();
				// Fallback when A* finds nothing. It makes up to 10 tries, each aiming at the
				// first unsearched walkable cell near the previous fallback cell. When none is
				// left, the radius grows by one, which also costs a try.
				int counter = 10;
				int distance = 1;
				while (movePlan == null && counter > 0)
				{
					List<Vector2> neighBours = Map.staticScript.GetNearWalkableCells(tempAimCoor, distance);
					
					neighBours.RemoveAll(obj => searchedCoors.Contains(obj));
					
					if (neighBours.Count > 0)
					{
						tempAimCoor = neighBours[0];
						movePlan = AStar.MovePath(currentCoor, tempAimCoor, takenCoor);
						searchedCoors.Add(tempAimCoor);
					}
					else
					{
						distance++;
					}
					counter--;
				}
				movePlan = Map.RealisticPath(movePlan);
			}
			else
			{
				movePlan.Clear();
				movePlan.Add(moveToCoor);
			}
			
			if (movePlan != null && movePlan.Count > 0)
			{
				SetMoveTarget();
				// The kite flag is set only when a path was actually started.
				IsMovingToKite = toKite;
			}
		}
	}

	public void MoveToKite(CharacterScript aimedTarget, float attackRange, Skill actingSkill)
	{
		MoveToAttack(aimedTarget, attackRange, actingSkill, true);
	}

	private void Moving()
	{
		// Step length is speed times frame time. A zero direction or speed gives a zero step,
		// which ends the segment below.
		Vector3 distance = moveDirection * moveSpeed * Time.deltaTime;

		#region rotate
		Utility.DampedRotate(75, moveDirection, gameObject);
		#endregion

		if (modelAnimation != null && characterScript.moveSoundType == MoveSoundType.SingleStep)
		{
			// In single-step sound mode, the sound plays once per move-clip cycle. It plays in the
			// first 30% of the loop and is re-armed once the loop passes 50%.
			if (!playedStepMoveSound && CurrentAnimationNormalizedTime(AnimationEnum.move) < 0.3f)
			{
				playedStepMoveSound = true;
				characterScript.PlayMoveSound();
			}
			if (playedStepMoveSound && CurrentAnimationNormalizedTime(AnimationEnum.move) > 0.5f)
			{
				playedStepMoveSound = false;
			}
		}

		Vector3 sqrVec = myTransform.position - tempMoveTarget;
		sqrVec.y = 0;
		// 0.005 squared is about 0.07 units of horizontal distance.
		bool hasRearchTargetPos = sqrVec.sqrMagnitude < 0.005f;
		bool isCannotMove = distance == Vector3.zero;
		// Growing distance means something pushed the unit. It ends the segment only when there is
		// no aimed target, because the || terms group as reached, or blocked, or (pushed and
		// untargeted).
		bool isBeingPushed = sqrVec.sqrMagnitude > lastSqrDistanceToTarget;
		bool hasNoAimedTarget = AimedTarget == null;

		if (hasRearchTargetPos || isCannotMove || isBeingPushed && hasNoAimedTarget)
		{
			// ReachTarget yields nothing before its end, so StartCoroutine runs its whole body
			// immediately within this call.
			StartCoroutine(ReachTarget());
		}
		else
		{
			lastSqrDistanceToTarget = sqrVec.sqrMagnitude;
			controller.Move(distance);
			// CurrentCoor tracks the cell the unit will occupy after this step.
			characterScript.CurrentCoor = Map.GetApproximateWalkableCoordinate(myTransform.position + distance);
		}
	}
	
	/// <summary>
	/// Handles arrival at a waypoint. It records the waypoint and its direction as per-axis signs,
	/// snaps CurrentCoor, pops the waypoint, then either aims at the next one or stops. Direction
	/// example: waypoint (4,7) from cell (2,7) gives (2,0), then (1,0).
	/// </summary>
	private IEnumerator ReachTarget()
	{
		if (movePlan.Count > 0)
		{
			LastMovePlan.Add(MovePlan[0]);
			_lastDirection = movePlan[0] - characterScript.CurrentCoor;
			if (_lastDirection.x != 0)
			{
				_lastDirection.x /= Mathf.Abs(_lastDirection.x);
			}
			if (_lastDirection.y != 0)
			{
				_lastDirection.y /= Mathf.Abs(_lastDirection.y);
			}
		}
                
		characterScript.CurrentCoor = Map.GetApproximateWalkableCoordinate(myTransform.position);
		movingDelay = 0;

		if (!isRolling && !IsSliding)
		{
			CrossFadeAnimation(AnimationEnum.move, 0.02f);
		}
		
		if (movePlan.Count > 0)
		{
			movePlan.RemoveAt(0);
		}

		bool shouldStopMoving = false;
		if (characterScript.IsDying)
		{
			shouldStopMoving = true;
		}

		List<Vector2> nearestWalkableCoors = Map.staticScript.GetNearestWalkableCells(characterScript.CurrentCoor);
		if (movePlan.Count > 0)
		{
			if (!shouldStopMoving)
			{
				SetMoveTarget();
			}
		}
		else
		{
			shouldStopMoving = true;
		}
		
		// Stopping here also marks the unit as having completed a walk through IsMoved.
		if (isMoving && shouldStopMoving)
		{
			StopMoving();
			IsMoved = true;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Moves the unit along slideDirection each frame. It stops when slideDuration runs out or the
	/// next position is not walkable.
	/// </summary>
	private void Sliding()
	{
		timeSinceStartSliding += Time.deltaTime;
		if (slideMode == 1 || slideMode == 2)
		{
			// faster and faster (1) or slower and slower (2)
			slideSpeed = slideFirstSpeed + timeSinceStartSliding * slideAcceleration;
		}

		Vector3 slideMotion = slideDirection * slideSpeed * Time.deltaTime;
		Vector3 estimatePos = myTransform.position + slideMotion;
		Vector2 estimateCoor = Map.GetApproximateCoordinate(estimatePos);
		// Ignoring obstacles makes every step count as walkable.
		bool isWalkable = Map.IsWalkable(estimateCoor.x, estimateCoor.y) || isIgnoringObstacle;
		if (ownerSide == 1 && !isWalkable)
		{
			isWalkable = Map.IsWalkable(estimateCoor.x, estimateCoor.y);
		}

		if (slideStuckPoint == Vector3.zero || (transform.position - (slideStuckPoint - Vector3.up * slideStuckPoint.y)).sqrMagnitude > 2)
		{
			if (isWalkable)
			{
				if (controller != null)
				{
					controller.Move(slideMotion);
				}
				else
				{
					Debug.LogError("Null controller");
				}
			}
		}

		slideDuration -= Time.deltaTime;
		// The step that would enter an unwalkable cell is not applied, so the unit stops just
		// short of it.
		if (slideDuration <= 0 || !isWalkable)
		{
			StopSliding();
		}
	}

	/// <summary>
	/// Ends a slide. It plays idle and pushes a floating controller down up to 10 units, where the
	/// CharacterController stops at the first collision. It then notifies the coordinate change,
	/// snaps a living unit to its cell's world position, and updates the occupancy table.
	/// </summary>
	private void StopSliding()
	{
		IsSliding = false;
		slideStuckPoint = Vector3.zero;

		CrossFadeAnimation(AnimationEnum.idle);
		if (controller != null && !controller.isGrounded)
		{
			controller.Move(10 * Vector3.down);
		}
		characterScript.OnChangeCoor(characterScript.CurrentCoor);
		if (!characterScript.IsDying && !characterScript.IsDied)
		{
			myTransform.position = Map.GetRealWorldPosition(characterScript.CurrentCoor);
		}
		GameModel.UpdateUnitByCoorDict(characterScript, characterScript.CurrentCoor);
	}
	
	/// <summary>
	/// Makes this unit ride along with another transform. The horizontal offset is widened by 1.5,
	/// so (1,0,2) becomes (1.5,0,3). The unit is parented to the transform, and Update then
	/// overwrites its position every frame.
	/// </summary>
	private void SlideTogether(Transform _followTransform, bool wouldPushOtherChar)
	{
		StopMoving();
		slideFollowTransform = _followTransform;
		followDistance = myTransform.position - _followTransform.position;
		followDistance.x *= 1.5f;
		followDistance.z *= 1.5f;
		transform.parent = _followTransform;
		isSlidingFollow = true;
		pushOtherChar = wouldPushOtherChar;
	}

	/// <summary>
	/// Starts a fall toward landPos, which Update runs through Droping until it lands.
	/// </summary>
	public void Drop(Vector3 landPos)
	{
		isDropping = true;
		lastTargetPos = landPos;
		timeSinceStartDropping = 0;
	}

	private void Droping(float _deltaTime)
	{
		timeSinceStartDropping += _deltaTime;
		// Each frame moves the unit by its speed (elapsed-time times gravity) times the frame time,
		// so the fall speeds up. The last step snaps to the landing point so it never sinks below it.
		Vector3 moveForecast = timeSinceStartDropping * Physics.gravity * _deltaTime;
		if (myTransform.position.y + moveForecast.y <= lastTargetPos.y)
		{
			// Landing snaps to the full landPos, including x and z, even though the fall itself
			// moves only along gravity.
			myTransform.position = lastTargetPos;
			isDropping = false;
		}
		else
		{
			myTransform.position += moveForecast;
		}
	}

	public void JumpTo(Vector2 targetCoor, float highestHeighFromTarget)
	{
		JumpTo(targetCoor, highestHeighFromTarget, false);
	}
	/// <summary>
	/// Sets up a ballistic jump. The launch speed is sqrt(2·g·h), where h is the apex height above
	/// the start, at least 0.25. Example: start and target at y 0 with highest 2 gives h 2, v ≈
	/// 6.32, apex after 0.632 s and a total time of about 0.885 s. CurrentCoor is set at take-off,
	/// so the logic already sees the unit at its destination.
	/// </summary>
	public void JumpTo(Vector2 targetCoor, float highestHeighFromTarget, bool _isBackFlipping)
	{
		Vector3 targetPos = Map.GetRealWorldPosition(targetCoor);

		isBackFlipping = _isBackFlipping;

		firstVelocity = Mathf.Sqrt(Mathf.Max(targetPos.y + highestHeighFromTarget - myTransform.position.y, 0.25f) * 2 * gravityForce);
		timeToReachHighestPos = firstVelocity / gravityForce;
		timeToReachTarget = timeToReachHighestPos * 1.4f;
		currentVelocity = firstVelocity;
		flyDuration = 0;
		lastTargetPos = tempMoveTarget = targetPos;
		jumpHorizontalDirection = (lastTargetPos - Vector3.up * lastTargetPos.y) - (transform.position - Vector3.up * transform.position.y);
		jumpHorizontalDirection.y = 0;
		jumpHorizontalDirection.Normalize();
		isJumping = true;
		characterScript.CurrentCoor = targetCoor;
	}

	/// <summary>
	/// Advances the jump one frame. The horizontal step is the remaining horizontal offset times
	/// frame time divided by remaining time, which closes the gap evenly. Vertical motion rises
	/// while apex time remains, then falls with speed growing with flight time. After the apex,
	/// landing happens within about 0.22 units, when time runs out, or at or below the landing
	/// height.
	/// </summary>
	private void Jumping(float _deltaTime)
	{
		flyDuration += _deltaTime;
		
		timeToReachTarget -= _deltaTime;

		bool isCollidedWithGround = false;

		if (timeToReachHighestPos <= 0)
		{
			if (myTransform.position.y <= lastTargetPos.y)
			{
				isCollidedWithGround = true;
			}
		}

		if (timeToReachHighestPos <= 0 && ((myTransform.position - lastTargetPos).sqrMagnitude <= 0.05f || timeToReachTarget <= 0
			|| isCollidedWithGround))
		{
			isJumping = false;
			myTransform.position = lastTargetPos;
			GameModel.UpdateUnitByCoorDict(characterScript, characterScript.CurrentCoor);
			return;
		}
		
		jumpHorizontalDirection = (lastTargetPos - Vector3.up * lastTargetPos.y) - (transform.position - Vector3.up * transform.position.y);
		horizontalMovement = jumpHorizontalDirection * _deltaTime / timeToReachTarget;
	                	
		Vector3 verticalMovement = Vector3.zero;
		if (timeToReachHighestPos > 0)
		{
			timeToReachHighestPos -= _deltaTime;
			currentVelocity = firstVelocity - gravityForce * flyDuration;
			verticalMovement = Vector3.up * currentVelocity * _deltaTime;
		}
		else
		{
			currentVelocity = gravityForce * (flyDuration - timeToReachHighestPos);
			verticalMovement = Vector3.down * currentVelocity * _deltaTime;
		}

		myTransform.position += horizontalMovement + verticalMovement;

		if (!isBackFlipping)
		{
			// A back flip turns the unit to face away from its travel direction.
			Utility.DampedRotate(10, horizontalMovement, gameObject);
		}
		else
		{
			Utility.DampedRotate(10, -horizontalMovement, gameObject);
		}
	}

	/// <summary>
	/// Plans with Idling as the after-move state, then aims at the first waypoint and tells the
	/// logic that movement started.
	/// </summary>
	public void SetMovePlan(Vector2 endCoor)
	{
		SetMovePlan(endCoor, CharacterState.Idling);
		SetMoveTarget();
		characterScript.StartMoving();
	}

	/// <summary>
	/// Only logs when the unit cannot move. The path is cut to FinalMovement steps: a 7-step path
	/// with FinalMovement 4 keeps its first 4 entries.
	/// </summary>
	public void SetMovePlan(Vector2 endCoor, CharacterState stateAfterMove)
	{
		if (characterScript.CanMove())
		{
			characterScript.OnStartMoving();
			LastMovePlan.Clear();
			movingDelay = 0;
			
			PlayAnimation(AnimationEnum.move);
			Vector2 startCoor = characterScript.CurrentCoor;

			if (startCoor != endCoor)
			{
				movePlan = AStar.MovePath(startCoor, endCoor);
				// A search that gives up returns null; the unit then has no steps to take.
				if (movePlan == null)
				{
					movePlan = new List<Vector2>();
				}
				if (movePlan.Count > characterScript.FinalMovement)
				{
					movePlan.RemoveRange((int)characterScript.FinalMovement, (int)(movePlan.Count - characterScript.FinalMovement));
				}

				if (characterScript.moveSoundType == MoveSoundType.Loop)
				{
					characterScript.PlayMoveSound();
				}
			}
		}
		else
		{
			Debug.Log("Cant move");
		}
	}

	/// <summary>
	/// The direction includes any height difference to the target and is normalised, so Moving's
	/// speed is measured along that slanted line.
	/// </summary>
	private void SetMoveTarget(Vector3 _target)
	{
		if (characterScript.CurrentHealth <= 0)
		{
			Debug.LogError("Move move move");
		}

		tempMoveTarget = _target;
		oldDirection = moveDirection;
		moveDirection = (tempMoveTarget - myTransform.position).normalized;
		IsMoving = true;
		
		characterScript.OnPreparingToMove();
		if (!isRolling && !IsSliding)
		{
			CrossFadeAnimation(AnimationEnum.move);
		}
	}
	/// <summary>
	/// With an empty plan, the current cell is added and the current position targeted. Moving then
	/// arrives on its next call, and ReachTarget pops the entry and stops.
	/// </summary>
	public void SetMoveTarget()
	{
		lastSqrDistanceToTarget = 1000;
		
		if (movePlan.Count > 0)
		{
			SetMoveTarget(Map.GetRealWorldPosition(movePlan[0]));
		}
		else
		{
			movePlan.Add(characterScript.CurrentCoor);
			SetMoveTarget(transform.position);
		}	
	}

	public void SlideTo(Vector3 targetPos)
	{
		SlideTo(targetPos, false);
	}

	public void SlideTo(Vector3 targetPos, bool ignoreObstacle)
	{
		SlideTo(targetPos, ignoreObstacle, 0);
	}

	/// <summary>
	/// Slides to target position with relative slide speed.
	/// </summary>
	/// <param name="slideSpeedMode">Slide speed mode, 
	///				0 : original slide speed, 
	///             1 : slide faster and faster, 
	///             2 : ngược lại</param>
	public void SlideTo(Vector3 targetPos, bool ignoreObstacle, int slideSpeedMode)
	{
		// Uses a base speed of 10, so a 5-unit slide lasts 0.5 s. The coordinate and occupancy
		// table move to the target at the start of the slide.
		slideMode = slideSpeedMode;
		Vector2 targetCoor = Map.GetApproximateWalkableCoordinate(targetPos);
		Vector3 slideDistance = targetPos - myTransform.position;
		Slide(slideDistance, 10, false, ignoreObstacle, slideSpeedMode);
		characterScript.CurrentCoor = targetCoor;
		GameModel.UpdateUnitByCoorDict(characterScript, characterScript.CurrentCoor);
	}
	
	/// <summary>
	/// Zeroes the height so slides stay horizontal. It sets duration to distance over speed. An
	/// unknown speed mode leaves slideSpeed at its previous value.
	/// </summary>
	private void Slide(Vector3 _slideMotion, float speed, bool _pushOtherChar, bool ignoreObstacle, int slideSpeedMode)
	{
		_slideMotion.y = 0;
		slideDirection = _slideMotion.normalized;
		float distance = _slideMotion.magnitude;
		slideDuration = distance / speed;
		switch (slideSpeedMode)
		{
			case 0:
				slideSpeed = speed;
				break;
			case 1:
				timeSinceStartSliding = 0;
				slideFirstSpeed = speed;
				slideAcceleration = 2;
				break;
			case 2:
				timeSinceStartSliding = 0;
				slideFirstSpeed = speed;
				slideAcceleration = -2;
				break;
		}
		IsSliding = true;
		isIgnoringObstacle = ignoreObstacle;
		pushOtherChar = _pushOtherChar;
	}
	
	/// <summary>
	/// Compared with the parameterless overload, this one restores the roll rotation, passes
	/// stateAfter to the logic, and plays idle at once instead of cross-fading. The loop sound is
	/// left running.
	/// </summary>
	public void StopMoving(CharacterState stateAfter)
	{
		MovePlan.Clear();
		IsMoving = false;
		
		if (isRolling)
		{
			isRolling = false;
			currentRollSpeed = firstRollSpeed;
			modelTransfom.localRotation = firstModelLocalRotation;
		}

		characterScript.StopMoving(stateAfter);
		if (modelAnimation != null)
		{
			PlayAnimation(AnimationEnum.idle);
		}
	}

	/// <summary>
	/// Stops any looping move sound over 0.5 s and clears the plan. The idle cross-fade follows
	/// CrossFadeAnimation's switching rule.
	/// </summary>
	public void StopMoving()
	{
		if (characterScript.moveSoundType == MoveSoundType.Loop)
		{
			SoundManager.StopLoopingClip("movesound" + characterNumber, 0.5f);
		}
		MovePlan.Clear();
		CrossFadeAnimation(AnimationEnum.idle);
		IsMoving = false;
		isRolling = false;
		currentRollSpeed = firstRollSpeed;

		characterScript.StopMoving();
	}

	private void OnDead()
	{
		CrossFadeAnimation(AnimationEnum.damaged);
	}
	
	public void ShowDamage(int _damage, int side, bool isBigText)
	{
		ShowDamage(_damage, side, isBigText, false);
	}

	/// <summary>
	/// Reflected damage wins over side. Side 0 shows enemy-caused damage, and every other side
	/// shows plain damage.
	/// </summary>
	public void ShowDamage(int _damage, int side, bool isBigText, bool isReflected)
	{
		if (isReflected)
		{
			ShowNotice(NoticeType.DAMAGE_BY_REFLECT, _damage.ToString(), isBigText);
		}
		else if (side == 0)
		{
			ShowNotice(NoticeType.DAMAGE_BY_ENEMY, _damage.ToString(), isBigText);
		}
		else
		{
			ShowNotice(NoticeType.DAMAGE, _damage.ToString(), isBigText);
		}
	}

	public void ShowNotice(NoticeType noticeType, string noticeString)
	{
		// Only this two-argument overload drops notices on Android and iPhone. ShowDamage calls
		// the three-argument overload, so damage numbers still appear there.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		ShowNotice(noticeType, noticeString, false);
	}
	
	public void ShowNotice(NoticeType noticeType, string noticeString, bool isBigText)
	{
		// At most 10 notices wait; extra ones are dropped.
		if (noticeList.Count < 10)
		{
			// ReallyShowNotice reads only the first character back as the type, so this encoding
			// works only for NoticeType values 0 to 9. Example: type 3 with key "abc" becomes
			// "3abc".
			noticeList.Add(((int)noticeType) + noticeString);	
			isBigTexts.Add(isBigText);
		}
	}
	
	private void ReallyShowNotice(string noticeString, bool isBigText)
	{
		NoticeType noticeType = (NoticeType)int.Parse(noticeString.Substring(0, 1));
		// The remainder after the type digit is looked up through StringGetter.Content before
		// display.
		string pureString = StringGetter.Content(noticeString.Substring(1, noticeString.Length - 1));
		if (noticeType == NoticeType.STATUS)
		{
			GamePresentation.ShowStatus(noticeType, myTransform.position + 2 * Vector3.up, pureString);
		}
		else
		{
			// Floating text spawns 2 units above the unit, tilted 45 degrees, and is destroyed
			// after 5 s. Big text doubles its scale.
			GameObject clone = (GameObject) Instantiate(Resources.Load(Common.headStatusPrefabsPath)
			                                            , myTransform.position + 2 * Vector3.up
			                      , Quaternion.Euler(45, 0, 0));
			Destroy(clone, 5);
			HeadStatus headStatus = clone.GetComponent<HeadStatus>();
			headStatus.noticeType = noticeType;
			headStatus.text = pureString;
			if (isBigText)
			{
				clone.transform.localScale *= 2;
			}
			headStatus.BeginShow();
		}
	}
	#endregion

	#region Animation

	public void PlayAnimation(AnimationEnum animationName)
	{
		// Switches immediately with Play, provided the clip exists and animation is not locked.
		if (!isAnimationLocked && modelAnimation[animationName.ToString()] != null)
		{
			currentAnimationName = animationName;
			lastAnimationName = currentAnimationName;
			modelAnimation.Play(currentAnimationName.ToString());
		}
	}
	
	public void CrossFadeAnimation(AnimationEnum animationName)
	{
		CrossFadeAnimation(animationName, 0.02f);
	}

	public void CrossFadeAnimation(AnimationEnum animationName, float fadeLength)
	{
		if (!isAnimationLocked && modelAnimation[animationName.ToString()] != null)
		{
			// Switches only when idle is playing, nothing is playing, or get_hit is requested
			// while moving. For example, while "move" plays, a request for "idle" is ignored.
			if (
				(animationName == AnimationEnum.get_hit && IsMoving)
				||
				modelAnimation.IsPlaying("idle") || !modelAnimation.isPlaying)
			{
				currentAnimationName = animationName;
				lastAnimationName = currentAnimationName;
				modelAnimation.CrossFade(animationName.ToString(), fadeLength);
			}	
		}
	}
	
	public void CrossFadeQueued(AnimationEnum animationName, float fadeLength)
	{
		if (!isAnimationLocked && modelAnimation[animationName.ToString()] != null)
		{
			modelAnimation.CrossFadeQueued(animationName.ToString(), fadeLength);
		}
	}
	
	public void PlayGetHitAnimation()
	{
		// The hit reaction is followed by idle, queued to start after it.
		CrossFadeAnimation(AnimationEnum.get_hit, 0.02f);
		CrossFadeQueued(AnimationEnum.idle, 0.2f);
	}

	public void SetAnimationSpeed(AnimationEnum clipName, float speed)
	{
		// The clip must exist; there is no check here.
		modelAnimation[clipName.ToString()].speed = speed;
	}

	/// <summary>
	/// Khóa hiển thị animation
	/// </summary>
	public void LockAnimation()
	{
		isAnimationLocked = true;
	}
	
	public void UnlockAnimation()
	{
		isAnimationLocked = false;
	}

	public float AnimationDuration(AnimationEnum animationName)
	{
		if (modelAnimation[animationName.ToString()] != null)
		{
			return modelAnimation[animationName.ToString()].length;
		}
		return 0;
	}
	
	private float CurrentAnimationNormalizedTime(AnimationEnum animationName)
	{
		// Fraction of the current loop: a normalised time of 2.4 gives 0.4.
		return modelAnimation[animationName.ToString()].normalizedTime % 1;
	}
	
	public void StopAnimation()
	{
		// Turning off playAutomatically keeps the stopped clip from restarting automatically.
		modelAnimation.playAutomatically = false;
		modelAnimation.Stop();
	}
	#endregion

	#region other effects
	public void RotateToTargetPosition(Vector3 targetPosition)
	{
		Vector3 dirVec = targetPosition - myTransform.position;
		dirVec.y = 0;
		// The turn is a signed angle built from a side sign and the unsigned angle. An exact
		// reversal is forced to 180. sTween receives it as a fraction of a full turn, so 90
		// degrees becomes 0.25.
		float direction = LeftRightTest.AngleDir(myTransform.forward, dirVec, Vector3.up);
		float angle = Vector3.Angle(myTransform.forward, dirVec);
		float result = direction * angle;
		if (Vector3.Angle(myTransform.forward, dirVec) == 180)
		{
			result = 180;
		}
		sTween.rotateBy(gameObject, 0.2f, 0, 0, result / 360, 0);
	}
	
	public Vector3 GetNearestHitBoxPos(Vector3 attackerPos)
	{
		// Ignores the attacker and returns this unit's own position with its height set to zero.
		return (myTransform.position - Vector3.up * myTransform.position.y);
	}
	// Effect that still remains when character is out of battle
	public void AddLongDurationEffectObj(Transform effectTransform, Transform parentTransform, Vector3 offset)
	{
		// Registering here lets the invisibility shift in Update move the effect. The parent
		// defaults to this unit, and a zero offset keeps the effect's current world position.
		effectAttachTransforms.Add(effectTransform);
		if (parentTransform == null)
		{
			parentTransform = myTransform;
		}
		effectTransform.parent = parentTransform;
		if (offset != Vector3.zero)
		{
			effectTransform.position = parentTransform.position + offset;
		}
	}

	public void RemoveLogDurationEffectObj(Transform effectTransform)
	{
		// Only unregisters the transform; it stays parented where it was.
		effectAttachTransforms.Remove(effectTransform);
	}

	public void Break(Color particleColor)
	{
		StartCoroutine(IEBreak(particleColor));
	}

	/// <summary>
	/// Schedules this object's destruction in 0.1 s and captures position and direction beforehand.
	/// After 0.05 s it spawns a tinted death particle facing away from the last attacker, or
	/// backward if there is none.
	/// </summary>
	IEnumerator IEBreak(Color particleColor)
	{
		Destroy(gameObject, 0.1f);

		Vector3 effectPos = myTransform.position + Vector3.up;
		Vector3 effectForward = -myTransform.forward;
		if (characterScript.LastAttacker != null)
		{
			effectForward = transform.position - characterScript.LastAttacker.characterObject.transform.position;
		}
		
		yield return new WaitForSeconds(0.05f);
		
		GameObject dieParticle = EffectManager.ShowEffect(GraphicalEffect.DieEffect, effectPos, 3);
		dieParticle.transform.forward = effectForward;
		dieParticle.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", particleColor);
		
		SoundManager.PlayClipEnum(SoundClipEnum.destroyed);
	}
	public void BounceColor(Color newColor)
	{
		if (!isBouncingColor)
		{
			isBouncingColor = true;
			for (int i=0; i<rendererTransforms.Length; i++)
			{
				// Each renderer object gets a named, 0.5 s ping-pong colour loop, which
				// StopBounceColor stops by that name.
				Hashtable table = new Hashtable();
				table.Add("color", newColor);
				table.Add("time", 0.5f);
				table.Add("looptype", iTween.LoopType.pingPong);
				table.Add("name", "bounceColor");
				iTween.ColorTo(rendererTransforms[i].gameObject, table);
			}
		}
	}

	public void StopBounceColor()
	{
		isBouncingColor = false;
		for (int i=0; i<rendererTransforms.Length; i++)
		{
			iTween.StopByName(rendererTransforms[i].gameObject, "bounceColor");
		}
	}

	/// <summary>
	/// Spawns a 7 s revive effect with a completion callback. For side 0 it stops camera following,
	/// then lifts the unit 100 units up until the callback places it.
	/// </summary>
	public void PlayReviveEffect()
	{
		GameObject reviveEffect = EffectManager.ShowEffect(GraphicalEffect.Revive, myTransform.position, 7);
		reviveEffect.GetComponentInChildren<ReviveEffect>().Init(new ReviveEffect.DoneEffectCallback(ReviveEffectDone));
		
		if (ownerSide == 0)
		{
			CameraControl.currentCamera.StopFollowingUnit();
		}
		myTransform.position += 100f * Vector3.up;
	}

	private void ReviveEffectDone(float functionDuration, Vector3 position)
	{
		StartCoroutine(IEReviveEffectDone(functionDuration, position));
	}

	/// <summary>
	/// Places the unit at once, waits functionDuration, then completes the revive in the logic and
	/// resumes camera following for side 0.
	/// </summary>
	private IEnumerator IEReviveEffectDone(float functionDuration, Vector3 position)
	{
		myTransform.position = position;
		yield return new WaitForSeconds(functionDuration);
		characterScript.ReviveDone();
		if (ownerSide == 0)
		{
			CameraControl.currentCamera.FollowUnit(myTransform, 0f);
		}
	}

	public void OnRegenOutsideBattle()
	{
		// The flag keeps a second effect from spawning. The effect's 9999 s lifetime keeps it
		// alive until OnNotRegenOutsideBattle turns emission off and hides it over 0.5 s.
		if (!isShowingRegenEffect)
		{
			isShowingRegenEffect = true;
			regenOutsideEffect = EffectManager.ShowEffect(GraphicalEffect.WaterReplan, myTransform.position, 9999f);
			ParticleSystem[] particles = regenOutsideEffect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.enableEmission = true;
			}
			regenOutsideEffect.transform.parent = myTransform;
		}
	}

	public void OnNotRegenOutsideBattle()
	{
		if (isShowingRegenEffect)
		{
			isShowingRegenEffect = false;
			ParticleSystem[] particles = regenOutsideEffect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.enableEmission = false;
			}
			EffectManager.Hide(regenOutsideEffect, 0.5f);
		}
	}
	#endregion
}
