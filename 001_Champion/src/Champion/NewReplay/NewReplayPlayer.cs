using System;
using System.Collections;
using System.Collections.Generic;
using Evdebex.NewReplay;
using UnityEngine;

namespace Champion.NewReplay
{
	/// <summary>
	/// 리플레이 재생 객체
	/// 리플레이 데이터에 작성된 이벤트를 순서대로 실행한다.
	/// 리플레이는 로비에서 재생하던 리플레이와 인게임에서 재생하던 리플레이가 서로 싱크될 수가 없기 때문에
	/// 인게임내 리플레이 같은 경우는 별도로 처리한다. (로비에서 재생하던 것 처럼)
	/// 리플레이는 개별 프레임이 아닌, 시간으로 처리한다.
	/// </summary>
	public class NewReplayPlayer
	{
		/// <summary>
		/// 실행할 캐릭터
		/// </summary>
		public Character player { get; private set; }

		/// <summary>
		/// 상대 캐릭터
		/// </summary>
		public Character enemy { get; private set; }

		/// <summary>
		/// 배틀에 입장하는 모든 캐릭터
		/// </summary>
		public Character[] characters { get { return new Character[] { player, enemy }; } }

		/// <summary>
		/// 라운드 UI 패널
		/// 디스플레이 정보를 표시함
		/// </summary>
		public UIRoundPanel roundPanel { get; private set; }

		/// <summary>
		/// 캐릭터 Sync 및 이벤트 실행 요소
		/// </summary>
		public Dictionary<Character, NewReplayCharacterComponents> characterComponents = new Dictionary<Character, NewReplayCharacterComponents>();

		public NewReplayGroggyStateDangerous groggyStateDangerous;

		/// <summary>
		/// 리플레이 실행 중 여부
		/// </summary>
		public bool isPlaying { get; private set; }

		/// <summary>
		/// 리플레이의 이벤트 처리 루틴을 잠시 정지 시킨다.
		/// </summary>
		private int pauseCount = 0;
		/// <summary>
		/// Pause requests nest: each Pause must be matched by one Resume, and event processing
		/// stays stopped while any request is outstanding.
		/// </summary>
		private bool paused
		{
			get
			{
				return pauseCount > 0;
			}
			set
			{
				// true는 Pause, false는 Resume
				if (value)
				{
					pauseCount++;
				}
				else
				{
					// Nothing stops the count going below zero, so an extra Resume would let a
					// later Pause fail to stop processing.
					pauseCount--;
				}
			}
		}

		/// <summary>
		/// 이벤트 이중 실행 방지 락 변수
		/// 이벤트 실행 루틴 도중에 이벤트 처리 루틴이 Pause 되는 경우를 대비
		/// </summary>
		private bool isProcessing;

		public int comboCount;

		/// <summary>
		/// 재생할 리플레이 데이터
		/// </summary>
		private NewReplayData replayData;

		/// <summary>
		/// 리플레이 데이터로 생성된 리플레이 이벤트들
		/// </summary>
		private List<NewReplayEvent> replayEvents;

		/// <summary>
		/// 재생중인 리플레이 이벤트 인덱스
		/// </summary>
		private int eventIndex;

		/// <summary>
		/// WaitForSeconds 함수에서 이벤트 중지 후, 다시 재생하기 까지 남은 시간
		/// </summary>
		private float remainWaitTime;

		public void SetPreloadData(PreloadData data)
		{
			if (replayEvents == null)
				return;

			foreach (var value in replayEvents)
			{
				value.SetPreloadData(data);
			}
		}

