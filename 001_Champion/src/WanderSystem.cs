/*
 * Moves one boxer around the ring relative to the opponent each frame, driven by curState, which
 * is either free wandering or a forced move. Free wandering keeps the pair between minDistance and
 * maxDistance, stepping back, closing in or picking a random heading every few seconds; forced
 * moves come from Move, HitMove and the clinch calls. Collisions record which side of the boxer
 * was touched, and that side, or the opponent's ring-contact side, blocks movement toward it. Most
 * entry points also record a replay event, and mega punches hold movement until released.
 */
using UnityEngine;
using System;

public class WanderSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
	/// <summary>
	/// MOVE, the clinch states and the hit states count as forced moves, which Update runs even
	/// outside wandering or a round.
	/// </summary>
	public enum eState
	{
		STOP,
		MOVE_FRONT,
		MOVE_BACK,

		MOVE_RANDOMLY,
		MOVE,
		CLINCH_MOVE,
		CLINCH_MOVE_END,

		HIT_MOVE_BACK,
		HIT_MOVE_FRONT,
	};

	public enum CollisionDirection
	{
		Invalid,
		Front,
		Back,
		Left,
		Right,
	};

	protected bool _isCollision = false;

	/// <summary>
	/// Seconds between random heading changes in MoveRandomly.
	/// </summary>
	protected float _moveDirChangeInterval = 3f;

	/// <summary>
	/// Upper bound for random speeds and the fixed speed of hit and clinch-end moves.
	/// </summary>
	protected float _maxSpeed = 10f;

	/// <summary>
	/// Travel limit of a hit move, measured in Update as the straight-line distance from
	/// hitMoveInitPos.
	/// </summary>
	protected float hitMoveDist = 0f;

	protected Vector3 hitMoveInitPos = Vector3.zero;

	protected eState curState;

	protected CollisionDirection _collisionDir = CollisionDirection.Invalid;

	/// <summary>
	/// Contacts currently counted, kept within 0..4; two or more make default wandering close in.
	/// </summary>
	protected int collisionCount = 0;

	/// <summary>
	/// Time when default wandering may pick a new random heading; Move pushes it past the forced
	/// duration.
	/// </summary>
	protected float nextUpdateTime;

	protected float _moveSpeed;

	protected Vector3 _moveDir = Vector3.zero;

	/// <summary>
	/// When false, MoveRandomly stops the boxer instead of choosing a heading.
	/// </summary>
	protected bool randomMove = false;

	/// <summary>
	/// While true, Update does nothing; set on reaching clinch range and on mega punch start,
	/// cleared by Stop, StopClinchMove and mega punch end or stop.
	/// </summary>
	protected bool movingHold = false;

	protected WanderSystem _opponentWanderSystem = null;

	protected WanderSystem opponentWanderSystem
	{
		get
		{
			if (_opponentWanderSystem == null)
			{
				// Looked up once and cached, so an opponent must exist at the first read.
				_opponentWanderSystem = opponent.GetCharacterComponent<WanderSystem>() as WanderSystem;
			}

			return _opponentWanderSystem;
		}
	}

	/// <summary>
	/// x holds the minimum and y the maximum, both compared with squared distances in Update.
	/// </summary>
	protected Nullable<Vector2> minmaxDistance;

	public WanderSystem(Character c) :
		base(c)
	{
		if (MonoSingleton<Constants>.instance != null && 
			MonoSingleton<Constants>.instance != null)
		{
			// Otherwise random movement stays off.
			randomMove = MonoSingleton<Constants>.instance.moveRandomly;
		}
	}

    public CollisionDirection collisionDir
	{
		get
		{
			return _collisionDir;
		}
		protected set
		{
			_collisionDir = value;
		}
	}

	public bool isCollision
	{
		get
		{
			return _isCollision;
		}

        private set 
        {
            _isCollision = value;
        }
	}

	protected bool forceMove
	{
		get
		{
			return curState == eState.MOVE ||
				curState == eState.CLINCH_MOVE ||
				curState == eState.CLINCH_MOVE_END ||
				curState == eState.HIT_MOVE_FRONT ||
				curState == eState.HIT_MOVE_BACK;
		}
	}

	public float moveSpeed
	{
		get
		{
			return _moveSpeed;
		}

		protected set
		{
			_moveSpeed = value;
		}
	}

	public float minDistance 
	{
		get 
		{
			// Filled on first read; reading Value while it is still empty throws
			// InvalidOperationException, so Constants must exist by then.
			if (!minmaxDistance.HasValue)
			{
				if (MonoSingleton<Constants>.instance != null)
					minmaxDistance = new Vector2(MonoSingleton<Constants>.instance.DistanceBoxersMin, MonoSingleton<Constants>.instance.DistanceBoxersMax);
			}

			return minmaxDistance.Value.x;
		}
	}

	public float maxDistance
	{
		get 
		{
			if (!minmaxDistance.HasValue)
			{
				if (MonoSingleton<Constants>.instance != null)
					minmaxDistance = new Vector2(MonoSingleton<Constants>.instance.DistanceBoxersMin, MonoSingleton<Constants>.instance.DistanceBoxersMax);
			}

			return minmaxDistance.Value.y;
		}
	}

	/// <summary>
	/// SetActive(false) makes Update return without moving.
	/// </summary>
	bool use = true;
	public void SetActive(bool active)
	{
		use = active;
	}

	public override bool enabled
	{
		get
		{
            // Update also needs a round in progress unless a forced move is running.
            return wandering || forceMove;
		}
	}

    protected bool wandering
    {
        get
        {
            return target != null && target.wandering;
        }
    }

	protected Character opponent
	{
		get
		{
			return GameManager.GetOpponent(this.target);
		}
	}

	protected Vector3 moveDir
	{
		get
		{
			return _moveDir;
		}

		set
		{
			// Flattened to the ground plane; the length is not renormalised.
			_moveDir =  new Vector3(value.x, 0, value.z);
		}
	}

	public override void Reset()
	{
		curState = eState.STOP;
		moveSpeed = 0f;
		hitMoveDist = 0f;
		movingHold = false;
		isCollision = false;
		collisionCount = 0;
		collisionDir = CollisionDirection.Invalid;
		moveDir = Vector3.zero;
		hitMoveInitPos = Vector3.zero;

		// Reset puts the boxer to sleep; round start and resume after a down wake it.
		target.SleepBoxer(true);

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSetMovingHold(GameTime.totalTime, GameManager.IsPlayer(target), false));
	}

	public override void Update()
	{
		if (!GameManager.rounding && !forceMove)
			return;

		if (!enabled || movingHold || !use) return;

		if (opponent == null)
			return;

		Vector3 opPosition = opponent.TM.position;
		Vector3 myPosition = this.target.TM.position;
		Vector3 offset = opPosition - myPosition;
		// Squared distance; the clinch, minimum and maximum thresholds below are all compared
		// against this value.
		float curDistance = offset.sqrMagnitude;

		// In clinch range the boxer freezes until StopClinchMove clears movingHold.
		if (curState == eState.CLINCH_MOVE && curDistance <= MonoSingleton<Constants>.instance.DistanceClinchState)
		{
			movingHold = true;
			return;
		}

        // Backing away after a clinch goes on until the squared distance reaches maxDistance minus
        // 100, then hands over to MOVE at a random speed, or stops if the round is over.
        if (curState == eState.CLINCH_MOVE_END && curDistance >= maxDistance - 100f)
        {
			if (!GameManager.rounding)
            {
                Stop();
                return;
            }

			curState = eState.MOVE;
			moveSpeed = UnityEngine.Random.value * _maxSpeed;
		}

		switch (curState)
		{
			case eState.CLINCH_MOVE:
				{
					moveDir = offset.normalized;
					// Speed is the squared distance capped at 40, so it only drops once the
					// squared distance falls below 40.
					moveSpeed = offset.sqrMagnitude > 40 ? 40 : offset.sqrMagnitude;
				}
				break;
			case eState.CLINCH_MOVE_END:
			case eState.HIT_MOVE_BACK:
				{
					moveDir = -offset.normalized;
					moveSpeed = _maxSpeed;
				}
				break;
			case eState.HIT_MOVE_FRONT:
				{
					moveDir = offset.normalized;
					moveSpeed = _maxSpeed;
				}
				break;
			// In MOVE state MoveBack and MoveFront only bend the current heading; in the free
			// states they switch to MOVE_BACK or MOVE_FRONT once and keep that until the state
			// changes.
			default:
				{
					// Move
					if (curDistance < minDistance)
					{
						MoveBack(offset);
					}
					else if (curDistance > maxDistance || collisionCount >= 2 || collisionDir == CollisionDirection.Back)
					{
						MoveFront(offset);
					}
					else if (Time.time >= nextUpdateTime)
					{
						MoveRandomly();
					}
				}
				break;
		}

		Vector3 position = moveDir * moveSpeed * Time.deltaTime;

		if (curState == eState.CLINCH_MOVE)
		{
			Vector3 fwd = target.TM.position + position;
			float opdist = (opPosition - fwd).sqrMagnitude;
			// If this step would end inside clinch range, it is cut to a tenth of the speed.
			if (opdist <= MonoSingleton<Constants>.instance.DistanceClinchState)
			{
				position = moveDir * (moveSpeed /10) * Time.deltaTime;
			}
		}
		else if (curState == eState.HIT_MOVE_FRONT || curState == eState.HIT_MOVE_BACK)
		{
			// True distance, not squared; with hitMoveDist 0, as for attack types other than Jab,
			// Hook and Uppercut, this holds on the first frame and the hit move ends at once.
			float dist = Vector3.Distance(hitMoveInitPos, myPosition);
			if (dist >= hitMoveDist || curDistance < minDistance)
			{
				Stop();
				return;
			}
		}

        target.TM.Translate(position);
	}

	float GetHitMoveOffsetDist(bool isHitter)
	{
		// The hitter's own attack sets the distance when this boxer struck, the opponent's attack
		// when it was struck.
		Character c = isHitter ? target : opponent;
		if (c != null && c.curAttack != null)
		{
			switch (c.curAttack.type)
			{
				case AttackType.Jab:
					{
						return MonoSingleton<Constants>.instance._JabHitMoveOffsetDist;
					}
				case AttackType.Hook:
					{
						return MonoSingleton<Constants>.instance._HookHitMoveOffsetDist;
					}
				case AttackType.Uppercut:
					{
						return MonoSingleton<Constants>.instance._UpperHitMoveOffsetDist;
					}
			}
		}

		return 0f;
	}

	protected void MoveBack(Vector3 offset)
	{
		if (curState == eState.MOVE_BACK)
			return;

		// Touching something behind blocks any retreat.
		if (collisionCount > 0 && collisionDir == CollisionDirection.Back)
		{
			return;
		}

		if (forceMove)
		{
			// Blending, e.g. heading (1,0,0) with offset direction (0,0,1) gives (1,0,−1),
			// normalised to about (0.71,0,−0.71).
			moveDir = (moveDir - offset.normalized).normalized;
		}
		else
		{
			moveDir = -offset.normalized;
			moveSpeed = UnityEngine.Random.value * _maxSpeed;
			curState = eState.MOVE_BACK;
		}
	}

	protected void MoveFront(Vector3 offset)
	{
		if (curState == eState.MOVE_FRONT)
			return;

		if (forceMove)
		{
			moveDir = (moveDir + offset.normalized).normalized;
		}
		else
		{
			moveDir =  offset.normalized;
			moveSpeed = UnityEngine.Random.value * _maxSpeed;
			curState = eState.MOVE_FRONT;
		}
	}

	/// <summary>
	/// Move in the specified direction at the given speed for the given duration.
	/// </summary>
	/// <param name="dir">Dir.</param>
	/// <param name="speed">Speed.</param>
	/// <param name="duration">Duration.</param>
	public void Move(Vector3 dir, float speed, float duration)
	{
		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventMove(GameTime.totalTime, GameManager.IsPlayer(target), dir, speed, duration));

		// Update's random branch waits until duration has passed, which is when MoveRandomly can
		// replace this MOVE.
		nextUpdateTime = Time.time + duration;

		// Stops when in contact on the left while on the left side, or when the recorded collision
		// side is Right while on the right side.
		if ((isCollision && collisionDir == CollisionDirection.Left && target.curSide == SideType.Left) ||
			(collisionDir == CollisionDirection.Right && target.curSide == SideType.Right) )
		{
			Stop();
			return;
		}

		if (CheckRestrictMoving(dir))
			return;

		curState = eState.MOVE;
		moveDir = dir.normalized;
		moveSpeed = speed;
	}

	protected bool CheckRestrictMoving(Vector3 movingDir)
	{
		if (opponent != null)
		{
			if (opponentWanderSystem != null && 
				opponent.wasRingCollision)
			{
				// The move direction is classified against the opponent's facing and compared with
				// the side the opponent's own collision recorded; a match stops this boxer and
				// blocks the move.
				CollisionDirection dir = GetCollisionDirection(opponent.TM.forward, movingDir.normalized);
				if (dir == opponentWanderSystem.collisionDir)
				{
					Stop();
					return true;
				}
			}
		}

		return false;
	}

	public void HitMove(bool isHitter)
	{
		float offsetDist = GetHitMoveOffsetDist(isHitter);
		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventHitMove(GameTime.totalTime, GameManager.IsPlayer(target), isHitter, offsetDist));

		// Touching something behind skips the hit move, though its replay event is already
		// recorded.
		if (collisionCount > 0 && 
			collisionDir == CollisionDirection.Back)
		{
			return;
		}

		curState = isHitter ? eState.HIT_MOVE_FRONT : eState.HIT_MOVE_BACK;
		hitMoveInitPos = target.TM.position;
		hitMoveDist = offsetDist;
	}

	public bool CheckHitMove()
	{
		return curState == eState.HIT_MOVE_FRONT || curState == eState.HIT_MOVE_BACK;
	}

	public void StartClinchMove()
	{
		curState = eState.CLINCH_MOVE;

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventStartClinchMove(GameTime.totalTime, GameManager.IsPlayer(target)));
	}

	public void StopClinchMove()
	{
		Stop();

		movingHold = false;
		// Set after Stop, which would leave STOP, so Update backs away from the opponent next.
		curState = eState.CLINCH_MOVE_END;

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventStopClinchMove(GameTime.totalTime, GameManager.IsPlayer(target)));
	}

	public void MoveRandomly()
	{
		if (!randomMove)
		{
			Stop();
			// With random movement off, the random branch stays disabled until Move sets a new
			// time.
			nextUpdateTime = float.MaxValue;
			return;
		}

		moveDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		nextUpdateTime = Time.time + _moveDirChangeInterval;

		if (isCollision)
		{
			// A heading into the side already in contact stops the boxer instead.
			CollisionDirection dir = GetCollisionDirection(target.TM.forward, moveDir.normalized);
			if (collisionDir == dir)
			{
				Stop();
				return;
			}
		}

		if (CheckRestrictMoving(moveDir))
			return;

		curState = eState.MOVE_RANDOMLY;
		moveSpeed = UnityEngine.Random.value * _maxSpeed;
	}

	protected CollisionDirection GetCollisionDirection(Vector3 fwd, Vector3 targetDir)
	{
		float angle = GetDegree(fwd, targetDir);

		// Four 90-degree sectors around fwd: Front [315,45), Right [45,135), Back [135,225), Left
		// otherwise; facing +z, a +x direction measures 90 (Right) and −x measures 270 (Left).
		if (angle >= 315f || angle < 45f)
		{
			return CollisionDirection.Front;
		}
		else if (angle >= 45f && angle < 135f)
		{
			return CollisionDirection.Right;
		}
		else if (angle >= 135f && angle < 225f)
		{
			return CollisionDirection.Back;
		}
		else
		{
			return CollisionDirection.Left;
		}
	}

	protected float GetDegree(Vector3 fwd, Vector3 targetDir)	//실제각
	{
		float angle = Vector3.Angle(fwd, targetDir);

		// Vector3.Angle is unsigned 0..180, so directions to the left of fwd map to 360 minus the
		// angle; results just under 360 fold to slightly below 0, which still counts as Front.
		if (GetAngleDir(fwd, targetDir) == -1)
		{
			angle = 360f - angle;

			if (angle > 359.999f)
			{
				angle -= 360f;
			}
		}

		return angle;
	}

	protected int GetAngleDir(Vector3 fwd, Vector3 targetDir)
	{
		float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), Vector3.up);
		if (dir > 0f)
		{
			return 1;
		}
		else if (dir < 0f)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	protected void LookAtOpponent()
	{
		if (target.TM == null || opponent.TM == null)
			return;

		target.TM.LookAt(opponent.TM);
	}

	public override void Stop()
	{
		curState = eState.STOP;
		moveDir = Vector3.zero;
		hitMoveInitPos = Vector3.zero;
		moveSpeed = 0f;
		hitMoveDist = 0f;
		movingHold = false;

		// Every Stop also records the movement hold as released.
		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSetMovingHold(GameTime.totalTime, GameManager.IsPlayer(target), false));
	}

	public void StopAll()
	{
		Stop();

		// The opponent's movement is stopped as well.
		if (opponentWanderSystem != null)
			opponentWanderSystem.Stop();
	}

	public override void OnCollisionEnter(Collision collision)
	{
		StopAll();

		// The side is taken from the point of contact.
		collisionDir = GetCollisionDirection(target.TM.forward, Vector3.ProjectOnPlane(collision.contacts[0].point - target.TM.position, Vector3.up));
		// Exit lowers the count and clears the side on any contact ending, so with two overlapping
		// contacts the side becomes Invalid as soon as either ends.
		collisionCount = Mathf.Clamp(collisionCount + 1, 0, 4);
        isCollision = true;
	}

	public override void OnCollisionExit(Collision collision)
	{
	    isCollision = false;
        collisionDir = CollisionDirection.Invalid;
        collisionCount = Mathf.Clamp(collisionCount - 1, 0, 4);
	}

	public override void OnAttackResult(AttackResult result)
	{
		// A hit while this boxer is groggy turns it to face the opponent.
		if (result.isHit && target.isGroggy)
		{
			LookAtOpponent();
		}
	}

	public void OnRoundEnd()
	{
		Reset();
	}

	public override void OnMegaPunchStart(Character hitter)
	{
		// Both boxers stop, this one faces the opponent, and it holds until OnMegaPunchEnd or
		// OnMegaPunchStop.
		StopAll();

		LookAtOpponent();

		movingHold = true;

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSetMovingHold(GameTime.totalTime, GameManager.IsPlayer(target), true));
	}

	public override void OnMegaPunchEnd(Character hitter)
	{
		movingHold = false;

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSetMovingHold(GameTime.totalTime, GameManager.IsPlayer(target), false));
	}

	public override void OnMegaPunchStop(Character hitter)
	{
		movingHold = false;

		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventSetMovingHold(GameTime.totalTime, GameManager.IsPlayer(target), false));
	}

	// RoundEventHandler
	public void OnRoundStart()
	{
		target.SleepBoxer(false);
	}

	public void OnRoundResumeAfterDown()
	{
		target.SleepBoxer(false);
	}

	public void OnStartGame(Evdebex.MatchRound.MatchType type)
	{
	}

	public void OnEndGame()
	{
		// Game end resets like round end; game start needs nothing.
		Reset();
	}
}
