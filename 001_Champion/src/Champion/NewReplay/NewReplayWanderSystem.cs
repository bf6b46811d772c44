/*
 * Moves one boxer around the ring each real-time frame during replay. UpdateRealTime takes the
 * vector to the opponent and picks a direction and speed from the current state. Free wandering
 * keeps the gap between the min and max distances by backing off or closing in, and otherwise
 * picks a random direction every few seconds. Replay events set forced states (Move, clinch,
 * clinch end, hit move) that drive direct paths instead. Collision callbacks record which side of
 * the boxer touches something, and that side, along with the paired opponent system set through
 * SetOpponentWanderSystem, is used to stop moves into it.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    public class NewReplayWanderSystem
    {
        /// <summary>
        /// STOP and the three MOVE_ variants come from wandering. MOVE, the CLINCH states and the
        /// HIT_MOVE states are set by replay events and count as forced moves.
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
            HIT_MOVE_FRONT
        }
        /// <summary>
        /// The side of a contact relative to the boxer's forward direction, in 90-degree sectors as
        /// computed by GetCollisionDirection.
        /// </summary>
        public enum CollisionDirection
        {
            Invalid,
            Front,
            Back,
            Left,
            Right
        }

        private Character target;
        private Character opponent;

        /// <summary>
        /// True between OnCollisionEnter and OnCollisionExit.
        /// </summary>
        protected bool isCollision;
        /// <summary>
        /// How far a hit move may travel, measured from hitMoveInitPos.
        /// </summary>
        protected float hitMoveDist;
        protected eState curState;

        public CollisionDirection collisionDir;
        /// <summary>
        /// Kept between 0 and 4. A value of 2 or more makes free wandering push toward the
        /// opponent.
        /// </summary>
        protected int collisionCount;
        /// <summary>
        /// Once Time.time passes this value, free wandering picks a new random direction. Move also
        /// pushes it forward by its duration.
        /// </summary>
        protected float nextUpdateTime;

        protected Vector3 hitMoveInitPos = Vector3.zero;
        protected float moveSpeed;
        protected Vector3 _moveDir = Vector3.zero;
        protected bool movingHold;

        protected float _moveDirChangeInterval = 3.0f;
        /// <summary>
        /// Random speeds fall between 0 and this value. Hit moves and the clinch exit use it in
        /// full.
        /// </summary>
        protected float _maxSpeed = 10.0f;
        protected bool wandering;

        protected NewReplayWanderSystem opponentWanderSystem;

        /// <summary>
        /// True for the states set by replay events. In these states MoveBack and MoveFront blend
        /// directions instead of replacing state and speed.
        /// </summary>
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
        /// <summary>
        /// When this is false, UpdateRealTime only turns the boxer to face the opponent.
        /// </summary>
        public bool enabled
        {
            get
            {
                return wandering || forceMove;
            }
        }

        /// <summary>
        /// Read lazily from Constants on first access to either property and then cached, with x as
        /// the min distance and y as the max. Both are compared against squared distances in
        /// UpdateRealTime.
        /// </summary>
        protected System.Nullable<Vector2> minmaxDistance;
        public float minDistance
        {
            get
            {
                if (!minmaxDistance.HasValue)
                {
                    if (MonoSingleton<Constants>.instance != null)
                    {
                        minmaxDistance = new Vector2(MonoSingleton<Constants>.instance.DistanceBoxersMin, MonoSingleton<Constants>.instance.DistanceBoxersMax);
                    }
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
                    {
                        minmaxDistance = new Vector2(MonoSingleton<Constants>.instance.DistanceBoxersMin, MonoSingleton<Constants>.instance.DistanceBoxersMax);
                    }
                }

                return minmaxDistance.Value.y;
            }
        }

        /// <summary>
        /// The setter drops the y component so motion stays on the ground plane. For example (1, 2,
        /// 3) is stored as (1, 0, 3), without renormalizing.
        /// </summary>
        protected Vector3 moveDir
        {
            get
            {
                return _moveDir;
            }
            set
            {
                _moveDir = new Vector3(value.x, 0, value.z);
            }
        }

        /// <summary>
        /// The opponent is looked up once here, and wandering starts enabled.
        /// </summary>
        public NewReplayWanderSystem(Character target)
        {
            this.target = target;
            opponent = GameManager.GetOpponent(target);

            this.wandering = true;
        }

        public void SetOpponentWanderSystem(NewReplayWanderSystem wanderSystem)
        {
            opponentWanderSystem = wanderSystem;
        }

        /// <summary>
        /// Both the paused flag and movingHold return before any turning, so a held boxer keeps its
        /// current facing.
        /// </summary>
        public void UpdateRealTime(float deltaRealTime, bool paused)
        {
            if (paused)
            {
                return;
            }

            if (movingHold)
            {
                return;
            }

            if (enabled == false)
            {
                target.TM.LookAt(opponent.TM);
                return;
            }

            Vector3 oppsoitePos = opponent.TM.position; 
            Vector3 posSelf = target.TM.position;

            Vector3 offset = oppsoitePos - posSelf;
            float offset_sqr = offset.sqrMagnitude;

            // Once a clinch approach gets within the clinch distance (squared), the boxer freezes
            // until movingHold is cleared by SetMovingHold, Stop or StopClinchMove.
            if (curState == eState.CLINCH_MOVE && offset_sqr <= MonoSingleton<Constants>.instance.DistanceClinchState)
            {
                movingHold = true;
                return;
            }

            // During the clinch exit, the boxer backs off until the squared gap reaches
            // maxDistance minus 100. Outside a round it then stops; inside a round it switches to
            // MOVE at a random speed.
            if (curState == eState.CLINCH_MOVE_END && offset_sqr >= (maxDistance - 100f))
            {
                if (GameManager.rounding == false)
                {
                    Stop(); return;
                }
                else
                {
                    curState = eState.MOVE;
                    moveSpeed = Random.value * _maxSpeed;
                }
            }

            switch (curState)
            {
                case eState.CLINCH_MOVE:
                    moveDir = offset.normalized;
                    // The approach speed is the squared gap capped at 40, so it slows down near
                    // the opponent. A squared gap of 25 gives speed 25, and 90 gives 40.
                    moveSpeed = offset.sqrMagnitude > 40 ? 40 : offset.sqrMagnitude;
                    break;

                case eState.CLINCH_MOVE_END:
                case eState.HIT_MOVE_BACK:
                    moveDir = -offset.normalized;
                    moveSpeed = _maxSpeed;
                    break;

                case eState.HIT_MOVE_FRONT:
                    moveDir = offset.normalized;
                    moveSpeed = _maxSpeed;
                    break;

                // This branch covers wandering and MOVE. Too close means backing off first, even
                // in MOVE.
                default:
                    if (offset_sqr < minDistance)
                    {
                        MoveBack(offset);
                        break;
                    }

                    // Being too far, touching something twice or more, or touching something
                    // behind all push the boxer toward the opponent.
                    if (offset_sqr > maxDistance ||
                        collisionCount >= 2 ||
                        collisionDir == CollisionDirection.Back)
                    {
                        MoveFront(offset);
                        break;
                    }

                    // Otherwise the random direction is only replaced after the interval has
                    // passed, so the boxer keeps its course in between.
                    if (Time.time >= nextUpdateTime)
                    {
                        MoveRandomly();
                    }
                    break;
            }

            // The step is scaled by real elapsed time, not by game time.
            Vector3 delta = moveDir * moveSpeed * deltaRealTime;

            // If this step would bring a clinch approach into clinch distance, speed is cut to a
            // tenth for this frame, so the boxer closes in gradually.
            if (curState == eState.CLINCH_MOVE)
            {
                Vector3 targetPosition = target.TM.position + delta;
                float offset_new_sqr = (oppsoitePos - targetPosition).sqrMagnitude;
                if (offset_new_sqr <= MonoSingleton<Constants>.instance.DistanceClinchState)
                {
                    delta = moveDir * (moveSpeed / 10f) * deltaRealTime;
                }
            }
            else if (curState == eState.HIT_MOVE_FRONT || curState == eState.HIT_MOVE_BACK)
            {
                // A hit move ends once the boxer has travelled hitMoveDist from where it started,
                // or the squared gap falls below the min distance. Stop then returns before any
                // translation.
                float dist = Vector3.Distance(hitMoveInitPos, posSelf);
                if (dist >= hitMoveDist || offset_sqr < minDistance)
                {
                    Stop();
                    return;
                }
            }

            // The move is in world space, followed by turning to face the opponent.
            target.TM.Translate(delta, Space.World);
            target.TM.LookAt(opponent.TM);
        }

        /// <summary>
        /// Clears the movement state and the clinch hold but leaves the wandering flag as it is, so
        /// free wandering resumes on the next update.
        /// </summary>
        public void Stop()
        {
            curState = eState.STOP;
            moveDir = Vector3.zero;

            hitMoveInitPos = Vector3.zero;
            moveSpeed = 0;
            hitMoveDist = 0;

            movingHold = false;
        }

        /// <summary>
        /// Does nothing if already backing away or if touching something behind. In a forced state
        /// it bends the current direction away from the opponent and keeps state and speed;
        /// otherwise it starts a fresh back-off at a random speed.
        /// </summary>
        protected void MoveBack(Vector3 offset)
        {
            if (curState == eState.MOVE_BACK)
            {
                return;
            }

            if (collisionCount > 0 && collisionDir == CollisionDirection.Back)
            {
                return;
            }

            if (forceMove)
            {
                moveDir = (moveDir - offset.normalized).normalized;
            }
            else
            {
                moveDir = -offset.normalized;
                moveSpeed = Random.value * _maxSpeed;
                curState = eState.MOVE_BACK;
            }
        }

        /// <summary>
        /// Mirrors MoveBack but toward the opponent, without the collision check.
        /// </summary>
        protected void MoveFront(Vector3 offset)
        {
            if (curState == eState.MOVE_FRONT)
            {
                return;
            }

            if (forceMove)
            {
                moveDir = (moveDir + offset.normalized).normalized;
            }
            else
            {
                moveDir = offset.normalized;
                moveSpeed = Random.value * _maxSpeed;
                curState = eState.MOVE_FRONT;
            }
        }

        /// <summary>
        /// Picks x and z each in the range -1 to 1 and resets the timer before checking collisions.
        /// A rejected direction therefore still waits a full interval before the next attempt.
        /// </summary>
        public void MoveRandomly()
        {
            moveDir = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
            nextUpdateTime = Time.time + _moveDirChangeInterval;

            // A random direction that points at the side currently touching something stops the
            // boxer instead.
            if (isCollision)
            {
                CollisionDirection tDir = GetCollisionDirection(target.TM.forward, moveDir.normalized);
                if (collisionDir == tDir)
                {
                    Stop(); return;
                }
            }

            if (CheckRestrictMoving(moveDir))
            {
                return;
            }

            curState = eState.MOVE_RANDOMLY;
            moveSpeed = Random.value * _maxSpeed;
        }

        /// <summary>
        /// Splits the clockwise angle from forward into four sectors: Front below 45 or from 315,
        /// Right from 45 to below 135, Back from 135 to below 225, and Left otherwise. For example,
        /// a direction straight to the right measures 90 and gives Right.
        /// </summary>
        protected CollisionDirection GetCollisionDirection(Vector3 fwd, Vector3 targetDir)
        {
            float angleFwd2Target = GetDegree(fwd, targetDir);

            if ((angleFwd2Target >= 315.0f || angleFwd2Target < 45.0f))
            {
                return CollisionDirection.Front;
            }
            else if (angleFwd2Target >= 45.0f && angleFwd2Target < 135.0f)
            {
                return CollisionDirection.Right;
            }
            else if (angleFwd2Target >= 135.0f && angleFwd2Target < 225.0f)
            {
                return CollisionDirection.Back;
            }
            else
            {
                return CollisionDirection.Left;
            }
        }

        /// <summary>
        /// Turns Vector3.Angle's unsigned 0 to 180 range into a clockwise 0 to 360 angle. A target
        /// 90 degrees to the left becomes 360 - 90 = 270, and results just under 360 wrap to just
        /// under 0.
        /// </summary>
        protected float GetDegree(Vector3 fwd, Vector3 targetDir)
        {
            float angle = Vector3.Angle(fwd, targetDir);
            int angleDir = GetAngleDir(fwd, targetDir); //1 = viewDir right
            if (angleDir == -1)
            {
                angle = 360.0f - angle;
                if (angle > 359.999f)
                {
                    angle = angle - 360f;
                }
            }

            return angle;
        }

        /// <summary>
        /// Uses the sign of the cross product's up component: 1 when the target is to the right of
        /// forward, -1 when it is to the left, and 0 when it is parallel or opposite.
        /// </summary>
        protected int GetAngleDir(Vector3 fwd, Vector3 targetDir)
        {
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(perp, Vector3.up);

            if (dir > 0.0f)
            {
                return 1;
            }
            else if (dir < 0.0f)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// When the opponent has touched the ring, a move whose direction (measured from the
        /// opponent's forward) matches the opponent's collision side stops this boxer. It returns
        /// true so the caller leaves its state unchanged.
        /// </summary>
        protected bool CheckRestrictMoving(Vector3 movingDir)
        {
            if (opponent != null &&
                opponentWanderSystem != null &&
                opponent.wasRingCollision)
            {
                var dir = GetCollisionDirection(opponent.TM.forward, movingDir.normalized);
                if (dir == opponentWanderSystem.collisionDir)
                {
                    Stop();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pushes the random-direction timer out by duration, then refuses the move and stops when
        /// a side collision matches the boxer's current ring side. Otherwise it enters MOVE with
        /// the given speed along the normalized direction.
        /// </summary>
        public void Move(Vector3 dir, float speed, float duration)
        {
            nextUpdateTime = Time.time + duration;

            if ((isCollision && collisionDir == CollisionDirection.Left && target.curSide == SideType.Left) || (collisionDir == CollisionDirection.Right && target.curSide == SideType.Right))
            {
                Stop();
                return;
            }
            if (CheckRestrictMoving(dir))
            {
                return;
            }

            curState = eState.MOVE;
            moveDir = dir.normalized;
            moveSpeed = speed;
        }

        /// <summary>
        /// Only the state is set here. Direction and speed are worked out on the next
        /// UpdateRealTime.
        /// </summary>
        public void StartClinchMove()
        {
            curState = eState.CLINCH_MOVE;
        }

        /// <summary>
        /// Stop clears everything, and then CLINCH_MOVE_END makes the following updates back off at
        /// full speed until the distance or round rule in UpdateRealTime ends it.
        /// </summary>
        public void StopClinchMove()
        {
            Stop();

            movingHold = false;
            curState = eState.CLINCH_MOVE_END;
        }

        /// <summary>
        /// Ignored when touching something behind. The hitter moves toward the opponent and the
        /// other boxer away, starting from the current position.
        /// </summary>
        public void HitMove(bool isHitter, float hitMoveDist)
        {
            if (collisionCount > 0 && collisionDir == CollisionDirection.Back)
            {
                return;
            }

            curState = isHitter ? eState.HIT_MOVE_FRONT : eState.HIT_MOVE_BACK;
            hitMoveInitPos = target.TM.position;
            this.hitMoveDist = hitMoveDist;
        }

        /// <summary>
        /// Stops both boxers, then takes the side from the first contact point flattened onto the
        /// ground plane relative to forward. The collision count rises by one and is capped at 4.
        /// </summary>
        public void OnCollisionEnter(Collision collision)
        {
            StopAll();
            collisionDir = GetCollisionDirection(target.TM.forward, Vector3.ProjectOnPlane(collision.contacts[0].point - target.TM.position, Vector3.up));
            collisionCount = (int)Mathf.Clamp((collisionCount + 1), 0, 4);
            isCollision = true;
        }

        /// <summary>
        /// Clears the side and lowers the count without going below 0, so several overlapping
        /// contacts need as many exits before the count reaches 0.
        /// </summary>
        public void OnCollisionExit(Collision collision)
        {
            isCollision = false;
            collisionDir = CollisionDirection.Invalid;
            collisionCount = (int)Mathf.Clamp((collisionCount - 1), 0, 4);
        }

        /// <summary>
        /// Stops this boxer and, when paired, the opponent too.
        /// </summary>
        public void StopAll()
        {
            Stop();
            if (opponentWanderSystem != null)
            {
                opponentWanderSystem.Stop();
            }
        }

        /// <summary>
        /// Turns to face the opponent at once, because UpdateRealTime does no turning while the
        /// hold is set.
        /// </summary>
        public void SetMovingHold(bool movingHold)
        {
            this.movingHold = movingHold;
            target.TM.LookAt(opponent.TM);
        }
        /// <summary>
        /// With wandering off and no forced state, enabled becomes false and the boxer only tracks
        /// the opponent's position by turning.
        /// </summary>
        public void SetWandering(bool wandering)
        {
            this.wandering = wandering;
        }
    }
}