		public void Init(NewReplayData data)
		{
			// Both fighters' FSMs stay off for the whole replay so only replay events drive them;
			// StopReplay turns them back on.
			this.replayData = data;
			this.player = GameManager.player;
			this.enemy = GameManager.enemy;
			this.player.fsm.enabled = false;
			this.enemy.fsm.enabled = false;

			this.roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;

			// Events keep their record order; ProcessEvent walks them by index and assumes
			// fireTime never decreases along the list.
			this.replayEvents = data != null ? data.records.ConvertAll(NewReplayEvent.Parse) : new List<NewReplayEvent>();
			this.pauseCount = 0;
			this.eventIndex = 0;
			this.isPlaying = false;
			this.isProcessing = false;
			this.characterComponents.Clear();
			this.characterComponents.Add(this.player, new NewReplayCharacterComponents(this.player));
			this.characterComponents.Add(this.enemy, new NewReplayCharacterComponents(this.enemy));
			// Each fighter's components hold the opponent's, so this must come after both entries
			// are added.
			this.characterComponents[this.player].SetOpponentComponents(this.characterComponents[this.enemy]);
			this.characterComponents[this.enemy].SetOpponentComponents(this.characterComponents[this.player]);
			this.groggyStateDangerous = new NewReplayGroggyStateDangerous();

			// 체력이 그만큼 닳는 처리를 하기 위해 NewReplayTime 라는 라운드 시간 처리 객체 생성 후 Init.
			NewReplayTime.Init(MonoSingleton<Constants>.instance.roundTime, MonoSingleton<Constants>.instance.playTimePerRound);
		}

		/// <summary>
		/// NewReplayRoundBase의 RoundProcess에서 매 프레임 마다 실행
		/// </summary>
		public void UpdateRounding()
		{
			if (!this.isPlaying)
				return;

			// 잠시 멈추는 구간에선 시간 흐름과 이벤트 처리 루틴을 정지시킨다.
			if (this.remainWaitTime > 0f)
			{
				// During a wait, replay time does not advance at all, so events due in this window
				// fire only after the wait ends.
				this.remainWaitTime -= Time.deltaTime;

				if (this.remainWaitTime <= 0f)
				{
					this.remainWaitTime = 0f;
					// Resume also runs ProcessEvent at once, so events already due fire on this
					// frame rather than the next.
					this.Resume();
				}

				return;
			}

			// While paused, NewReplayTime still gets an update with zero delta, so its deltaTime
			// reads 0 for this frame.
			float deltaTime = this.paused ? 0f : Time.deltaTime;
			NewReplayTime.Update(deltaTime);

			// Events run before the component sync so this frame's sync sees state set by events
			// that fired now.
			this.ProcessEvent();
			this.UpdateComponents();
		}

		/// <summary>
		/// 지정한 시간(초) 동안 리플레이 이벤트 재생을 잠시 건너 뜀
		/// </summary>
		/// <param name="s"></param>
		public void WaitForSeconds(float s)
		{
			// 이벤트 실행 루틴을 잠시 정지(지금은 Pause를 가지고 통합)
			// 이벤트 실행 루틴 정지는 오로지 이곳에서만 한다.순서 보장을 위해 반드시 라인 기준으로 위에서 Pause 해야 함
			if (this.remainWaitTime <= 0f)
				this.Pause();

			// Waits add up: two calls of 1s with no gap give a 2s stop, and only the first one
			// takes a pause.
			this.remainWaitTime += s;
		}

		/// <summary>
		/// 매 프레임 캐릭터 요소 Sync 맞추기
		/// </summary>
		private void UpdateComponents()
		{
			foreach (var value in this.characterComponents.Values)
			{
				value.UpdateComponents(this.paused);
			}
		}

		/// <summary>
		/// 리플레이 이벤트 처리 루틴
		/// </summary>
		private void ProcessEvent()
		{
			// 이벤트 실행 루틴은 중첩 될 수 없으므로 반드시 리턴
			if (this.isProcessing) return;

			// 일시 정지 된 상태에선 실행하지 않음
			while (!this.paused && this.replayEvents.Count > this.eventIndex && this.replayEvents[this.eventIndex].fireTime <= NewReplayTime.totalTime)
			{
				// 이벤트 이중 실행 방지
				this.isProcessing = true;
				// An event may call Pause or WaitForSeconds; the loop checks paused again before
				// the next event, so later events wait.
				this.replayEvents[this.eventIndex].Play(this);
				// The index moves on only after Play returns, so a re-entrant ProcessEvent call
				// from inside Play sees isProcessing and returns.
				this.eventIndex += 1;
				this.isProcessing = false;
			}
		}

