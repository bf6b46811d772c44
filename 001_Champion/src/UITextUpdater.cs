/*
 * Mirrors one selected game value (gold, stars, level, names, round count, mail count or clan
 * values) onto a set of labels, or onto a scoring animation. RefreshText, called from OnEnable,
 * OnPurchaseSuccess and through its MaldivesService OnRefresh attribute, only raises a dirty flag.
 * LateUpdate does the real work at most once per frame, so several refreshes in one frame cost a
 * single update. UpdateText switches on _updateType and reads the value from singletons. It sends
 * numbers to UpdateScoring when a scoring component is assigned and formats them as text
 * otherwise. Both outputs cache the last value and skip repeats, so an unchanged value neither
 * rewrites labels nor restarts animations or FSM events.
 */
using TelteRex;
using System;
using UnityEngine;
using Firebase;
using DG.Tweening;
using Evdebex.StringTable;
using Evdebex.MatchRound;
using Evdebex.Xml;



public class UITextUpdater : MonoBehaviour
{
	/// <summary>
	/// Unity serializes the selected member as its integer value, starting from GOLD = 0, so
	/// reordering or inserting members changes what existing components show.
	/// </summary>
	public enum eUpdateType
	{
		GOLD = 0,
		STAR,
		LEVEL,
		CONDITION,
		PLAYER_NAME,
		ENEMY_NAME,
		ENEMY_LEVEL,
		ROUND_COUNT,
		ONLY_LEVEL,
        TICKET,
        RANKING_SCORE,
        MAIL_COUNT,
        BLACK_GOLD,
        SPIRIT,
        CLAN_RANKING_SCORE,
        MAX,
	}
	
	public eUpdateType _updateType;
	
	/// <summary>
	/// Every entry receives the same text, and UpdateText(string) writes each entry without a null
	/// check, so no element may be left empty.
	/// </summary>
	public UILabel[] _labels;
	
	/// <summary>
	/// Optional; it is sent the "start" event each time a scoring value actually changes.
	/// </summary>
	public PlayMakerFSM _fsm;
	public UIScoringBase _scoring;
	/// <summary>
	/// When true, dirty is never cleared, so the value is read again every frame; the caches still
	/// keep labels and animations untouched until the value differs.
	/// </summary>
	public bool _refreshAlways;
	/// <summary>
	/// Holds the last text written to the labels, so an identical text can be skipped.
	/// </summary>
	string cachedString = string.Empty;

	/// <summary>
	/// Hold the last numbers passed to the scoring animation, one per overload; they are null until
	/// the first call, so the first value always plays.
	/// </summary>
	double? cachedRealNumber;
	long? cachedNaturalNumber;

	private bool dirty;

	private void OnEnable()
	{
		RefreshText();
	}

	private void OnPurchaseSuccess()
	{
		RefreshText();
	}

	[MaldivesService(eMaldivesService.OnRefresh)]
	public void RefreshText()
	{
		// Only marks the component; the value is read in LateUpdate, after every Update of the
		// frame, so changes made earlier in that frame are included.
		dirty = true;
	}

	private void LateUpdate()
	{
		if (dirty)
		{
			UpdateText();
			// Clears the flag unless _refreshAlways is set, in which case the value is re-read
			// every frame.
			dirty = _refreshAlways;
		}
	}

