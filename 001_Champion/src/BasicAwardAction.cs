using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using JaltaVan;

using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.LeagueAward;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;

/// <summary>
/// Drives the awards ceremony through a PlayMaker FSM: Play and PrePlay branch on the active state
/// name, and each finished sequence calls FinishedPlay, which sends the event that moves the FSM
/// on.
/// </summary>
public class BasicAwardAction : MonoBehaviour
{
	private bool _isShowNextRanker = true;
	/// <summary>
	/// Rank is 1-based; index into _awardRankers with _currentRank - 1. After a skip it becomes
	/// FindIndex + 1, or the last rank when the current member is not in the list.
	/// </summary>
	protected int _currentRank = 1; // ranker rank [1 ~ awardList.Count + 1]

	[SerializeField] private string _podiumSeqName;
	[SerializeField] private string[] _cameraMovingSeqList;
	[SerializeField] private string[] _reverseCameraMovingSeqList;
	[SerializeField] private string[] _IdleSequencerStringList;
	[SerializeField] private GameObject _fadeEffect;

	[SerializeField] private GameObject _characterPrefab;
	[SerializeField] private GameObject _shadowObject;
	[SerializeField] private PlayMakerFSM _fsm;

	[SerializeField] protected UIRankerInfo _currentRankerInfo;

	[SerializeField] private GameObject _skipBtn;
	[SerializeField] protected GameObject _prevBtn;
	[SerializeField] protected GameObject _nextBtn;
	[SerializeField] protected GameObject _buttons;

	[SerializeField] protected UILabel _exitLabel;

	protected string CurrentFSMStateName { get { return _fsm.ActiveStateName; } }
	private bool _isChangeRotateDirection;
	/// <summary>
	/// Camera slot 0 to 3 used to index the camera and idle sequence arrays; even slots show
	/// GameManager.player and odd slots show GameManager.enemy.
	/// </summary>
	protected int _currentPosition = 0;

	protected List<LeagueAwardData> _awardRankers;

	private GameObject stageBounds;
	private Character _thirdCharacter;

	private bool isAllFinished;
	public bool IsAllFinished {
		get { return isAllFinished; }
	}

	/// <summary>
	/// BasicAwardAction 초기화 작벑
	/// </summary>
	public virtual void Init()
	{
		MonoSingleton<CameraExtension>.instance.anchorRotateCameraObject.SetActive(false);
		MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(true);

		stageBounds = GameObject.FindWithTag("StageBounds");
		stageBounds.SetActive(false);


		FsmGameObject fsmGameObj = _fsm.FsmVariables.FindFsmGameObject("TargetAward");
		fsmGameObj.Value = gameObject;

		SetExitButtonLabel();

		// Re-entering after a full skip restores the pose saved by Detail, so Detail must have run
		// before this Init.
		if (isAllFinished) {
			// 전체스킵 완료상태로 진입
			SendEventToFSM("InitFreeMode");
			GetCurrentCharacter().transform.localPosition = cachePos;
            GetCurrentCharacter().transform.localRotation = cacheRotate;
		} else {
			SendEventToFSM("InitFinished");
		}
	}
	
	/// <summary>
	/// BasicAwardAction 추출 중 정리
	/// </summary>
	public virtual void OnExit()
	{
		stageBounds.SetActive(true);

		MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(false);
		SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = true;

		TimeEx.sequenceTimeScale = 1.0f;
	}

	protected virtual void SetExitButtonLabel()
	{
	}

	/// <summary>
	/// ranker 재생 방식에 따라 재생
	/// </summary>
	public void Play()
	{
		// PrePlay dresses characters for the current state, so it has to run before the sequence
		// starts.
		PrePlay();

		if (CurrentFSMStateName.Equals("ShowPodium")) {
			// podium 재생
			PodiumPlay();
		} else if (CurrentFSMStateName.Equals("CameraRotate")) {
			// 카메라 회전과 함께 캐릭터 움직임 재생
			RotateCameraPlay();
		} else if (CurrentFSMStateName.Equals("ShowRanker")) {
			// idle 재생
			RankerPlay();
		}
	}

	/// <summary>
	/// 전체 스킵
	/// </summary>
	public void Skip()
	{
		// The FSM must be in ShowSkip before PrePlay so that PrePlay takes the skip branch and
		// sets the rank to the viewer's own.
		SendEventToFSM("ShowSkip");
		
		PrePlay();
		StartCoroutine(SkipAnimation());
	}
	