		/// <summary>
		/// 이벤트 실행 루틴 잠시 정지
		/// </summary>
		public void Pause()
		{
			this.paused = true;
		}

		/// <summary>
		/// 이벤트 실행 루틴 재개
		/// </summary>
		public void Resume()
		{
			this.paused = false;
			this.ProcessEvent();
		}

		/// <summary>
		/// 리플레이 모드 종료
		/// </summary>
		public void StopReplay()
		{
			this.isPlaying = false;

			// The running sequence is stopped before the fighters' components so nothing keeps
			// driving them after their replay state is cleared.
			MonoSingleton<SequenceManager>.instance.Stop();
			SequenceManager.RestoreBackground();

			foreach (var comps in this.characterComponents.Values)
			{
				comps.StopReplay();
			}

			// Idle 애니로 초기화 중, 타임라인 종료 후 FSM이 갱신되면서 리플레이 도중에 강제로 설정해 둔 애니로 돌아가버림
			// 이를 방지하기 위해 콜백 애니를 다시 한번 초기화
			this.player.GetComponent<AnimationHelper>().ClearCallbacks();
			this.enemy.GetComponent<AnimationHelper>().ClearCallbacks();

			this.groggyStateDangerous.HideEffect();

			// FSMs come back on only after callbacks are cleared, so the FSM update does not bring
			// back an animation the replay set.
			this.player.fsm.enabled = true;
			this.enemy.fsm.enabled = true;

			this.player.PlayDummyAnimation();
			this.enemy.PlayDummyAnimation();
		}

		/// <summary>
		/// 리플레이 시작
		/// </summary>
		public void StartReplay()
		{
			// 팝업은 언제 뜨든 뜰 수 있다. 보여줄 때 닫아놓음
			MonoSingleton<UIPanelManager>.instance.BringInPanel("IntroPlayerPanel", null, false);
			MonoSingleton<SequenceManager>.instance.DeactiveGameCamera();
			MonoSingleton<SequenceManager>.instance.ResetGameCamera();

			// Without a stage intro sequence, the chain skips straight to the player intro.
			if (string.IsNullOrEmpty(this.replayData.stageIntroSequenceName))
			{
				PlayIntroPlayer(null);
				return;
			}

			MonoSingleton<SequenceManager>.instance.Play(this.replayData.stageIntroSequenceName, GameManager.player, GameManager.enemy, 0f, SequenceManager.DefaultPlaybackRate, PlayMode.StopAll, PlayIntroPlayer);
		}

		public void SkipIntro()
		{
			// Skipping is allowed only before the replay starts; OnIntroSequenceEnd sets isPlaying
			// and must not run twice.
			if (isPlaying)
				return;

			StartCoroutine(CameraFadeOut(Color.black, 0.5f, () =>
			{
				// The intro ends while the screen is fully black, so the cut to the round panel is
				// hidden.
				OnIntroSequenceEnd(null);
				StartCoroutine(CameraFadeIn(Color.black, 0.5f));
			}));
		}

		private void PlayIntroPlayer(JaltaVan.USSequencer sequencer)
		{
			string sequence = this.replayData.introPlayerName;

			// The chain runs stage intro, then player intro, then enemy intro, then
			// OnIntroSequenceEnd; each step skips ahead when its name is empty.
			if (string.IsNullOrEmpty(sequence))
			{
				PlayIntroNpc(null);
				return;
			}

			MonoSingleton<SequenceManager>.instance.Stop();
			MonoSingleton<SequenceManager>.instance.Play(sequence, GameManager.player, null, 0f, SequenceManager.DefaultPlaybackRate, PlayMode.StopAll, PlayIntroNpc);
		}