	void UpdateText()
	{
		// Applies to gold, star, ranking, spirit and clan scores whenever no scoring component is
		// assigned.
		string numberFormat = StringTableExtension.NumberFormat;

		switch (_updateType)
		{
			case eUpdateType.GOLD:
				// With a scoring component the number is animated instead of formatted, and the
				// property's declared type selects the long or double overload.
				if (_scoring != null)
					UpdateScoring(MonoSingleton<PCDataManager>.instance.money);
				else
					UpdateText(MonoSingleton<PCDataManager>.instance.money.ToString(numberFormat));
				break;

			case eUpdateType.STAR:
				if (_scoring != null)
					UpdateScoring(MonoSingleton<PCDataManager>.instance.totalCash);
				else
					UpdateText(MonoSingleton<PCDataManager>.instance.totalCash.ToString(numberFormat));
				break;

			case eUpdateType.RANKING_SCORE:
				// While PCDataManager is not available the update is skipped entirely and the
				// labels keep their previous text.
				if (MonoSingleton<PCDataManager>.available)
				{
					if (_scoring != null)
						UpdateScoring(MonoSingleton<PCDataManager>.instance.LeaderScore);
					else
						UpdateText(MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(numberFormat));
				}
				break;

			case eUpdateType.LEVEL:
				// The level is inserted into the localized "TopMenu_LvValue_Color" format string.
				UpdateText(string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("TopMenu_LvValue_Color"), MonoSingleton<PCDataManager>.instance.level));
				break;

			case eUpdateType.CONDITION:
				UpdateText(MonoSingleton<GameManager>.instance.conditionSystem.currentConditionValue.ToString());
				break;

			case eUpdateType.ENEMY_NAME:
				// The name source depends on the mode: a replay uses the stored enemy profile, a
				// knockout fight or a knockout result screen uses the picked NPC, and anything
				// else uses the selected Npc; with no selection the labels keep their old text.
				if (MonoSingleton<GameManager>.instance.curGameMode is NewReplayMode)
				{
					UpdateText(MonoSingleton<NewReplayManager>.instance.enemyProfile.UserName);
				}
				else if (
					MonoSingleton<GameManager>.instance.curGameMode is KnockoutFightMode ||
					(MonoSingleton<GameManager>.instance.curGameMode is GameResultMode && MonoSingleton<GameManager>.instance.matchType == MatchType.KNOCKOUT)
				) {
						UpdateText(MonoSingleton<KnockoutManager>.instance.pickedNpcData.UserName);
				}
				else
				{
					if (Npc.instance.selected != null)
						UpdateText(Npc.instance.selected.name);
				}
				break;

			case eUpdateType.PLAYER_NAME:
				string name = string.Empty;

				// Sources are checked in priority order: intro tutorial name, then replay profile,
				// then photo match, then the stored user name.
				if (IntroTutorialManager.instance.use)
				{
					name = IntroTutorialManager.instance.playerName;
				}
				else if (MonoSingleton<GameManager>.instance.curGameMode is NewReplayMode)
				{
					name = MonoSingleton<NewReplayManager>.instance.playerProfile.UserName;
				}
				else if (MonoSingleton<GameManager>.instance.isPhotoMatch)	// 포토매치
				{
					name = MonoSingleton<PhotoMatchManager>.instance.GetPlayerName();
				}
				else
				{
					name = MonoSingleton<PCDataManager>.instance.userName;
				}

				UpdateText(Evdebex.StringTable.StringTable.Instance.Format("Scene_Main_NickName_Color", name));
				break;

			case eUpdateType.ENEMY_LEVEL:
				if (Npc.instance.selected != null)
				{
					UpdateText(string.Format(Evdebex.StringTable.StringTable.Instance.GetItem("Label_DisplayLevel"), Npc.instance.selected.level));
				}
				break;

			case eUpdateType.ROUND_COUNT:
				// During the break between rounds, a fixed text replaces the round number.
				if (MonoSingleton<GameManager>.instance.curStateName.Equals("BreakTime"))
				{
					UpdateText("Next Round");
				}
				else
				{
					// The clamp keeps the display within 1 to roundCount; with roundCount 3, a
					// count of 0 shows "ROUND 1" and a count of 4 shows "ROUND 3".
					UpdateText(string.Format("ROUND {0}", Mathf.Clamp(MonoSingleton<GameManager>.instance.currentRoundCount, 1, MonoSingleton<Constants>.instance.roundCount)));
				}
				break;

			case eUpdateType.ONLY_LEVEL:
				UpdateText(MonoSingleton<PCDataManager>.instance.level.ToString());
				break;

            case eUpdateType.MAIL_COUNT:
                if (MaldivesMailPost.Available)
                {
                    UpdateText(MaldivesMailPost.Instance.MailCount.ToString());
                }
                break;
            case eUpdateType.BLACK_GOLD:
                break;
            case eUpdateType.SPIRIT:
                // Spirit gold is shown only when the player belongs to a clan (ClanIdx > 0) and
                // both clan info and own member info are loaded; otherwise nothing is written.
                if (MonoSingleton<PCDataManager>.available
                    && MonoSingleton<PCDataManager>.instance.ClanIdx > 0
                    && MonoSingleton<ClanManager>.instance.clanInfo != null
                    && MonoSingleton<ClanManager>.instance.myClanMemberInfo != null)
                {
                    if (_scoring != null)
                        UpdateScoring(MonoSingleton<PCDataManager>.instance.SpiritGold);
                    else
                        UpdateText(MonoSingleton<PCDataManager>.instance.SpiritGold.ToString(numberFormat));
                }
                break;
            case eUpdateType.CLAN_RANKING_SCORE:
                // The clan score needs clan membership and loaded division info; without them the
                // labels are left as they are.
                if (MonoSingleton<PCDataManager>.available 
                    && MonoSingleton<PCDataManager>.instance.ClanIdx > 0
                    && MonoSingleton<ClanManager>.instance.clanDivisionInfo != null)
                {
                    if (_scoring != null)
                        UpdateScoring(MonoSingleton<ClanManager>.instance.clanDivisionInfo.Score);
                    else
                        UpdateText(MonoSingleton<ClanManager>.instance.clanDivisionInfo.Score.ToString(numberFormat));
                }
                break;
        }
	}
	
	/// <summary>
	/// Calls Play only when _scoring is a UIScoringNaturalNumber. With any other scoring type the
	/// FSM event and the cache update still happen, with no animation.
	/// </summary>
	void UpdateScoring(long value)
	{
		if (cachedNaturalNumber != null && value == cachedNaturalNumber)
			return;

		if (_scoring != null)
		{
			UIScoringNaturalNumber natNumber = _scoring as UIScoringNaturalNumber;
			if (natNumber != null)
				natNumber.Play(value, 1f);
		}		
		
		if (_fsm != null)
		{
			_fsm.SendEvent("start");
		}			

		cachedNaturalNumber = value;
	}	

	/// <summary>
	/// Mirrors the long overload, with its own cache and UIScoringRealNumber as the animated type.
	/// </summary>
	void UpdateScoring(double value)
	{
		if (cachedRealNumber != null && value == cachedRealNumber)
			return;

		if (_scoring != null)
		{
			UIScoringRealNumber realNumber = _scoring as UIScoringRealNumber;
			if (realNumber != null)
				realNumber.Play(value, 1f);
		}		
		
		if (_fsm != null)
		{
			_fsm.SendEvent("start");
		}
	

		cachedRealNumber = value;
	}
	void UpdateText(string text)
	{
		// Compares string contents, so a text equal to the last one leaves every label untouched.
		if (text == cachedString)
			return;

		cachedString = text;
		
		foreach (UILabel label in _labels)
		{
			label.text = text;
		}
	}
}