	/// <summary>
	/// 전체 스킵
	/// </summary>
	/// <returns></returns>
	IEnumerator SkipAnimation()
	{
		GameObject effect = GameObjectUtils.AttatchObject(transform, _fadeEffect);
		
		MonoSingleton<CameraExtension>.instance.anchorRotateCameraObject.SetActive(false);
		MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(true);
		
		// The fade effect covers the cut to ShowRanker, which is sent 1.8 s in; the effect is
		// removed 1.0 s later.
		yield return YieldInstructionCache.WaitForSeconds(1.8f);
		
		SendEventToFSM("ShowRanker");
		
		yield return YieldInstructionCache.WaitForSeconds(1.0f);
		
		Destroy(effect);
	}
	
	protected virtual void ShowRewardPopup()
	{
	}
	
	public virtual void Exit()
	{
        MonoSingleton<GameManager>.instance.DismissMode();
    }

	private Vector3 cachePos;
	private Quaternion cacheRotate;

	public virtual void Detail()
	{
		// Saved so that Init can restore this pose when the ceremony is re-entered after a full
		// skip.
		cachePos = GetCurrentCharacter().transform.localPosition;
		cacheRotate = GetCurrentCharacter().transform.localRotation;
	}

	/// <summary>
	/// 주어진 타겟의 의상을 입혀주는 함수
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="costumes">Costumes.</param>
	protected void EquipCostume(Character target, List<InventoryItem> costumes)
	{
		if (target == null || costumes == null)
			return;

		// 의상 입힘
		GameItemManager.ApplyCostumes(target, costumes);
	}

	/// <summary>
	/// 주어진 타겟의 장갑을 입혀주는 함수
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="glove">Glove.</param>
	protected void EquipGlove(Character target, GearItem glove)
	{
		if (target == null || glove == null)
			return;

		// 장갑 입힘
		MonoSingleton<GameItemManager>.instance.ApplyGlove(target, glove);
	}

	/// <summary>
	/// awardList에서 현재 rank의 memberIdx를 획득
	/// </summary>
	/// <returns>The ranker memeber idx.</returns>
	protected long GetRankerMemberIdx()
	{
		// Returns -1 when the list is missing or the rank is past its end.
		if (_awardRankers == null || _awardRankers.Count < _currentRank) {
			return -1;
		}

		return _awardRankers[_currentRank - 1].MemberIdx;
	}

	/// <summary>
	/// 랭커 정보 갱신
	/// </summary>
	private void UpdateRankerInfo()
	{
		if (_currentRankerInfo == null) {
			return;
		}
		
		_currentRankerInfo.Refresh(GetRankerMemberIdx(), isAllFinished);
	}

	/// <summary>
	/// awardList에서 	rank의 코스튬 목록 획득
	/// </summary>
	/// <returns>The ranker costume list.</returns>
	protected virtual List<InventoryItem> GetRankerCostumeList(int rank) 
	{
		// Rank 0 is treated as no ranker, so the costume is left unchanged.
		if (_awardRankers == null || _awardRankers.Count < rank || rank == 0) {
			return null;
		}

		return _awardRankers[rank - 1].costumeList;
	}

	/// <summary>
	/// awardList에서 	rank의 글러브 획득
	/// </summary>
	/// <returns>The ranker gear item.</returns>
	protected virtual GearItem GetRankerGearItem(int rank)
	{
		if (_awardRankers == null || _awardRankers.Count < rank || rank == 0) {
			return null;
		}
		
		return _awardRankers[rank - 1].gloveItem;
	}

	protected virtual long GetCurrentIdx()
	{
		return MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
	}

