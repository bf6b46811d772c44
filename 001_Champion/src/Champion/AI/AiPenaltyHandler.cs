/*
 * Runs a timed penalty state for an AI agent. While inactive and an opponent exists, it adds up
 * frame time, which any HIT or DAMAGE event sets back to zero, and it activates once that time
 * reaches PenaltyActiveTime. While active, it counts PenaltyDuration down and resets when it
 * reaches zero. Listeners hear about each switch through onStateChange, and round start, round end
 * and OnDown force the inactive state.
 */
using UnityEngine;

namespace Champion.AI {
	public class AiPenaltyHandler : AiComponent {
		public System.Action<bool> onStateChange;

		// 패널티가 유지되는 시간
		private float? _Duration;
		// 초기상태가 유지되는 시간;
		private float? _ActiveTime;

		public AiPenaltyHandler(AiAgent ai) : base(ai) {
			active = false;
			leftTime = 0f;
			elapsedTime = 0f;
		}

		public bool active { get; private set; }
		public float leftTime { get; private set; }

		protected Character target { get { return ai.target; } }
		protected Character opponent { get { return ai.opponent; } }

		/// <summary>
		/// Both table values must be positive; if either is zero or below, Update returns at once
		/// and the penalty never starts.
		/// </summary>
		private bool Use { get { return Duration > 0f && ActiveTime > 0f; } }

		/// <summary>
		/// Loaded from the AI table on first read and then cached in the nullable field.
		/// </summary>
		private float Duration {
			get {
				if(!_Duration.HasValue) {
					_Duration = Evdebex.AI.AiTable.Instance.GetHandlerValue<float>("PenaltyDuration");
				}
				return _Duration.Value;
			}
		}
		private float ActiveTime {
			get {
				if(!_ActiveTime.HasValue) {
					_ActiveTime = Evdebex.AI.AiTable.Instance.GetHandlerValue<float>("PenaltyActiveTime");
				}
				return _ActiveTime.Value;
			}
		}

		public void Activate() {
			if(active) {
				return;
			}

			active = true;
			leftTime = Duration;

			if(onStateChange != null) {
				onStateChange(true);
			}
		}

		public override void Reset() {
			// Sends false only when leaving the active state, so repeated resets raise no extra
			// event.
			if(active && onStateChange != null) {
				onStateChange(false);
			}

			active = false;
			leftTime = 0f;
			elapsedTime = 0f;
		}

		private float elapsedTime;
		public override void Update() {
			if(!Use) {
				return;
			}

			if(active) {
				UpdateLeftTime();
			} else {
				UpdatePenaltyPoint();
			}
		}

		protected void UpdateLeftTime() {
			// The clamp lets the exact zero check below end the penalty, e.g. 0.3 left minus a 0.5
			// frame gives 0, not -0.2.
			leftTime = Mathf.Max(0f, leftTime - GameTime.deltaTime);

			if(leftTime == 0f) {
				Reset();
			}
		}

		protected void UpdatePenaltyPoint() {
			if(opponent == null) {
				return;
			}

			elapsedTime += GameTime.deltaTime;

			if(elapsedTime >= ActiveTime) {
				Activate();
			}
		}

		public void SendEvent(AiEventType type, Character sender, CommandID command) {
			switch(type) {
				case AiEventType.HIT:
				case AiEventType.DAMAGE:
				OnDamage(sender, command);
				break;
			}
		}

		protected void OnDamage(Character hitter, CommandID command) {
			elapsedTime = 0f;
		}

		public override void OnRoundStart() {
			Reset();
		}

		public override void OnRoundEnd() {
			Reset();
		}

		public void OnDown() {
			Reset();
		}
	}

}
