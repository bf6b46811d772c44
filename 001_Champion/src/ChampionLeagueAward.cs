/*
 * Copies the division league's award list, sorts it by rank and adds each ranker's belt reward to
 * their costume list before the shared award flow starts. When the podium or a camera rotation
 * finishes, a belt effect is scheduled with Invoke after a rank-based delay. The effect is taken
 * from a cache keyed by belt parts name, or instantiated from a matching template. It is then
 * attached to the pelvis bone of the character at the current position. Reward popups are queued
 * once after all rankers have been shown, and Exit destroys every cached effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Evdebex.DivisionLeague;
using Evdebex.GameItem;
using Evdebex.LeagueAward;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;

using JaltaVan;

public class ChampionLeagueAward : BasicAwardAction
{
	// effect 출력될 delay
	[SerializeField] private float[] _effectActiveDelay;
	// 벨트 프리팹들을 이름서 찾아내기 위해 존재해야 함
	[SerializeField] private List<GameObject> _beltEffectObjests;

	/// <summary>
	/// Cache of instantiated belt effects keyed by costume partsName + "effect". GetEffect fills it
	/// lazily, CreateBeltEffect hides its entries, and DestroyEffects destroys them on Exit.
	/// </summary>
	private Dictionary<string, GameObject> effects;
	protected List<GameObject> _beltEffectList;
	/// <summary>
	/// Set the first time the popups are queued, so later ShowRanker finishes do not queue them
	/// again.
	/// </summary>
	private bool isShowRewardPopup;

	public override void Init()
	{
		// Copying into a new list lets the sort below reorder rankers without reordering the
		// manager's AwardList. The element objects are shared, so AdjustCostumeList still changes
		// the entries held here.
		_awardRankers = new List<LeagueAwardData>();
		for(int i = 0; i < DivisionLeagueManager.instance.AwardList.Count; i++)
		{
			_awardRankers.Add(DivisionLeagueManager.instance.AwardList[i]);
		}

		if (_awardRankers != null) {
			// Ascending by rank, so rank n sits at index n - 1, which is how _currentRank indexes
			// this list.
			_awardRankers.Sort((a, b) => DivisionLeagueManager.instance.GetRank(a.MemberIdx, true).CompareTo(DivisionLeagueManager.instance.GetRank(b.MemberIdx, true)));
		}
		// Runs before base.Init so that belt items are already in each costume list when PrePlay
		// equips rankers.
		AdjustCostumeList();

		base.Init();
	}
	
	/// <summary>
	/// Does not call base.Exit. It opens the grade-change popup, shows the navigation buttons
	/// again, hides the ranker info and destroys the belt effects.
	/// </summary>
	public override void Exit ()
	{
        UIPopupUtil.ShowPopup("LeagueGradeChangePopup", null, true );

		_prevBtn.SetActive(true);
		_nextBtn.SetActive(true);

		_currentRankerInfo.gameObject.SetActive(false);

		DestroyEffects();
	}

	protected override void SetExitButtonLabel()
	{
		if (_exitLabel != null) {
			_exitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_AwardsCeremony_AwardsCeremonyFlow_Button_Next");
		}
	}

	public override void Detail ()
	{
		base.Detail();
		
		DivisionLeagueManager.instance.ShowLastWeekPopupInfo();
	}

	protected override void ShowRewardPopup()
	{
		List<RewardItem> rewardList = DivisionLeagueManager.instance.RewardList;
		if (rewardList == null) {
			return ;
		}
		
		long memberIdx = PCDataManager.instance.MEMBER_IDX;
		
		// The title and description come from the viewer's own division. One popup is inserted per
		// reward item, and every popup gets the same title and description.
		DivisionRankingProfileData myProfileData = DivisionLeagueManager.instance.GetProfileData(memberIdx);
		int divisionId = myProfileData.DIVISION;		// 현재 마이페이지 소유 임시 division 번호
		string gradeLevelItem = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", divisionId));
		string popupTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AwardsCeremony_ChampionLeagueReward_Title");
		string popupDesc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_AwardsCeremony_ChampionLeagueReward_Desc", gradeLevelItem);
		
		for(int i = 0; i < rewardList.Count; i++)
		{
			UIPopupUtil.InsertRewardPopup(rewardList[i], popupTitle, popupDesc);
		}
	}

	protected override List<InventoryItem> GetRankerCostumeList(int rank) 
	{
		if (_awardRankers == null || _awardRankers.Count < rank) {
			return null;
		}
		
		return _awardRankers[rank - 1].costumeList;
	}
	
	protected void CreateBeltEffect(int rank)
	{
		// Returns when rank is past the end of the list.
		if (_awardRankers.Count < rank) {
			return;
		}
		
		float delay = 0f;
		
		DivisionLeagueAwardData awardData = _awardRankers[rank - 1] as DivisionLeagueAwardData;
		if (awardData != null) {
			// For example, if GetRank returns 2, the index is 1 and the delay is
			// _effectActiveDelay[1]. An index out of range, or data that is not
			// DivisionLeagueAwardData, leaves the delay at 0.
			int currentRank = DivisionLeagueManager.instance.GetRank(awardData.MemberIdx, true) - 1; // div league service에서 이미 1 빼기 시행한 상태로 옴
			if (0 <= currentRank && currentRank < _effectActiveDelay.Length) {
				delay = _effectActiveDelay[currentRank];
			}
		}
		
		// Hides the previous belt right away, so it does not stay visible during the delay.
		if (effects != null) {
			foreach (KeyValuePair<string, GameObject> kvp in effects) {
				kvp.Value.SetActive(false);
			}
		}
		
		// Cancelling first keeps only one ShowBeltEffect pending. An earlier call that has not
		// fired yet cannot show a belt for an outdated rank.
		CancelInvoke("ShowBeltEffect");
		Invoke("ShowBeltEffect", delay);
	}

	protected override void FinishedPlay(JaltaVan.USSequencer playedSeq = null)
	{
		// The effect runs later through Invoke. It reads _currentRank and the current character
		// when it fires, which is after base.FinishedPlay below has already moved _currentPosition
		// on a camera rotation.
		if (CurrentFSMStateName.Equals("ShowPodium")) {
			CreateBeltEffect(_currentRank);
		}
		else if (CurrentFSMStateName.Equals("CameraRotate")) {
			CreateBeltEffect(_currentRank);
		}
		else if (CurrentFSMStateName.Equals("ShowRanker")) {
			// IsAllFinished is read before base.FinishedPlay can set it. So on the pass where the
			// last rank sets it, the popups wait until the next ShowRanker finish.
			if (IsAllFinished && !isShowRewardPopup) {
				isShowRewardPopup = true;
				ShowRewardPopup();
			}
		}

		base.FinishedPlay(playedSeq);
	}

	private void AdjustCostumeList()
	{
		// For each award, reads the reward items of the previous week for that ranker's division
		// and rank. Each reward of TYPE "I" whose item is a belt costume is appended as an
		// InventoryItem with sn and ItemValue 0.
		if (!MonoSingleton<DivisionLeagueManager>.available) return;

		var manager = DivisionLeagueManager.instance;
		var awardList = manager.AwardList;
		if( awardList == null || awardList.Count == 0 ) return ;

		for (int i = 0; i < awardList.Count; i++)
		{
			var award = awardList[i];
			if( award == null ) continue;

			int rank = manager.GetRank(award.MemberIdx, true);
			var profile = manager.GetProfileData(award.MemberIdx);
			if( profile == null ) continue;

			var rewardItems = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(manager.PrevWeekIdx, profile.DIVISION, rank);
			if( rewardItems == null || rewardItems.Count == 0 ) continue;

			for (int j = 0; j < rewardItems.Count; j++)
			{
				RewardItem reward = rewardItems[j];
				if( reward.TYPE != "I" ) continue;

				var costume = GameItemTable.Instance.GetItemData(reward.ID) as CostumeItemData;
				if( costume == null || costume.costumeType != CostumeType.BELT ) continue;

				var invenItem = new InventoryItem {id = costume.itemID, sn = 0, ItemValue = 0};
				award.costumeList.Add(invenItem);
			}
			
		}
	}

	/// <summary>
	/// 벨트 이펙트 출력
	/// </summary>
	private void ShowBeltEffect()
	{
		if (!MonoSingleton<DivisionLeagueManager>.available) return;
		
		List<LeagueAwardData> awardList = _awardRankers;
		if (awardList == null || _currentRank > awardList.Count) {
			return;
		}

		// This uses the sorted _awardRankers, the same order that _currentRank follows.
		DivisionLeagueAwardData data = awardList[_currentRank - 1] as DivisionLeagueAwardData;
		
		GameObject effect = GetEffect(data);
		
		if (effect == null) {
			return ;
		}

		// The effect is parented to the pelvis bone with a fixed local offset and rotation, so it
		// moves with the character's animation.
		Transform characterTransfrom = GetCurrentCharacter().FindTransform("Bip001 Pelvis");

		effect.transform.parent = characterTransfrom;
		effect.transform.localPosition = new Vector3(-1.035084f, 0.3145515f, -0.02344402f);
		effect.transform.localRotation = Quaternion.Euler(new Vector3(-85.00009f, 40.28526f, 49.85302f));
		effect.SetActive(true);
	}

	/// <summary>
	/// Hides every cached effect, then returns the effect for the first belt reward that has a
	/// template named partsName + "effect". It returns the cached instance when one exists and
	/// otherwise instantiates and caches a new one. It returns null when no reward matches.
	/// </summary>
	private GameObject GetEffect(DivisionLeagueAwardData data)
	{
		if (data == null) {
			return null;
		}

		if( effects == null ) {
			effects = new Dictionary<string, GameObject>();
		}

		int division = DivisionLeagueManager.instance.GetProfileData(data.MemberIdx).DIVISION;
		int rank = DivisionLeagueManager.instance.GetRank(data.MemberIdx, true);

		foreach (var kvp in effects) {
			if (kvp.Value == null) continue;
			kvp.Value.SetActive(false);
		}

		List<RewardItem> rewardItems = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(DivisionLeagueManager.instance.PrevWeekIdx, division, rank);
		for (int i = 0; i < rewardItems.Count; i++) {
			RewardItem reward = rewardItems[i];

			if( reward.TYPE != "I" ) continue;

			var costume = GameItemTable.Instance.GetItemData(reward.ID) as CostumeItemData;
			if( costume == null || costume.costumeType != CostumeType.BELT ) continue;

			var effectKey = costume.partsName + "effect";

			var effectOrigin = _beltEffectObjests.Find(v => v.name == effectKey);
			if( effectOrigin == null ) continue;
			
			if( effects.ContainsKey(effectKey) ) return effects[effectKey];

			GameObject effect = GameObject.Instantiate(effectOrigin);
			effects.Add(effectKey, effect);
			return effect;
		}

		return null;
	}

	private void DestroyEffects()
	{
		if (effects == null) {
			return;
		}
		
		var enumerator = effects.Values.GetEnumerator();
		while (enumerator.MoveNext()) {
			GameObjectUtils.SafeDestroy(enumerator.Current);
		}
	}
}