	/// <summary>
	/// Play 전 준비 세팅
	/// </summary>
	protected virtual void PrePlay()
	{
		_buttons.SetActive(false);
		_prevBtn.SetActive(false);
		_nextBtn.SetActive(false);
		
		if (CurrentFSMStateName.Equals("ShowPodium")) {
			// 우승이면 3명 아니면 2명
			if (_awardRankers != null) {
				// The chars list is ordered by podium place: player is 1st, enemy is 2nd, and the
				// spawned character is 3rd.
				var chars = new List<Character>(); 

				chars.Add(GameManager.player);
				chars.Add(GameManager.enemy);
				
				int rankerCount = Mathf.Min(_awardRankers.Count, 3);
				// If no third character could be created, chars has only 2 entries while
				// rankerCount is 3, so the loop stops at the end of chars.
				if (rankerCount > 2 && TryCreateCharacter()) {
					chars.Add(_thirdCharacter);
				}
				
				for (int i = 0; i < rankerCount && i < chars.Count; i++) {
					EquipCostume(chars[i], GetRankerCostumeList(i + 1));
					EquipGlove(chars[i], GetRankerGearItem(i + 1));
					chars[i].Idle(string.Format("Award_{0}st", i+1));
				}
				
				// With only one ranker the enemy is hidden from the podium.
				GameManager.enemy.gameObject.SetActive(rankerCount > 1);
			}
			
			_skipBtn.SetActive(false);
			
			_currentRankerInfo.gameObject.SetActive(false);
		}
		else if (CurrentFSMStateName.Equals("CameraRotate")) {
			// Advances the rank before dressing the other character, which is the one the camera
			// is rotating towards.
			RefreshCurrentIdx();
			
			_currentRankerInfo.gameObject.SetActive(false);
			_skipBtn.SetActive(!isAllFinished);

			// 현재 rank에 맞게 장식 과정에서 순서가 꼬이지 않도록 하기 위함
			EquipCostume(GetOthercharacter(), GetRankerCostumeList(_currentRank));
			EquipGlove(GetOthercharacter(), GetRankerGearItem(_currentRank));
		}
		else if (CurrentFSMStateName.Equals("ShowRanker")) {
			_currentRankerInfo.gameObject.SetActive(true);
			GetCurrentCharacter().Idle(string.Format("Award_{0}st", _currentRank));
		}
		else if (CurrentFSMStateName.Equals("ShowSkip")) {
			// 전체 넘기면 본인의 idx 순위로
			MonoSingleton<SequenceManager>.instance.Stop();
			isAllFinished = true;

			// FindIndex returns -1 when the viewer is absent, which keeps the last rank.
			_currentRank = _awardRankers.FindIndex(o => o.MemberIdx == GetCurrentIdx()) + 1;
			if (_currentRank == 0)
				_currentRank = _awardRankers.Count;

			// 현재 rank에 맞게 장식 과정에서 순서가 꼬이지 않도록 하기 위함
			EquipCostume(GetOthercharacter(), GetRankerCostumeList(_currentRank));
			EquipGlove(GetOthercharacter(), GetRankerGearItem(_currentRank));									

			_skipBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Play 후 완료처리
	/// </summary>
	protected virtual void FinishedPlay(USSequencer playedSeq = null)
	{
		if (CurrentFSMStateName.Equals("ShowPodium")) {
			// podium 재생 완료시
			if (_thirdCharacter != null) {
				// The third character exists only for the podium shot.
				GameObjectUtils.SafeDestroy(_thirdCharacter.cachedGameObject);	
			}
			
			UpdateRankerInfo();
			
			_currentRankerInfo.AppearPlay();
			
			_skipBtn.SetActive(true);
			SendEventToFSM("PodiumFinished");
		}
		else if (CurrentFSMStateName.Equals("CameraRotate")) {
			// 카메라 회전 재생 완료시
			UpdateRankerInfo();

			RefreshCurrentPosition();
			SendEventToFSM("CameraRotateFinished");
		}
		else if (CurrentFSMStateName.Equals("ShowRanker")) {
			// The ShowRanker branch covers three cases. At the last rank on the first pass, it
			// jumps to the viewer's own rank, or enables browsing if the viewer is already shown or
			// is not in the list.
			// After a full skip, it enables browsing. Otherwise it loops to the next ranker.
			bool isRankerOver = _awardRankers.Count == _currentRank;
			// ranker 재생 완료시
			if (isRankerOver && !isAllFinished) {
				if (isRankerOver && _awardRankers[_currentRank - 1].MemberIdx != GetCurrentIdx() && _awardRankers.Exists(o => o.MemberIdx == GetCurrentIdx()) && !isAllFinished) {
					// 넘기기 버튼 다음줄에 현재 유저의 idx가 가리킬 때
					_currentRank = _awardRankers.FindIndex(o => o.MemberIdx == GetCurrentIdx()) + 1;
					isAllFinished = true;
					SendEventToFSM("ShowRanker");
				} else {
					// 다 넘겼을 경우 이동 버튼 추가하기
					isAllFinished = true;

					_skipBtn.SetActive(false);
					
					_prevBtn.SetActive(true);
					_nextBtn.SetActive(true);
					// The extra buttons appear only on the viewer's own rank.
					_buttons.SetActive(GetCurrentIdx() == _awardRankers[_currentRank - 1].MemberIdx);
					
					UpdateRankerInfo();
					SendEventToFSM("ShowRankerFinished");
				}
			} else if (isAllFinished) {
				_skipBtn.SetActive(false);
				
				_prevBtn.SetActive(true);
				_nextBtn.SetActive(true);
				_buttons.SetActive(GetCurrentIdx() == _awardRankers[_currentRank - 1].MemberIdx);
				
				SendEventToFSM("ShowRankerFinished");
			} else {
				SendEventToFSM("ShowRanker");
			}
		}
	}
	
	/// <summary>
	/// 실제 Play 함수
	/// </summary>
	/// <param name="seqName">Seq name.</param>
	/// <param name="playbackRate">Playback rate.</param>
	private void DoPlay(string seqName, float playbackRate = 1.0f)
	{
		MonoSingleton<SequenceManager>.instance.AwardMoveSequence(seqName, playbackRate, FinishedPlay);
	}

	/// <summary>
	/// 포디움 재생
	/// </summary>
	private void PodiumPlay()
	{
		DoPlay(_podiumSeqName);
	}

	/// <summary>
	/// 카메라 회전 재생
	/// </summary>
	private void RotateCameraPlay()
	{
		string name = _isShowNextRanker ? _cameraMovingSeqList[_currentPosition] : _reverseCameraMovingSeqList[_currentPosition];

		// A rate of -1 plays the reverse sequence backwards when moving to the previous ranker.
		DoPlay(name, _isShowNextRanker ? 1 : -1);	
	}

	/// <summary>
	/// ranker idle 재생
	/// </summary>
	private void RankerPlay()
	{
		// After a full skip the idle sequence is skipped and finishing is handled straight away.
		if (isAllFinished) {
			FinishedPlay();
			return;
		}

		DoPlay(_IdleSequencerStringList[_currentPosition]);
	}

	/// 다음 시퀀스를 실행하도록 트리거
	public void OnShowNextRanker()
	{
		bool isNextRank = true;
		_isChangeRotateDirection = _isShowNextRanker != isNextRank ? true : false;
		_isShowNextRanker = true;

			SendEventToFSM("ShowRanker");
	}

	/// 이전 시퀀스를 실행하도록 트리거
	public void OnShowPrevRanker()
	{
		_isChangeRotateDirection = _isShowNextRanker ? true : false;
		_isShowNextRanker = false;

			SendEventToFSM("ShowRanker");
	}

	/// <summary>
	/// 캐릭터 동적으로 생성
	/// </summary>
	/// <returns><c>true</c>, if create character was tryed, <c>false</c> otherwise.</returns>
	private bool TryCreateCharacter()
	{
		if (_characterPrefab == null) {
			_thirdCharacter = null;
			return false;
		}
		
		_thirdCharacter = Instantiate(_characterPrefab).GetComponent<Character>();
		_thirdCharacter.Init();
		_thirdCharacter.transform.localPosition = new Vector3(-16.23449f, -63.40168f, -0.2411795f);
		// This is an all-zero quaternion rather than Quaternion.identity.
		_thirdCharacter.transform.localRotation = new Quaternion(0, 0, 0, 0);
		
		GameObject shadow = Instantiate(_shadowObject);
		shadow.transform.parent = _thirdCharacter.transform;
		shadow.transform.localPosition = new Vector3(0, 0.3f, 0);
		
		return true;
	}

	/// <summary>
	/// 현재 position에 맞는 캐릭터 구하기
	/// </summary>
	/// <returns>The current character.</returns>
	protected Character GetCurrentCharacter()
	{
		return _currentPosition % 2 == 0 ? GameManager.player : GameManager.enemy;
	}

	/// <summary>
	/// 현재 position에 맞는 캐릭터의 반대 캐릭터 구하기
	/// </summary>
	/// <returns>The othercharacter.</returns>
	protected Character GetOthercharacter()
	{
		return _currentPosition % 2 == 0 ? GameManager.enemy : GameManager.player;
	}

	/// <summary>
	/// rank 번호 갱신
	/// </summary>
	private void RefreshCurrentIdx()
	{
		int value = _isShowNextRanker ? 1 : -1;
		
		if (_currentRank + value < 1) {
			// The rank wraps around. With 5 rankers, previous from 1 goes to 5 and next from 5
			// goes to 1.
			_currentRank = _awardRankers.Count;
		}
		else if (_currentRank + value > _awardRankers.Count) {
			_currentRank = 1;
		}
		else {
			_currentRank += value;
		}
	}

	/// <summary>
	/// position 번호 갱신
	/// </summary>
	private void RefreshCurrentPosition()
	{
		// idle 시퀀스 구하기
		_currentPosition = _isShowNextRanker ? ++_currentPosition : --_currentPosition;;
		// The position wraps within 0 to 3, so each camera and idle sequence array needs at least
		// 4 entries.
		if (_currentPosition < 0) {
			_currentPosition = 3;
		}
		else if (_currentPosition > 3) {
			_currentPosition = 0;
		}
	}

	/// <summary>
	/// FSM에게 이벤트 던지기
	/// </summary>
	/// <returns>The event to FS.</returns>
	/// <param name="msg">Message</param>
	public void SendEventToFSM(string msg)
	{
		if (_fsm == null) {
			return;
		}

		_fsm.SendEvent(msg);	
	}
}
