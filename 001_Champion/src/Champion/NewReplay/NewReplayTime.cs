using UnityEngine;

namespace Champion.NewReplay
{
	public static class NewReplayTime
	{
		private static float _LastUpdateTime;

		private static float _ElapsedRoundTime;

		/// <summary>
		/// 게임 라운드 1회당 시간
		/// </summary>
		public static float RoundPlayTime { get; private set; }

		/// <summary>
		/// 리플레이 재생 라운드당 진행 시간
		/// </summary>
		public static float RealTimePerRound { get; private set; }

		/// <summary>
		/// 라운드 타임 스케일
		/// </summary>
		public static float RoundTimeScale { get; private set; }

		/// <summary>
		/// 라운드 시간
		/// </summary>
		public static float elapsedRoundTime
		{
			get { return _ElapsedRoundTime; }
			// Round time is clamped to [0, RoundPlayTime]; going past the round length has no
			// effect.
			private set { _ElapsedRoundTime = Mathf.Clamp(value, 0f, RoundPlayTime); }
		}

		/// <summary>
		/// 라운드 잔여 시간
		/// </summary>
		public static float leftRoundTime { get { return Mathf.Clamp(RoundPlayTime - elapsedRoundTime, 0f, RoundPlayTime); } }

		/// <summary>
		/// 델타 시간
		/// </summary>
		public static float deltaTime { get; private set; }

		/// <summary>
		/// 델타 라운드 시간
		/// </summary>
		public static float deltaRoundTime { get; private set; }

		/// <summary>
		/// 리플레이 전체 시간
		/// </summary>
		public static float totalTime { get; private set; }

		/// <summary>
		/// 이벤트 실행 시간 처리용 라운드 전체 시간
		/// </summary>
		public static float totalRoundTime { get; private set; }

		/// <summary>
		/// 리플레이 라운드를 재생하기 위한 데이터 셋팅
		/// </summary>
		public static void Init(float roundTime, float timePerRound)
		{
			RoundPlayTime = roundTime;
			RealTimePerRound = timePerRound;
			// Scale maps real replay seconds to round seconds: a 180s round played over 60s gives
			// 3, so 1s real moves the round clock 3s.
			RoundTimeScale = Mathf.Max(0f, RoundPlayTime / RealTimePerRound);
			Reset();
		}

		/// <summary>
		/// 재생 시작전 초기화
		/// </summary>
		public static void Reset()
		{
			elapsedRoundTime = 0f;
			deltaTime = 0f;
			deltaRoundTime = 0f;
			totalTime = 0f;
			totalRoundTime = 0f;
		}

		/// <summary>
		/// 라운드 시간 리셋
		/// </summary>
		public static void ResetRound()
		{
			elapsedRoundTime = 0f;
		}

		/// <summary>
		/// NewReplayPlayer.UpdateRounding만 의존성을 이룸
		/// NewReplayPlayer가 새로 생성될 때마다 Init되어야 함에 유의
		/// </summary>
		public static void Update(float time)
		{
			// Only the first update in a given realtime frame counts, so extra calls in that frame
			// do not advance time twice.
			if (_LastUpdateTime == Time.realtimeSinceStartup) {
				return;
			}
			_LastUpdateTime = Time.realtimeSinceStartup;

			deltaTime = time;
			// The round step is cut to what is left: 2s left at scale 3 with 1s real adds only 2s.
			deltaRoundTime = Mathf.Min(leftRoundTime, RoundTimeScale * deltaTime);

			// A zero step still updates the deltas, which is how paused frames report no movement.
			if (deltaTime == 0)
				return;

			totalTime += deltaTime;
			elapsedRoundTime += deltaRoundTime;
			totalRoundTime += deltaRoundTime;
		}

		/// <summary>
		/// 특정 시간으로 시간 경과 처리 (이벤트 실행 시간이 지났을 경우 등 시점에 맞춰 경과 시간 보정)
		/// </summary>
		public static void SyncTime(float fireTime)
		{
			// A negative diff moves time back. Unlike Update, this step is not cut to the time
			// left in the round.
			float diffTime = fireTime - totalTime;
			float diffRoundTime = RoundTimeScale * diffTime;

			if (diffTime == 0f)
				return;

			deltaTime += diffTime;
			totalTime += diffTime;

			deltaRoundTime += diffRoundTime;
			elapsedRoundTime += diffRoundTime;
			totalRoundTime += diffRoundTime;
		}
	}
}