		private void PlayIntroNpc(JaltaVan.USSequencer sequencer)
		{
			string sequence = this.replayData.introNpcName;

			if (string.IsNullOrEmpty(sequence))
			{
				OnIntroSequenceEnd(null);
				return;
			}

			MonoSingleton<SequenceManager>.instance.Stop();
			MonoSingleton<SequenceManager>.instance.Play(sequence, GameManager.enemy, null, 0f, SequenceManager.DefaultPlaybackRate, PlayMode.StopAll, OnIntroSequenceEnd);
		}

		/// <summary>
		/// 라운드 진행 시퀀스 종료 후
		/// </summary>
		private void OnIntroSequenceEnd(JaltaVan.USSequencer sequencer)
		{
			MonoSingleton<SequenceManager>.instance.Stop();

			MonoSingleton<UIPanelManager>.instance.BringInPanel("RoundPanel", null, false);
			this.roundPanel.ApplyInGameReplayUI();

			// isPlaying is set before ProcessEvent so events at time 0 run on this call and
			// UpdateRounding runs from the next frame.
			this.isPlaying = true;
			GameManager.player.SleepBoxer(false);
			GameManager.enemy.SleepBoxer(false);

			MonoSingleton<GameManager>.instance.NewReplayStart();
			// 오프닝 진행 시퀀스 종료 후 0초에 실행해야 하는 리플레이 이벤트들을 처리
			this.ProcessEvent();
		}

		/// <summary>
		/// 브레이크 타임 시작: 2초 대기 후 검은 화면으로 페이드 아웃 -> 페이드 인 후 리플레이 재개
		/// </summary>
		public void BreakTimeStart()
		{
			// isPlaying false stops UpdateRounding, so round time stands still for the 2s wait and
			// both fades.
			this.isPlaying = false;
			this.Pause();

			// Timeline: 2s wait, 0.5s fade to black, then fade in while the replay resumes at
			// once.
			StartCoroutine(WaitForSeconds(2f, FadeOut));
		}

		private void FadeOut()
		{
			StartCoroutine(CameraFadeOut(Color.black, 0.5f, FadeIn));
		}

		private void FadeIn()
		{
			StartCoroutine(CameraFadeIn(Color.black, 0.5f));
			// This undoes BreakTimeStart's isPlaying false and its one Pause.
			this.isPlaying = true;
			this.Resume();
		}

		/// <summary>
		/// 로비 모드와 인게임 모드의 리플레이는 모드 체제에 대하여 서로 독립성을 보장하므로 인게임에서 로직을 코루틴을 돌리기 위해 필요.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			(MonoSingleton<GameManager>.instance.curGameMode as NewReplayMode).StartCoroutine(routine);
		}

		private IEnumerator WaitForSeconds(float seconds, Action callback)
		{
			yield return YieldInstructionCache.WaitForSeconds(seconds);
			callback?.Invoke();
		}

		private IEnumerator CameraFadeOut(Color color, float time, Action callback)
		{
			var elapsedTime = 0.0f;

			while (elapsedTime < time)
			{
				// The fade reaches full colour only in the final assignment below; the loop stops
				// while elapsed is still below time.
				var colorLerp = Color.Lerp(Color.clear, color, (elapsedTime / time));
				MonoSingleton<CameraFadeObject>.instance.color = colorLerp;

				yield return null;
				elapsedTime += Time.deltaTime;
			}

			// The target colour is set exactly at the end, so the callback always sees a fully
			// faded screen.
			MonoSingleton<CameraFadeObject>.instance.color = color;

			callback?.Invoke();
		}

		private IEnumerator CameraFadeIn(Color color, float time, Action callback = null)
		{
			var elapsedTime = 0.0f;

			while (elapsedTime < time)
			{
				var colorLerp = Color.Lerp(color, Color.clear, (elapsedTime / time));
				MonoSingleton<CameraFadeObject>.instance.color = colorLerp;

				yield return null;
				elapsedTime += Time.deltaTime;
			}

			MonoSingleton<CameraFadeObject>.instance.color = Color.clear;

			callback?.Invoke();
		}
	}
}
