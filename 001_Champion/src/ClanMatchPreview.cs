/*
 * Drives the clan-war match preview panel. Init shows the panel, resets the opponent comparison,
 * hides every cached win-point icon, then starts a coroutine that reveals up to five remaining win
 * points one at a time, and sets the start button from the current war state. While the war is in
 * the Ready state, a second coroutine waits until one second past the war's start time and
 * refreshes the button again. Win-point items are created on demand and kept in winPointList
 * across Init calls, so later calls reuse them. Close hides the panel and closes the comparison
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.StringTable;
using TelteRex.Util;
//유니티의 Event기반으로 하지 않고 상태값에 따라서 인터페이스 형태의 객체로 실행된다.
public class ClanMatchPreview : MonoBehaviour , IMatchPreview
{
	[SerializeField] UILabel _needAttackCount;
	[SerializeField] UITable winPointTable;
    [SerializeField] private UIButton startButton;
    [SerializeField] private UILabel startBtnText;
    [SerializeField] private UISprite spriteEffect;

    [SerializeField] private OpponentCompare _opponentCompare;

	/// <summary>
	/// Grows only when more icons are needed than already exist; items are never removed, only
	/// shown or hidden.
	/// </summary>
	List<ClanWinPointItem> winPointList = new List<ClanWinPointItem>();

	public void Init()
	{
		gameObject.SetActive(true);

		if (_opponentCompare != null)
		{
			_opponentCompare.Init();
		}
        

		// Hides all cached icons so that the animation can re-enable just the ones the current
		// score needs.
		for (int i = 0; i < winPointList.Count; i++)
			winPointList[i].gameObject.SetActive(false);

		if (ClanManager.available && ClanManager.instance.selectedWarStageInfo != null)
		{
			// The attack-count label is always formatted with the value 1 here.
			_needAttackCount.text = StringTable.Instance.Format("Clan_BattleMenu_MyAttackValue", 1);
            StartCoroutine("OnWinPointAnimation");
        }

		//대전 전 상태라면 남은 시간에 따라서 버튼을 리프레쉬 해야한다.
		OnRefreshStartButton();
		// Only the Ready state schedules the timed refresh; in any other state the button keeps
		// what OnRefreshStartButton just set.
		if (ClanManager.instance.GetClanWarState() == ClanState.Ready)
			StartCoroutine("OnRefreshWarState");
	}

	IEnumerator OnWinPointAnimation()
	{
		// Waits frame by frame until the panel manager's isBringing flag clears, so the animation
		// starts after that state ends.
		while (MonoSingleton<UIPanelManager>.instance.isBringing)
			yield return null;

		if (winPointTable != null)
		{
			int cachedWinPointCount = winPointList.Count;
			// Remaining points are the configured maximum minus the current score, capped at 5.
			// For example, max 10 and score 7 gives 3, and score 2 gives 8, which is capped to 5.
			// A score above the maximum gives a negative value, so no icons are created or shown.
			int remainWinPoint = Mathf.Min(BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetClanWarWinpointMax() -ClanManager.instance.selectedWarStageInfo.Score, 5);

			// Creates only the shortfall: 3 remaining with 1 cached creates 2, and 3 remaining
			// with 5 cached creates none.
			for (int i = 0; i < Mathf.Max(remainWinPoint - cachedWinPointCount,0); i++)
			{
				ClanWinPointItem winPoint = GameObjectUtils.AttatchObject<ClanWinPointItem>(winPointTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanWinPoint"));
				if (winPoint != null)
				{
					winPointList.Add(winPoint);
				}
			}

			for (int i = 0; i < winPointList.Count; i++)
			{
				//현재의 점수 보다 낮은 수가 있다면 그걸 활성화 해주고 1부터 시작해서 점차적으로 플러스되는걸 보여준다. 현재점수보다 큰게 있다면 안해줌.
				winPointList[i].gameObject.SetActive(remainWinPoint > i);
				// Each visible icon plays its ping-pong animation, the table is repositioned, and
				// the coroutine waits that icon's animationLength before it shows the next one, so
				// the points appear one after another.
				if (remainWinPoint > i)
				{
					winPointList[i].SelectClanWinPointAnimation(ClanWinPointAnimationType.PING_PONG);
					winPointList[i].ShowFrontClanWinPoint(true, true, true);
					winPointList[i].CalculateNextDepth();//기존 카운트 + 셀 위치로 삽입.
					winPointTable.Reposition();
					yield return YieldInstructionCache.WaitForSeconds(winPointList[i].animationLength);
				}
			}
		}
	}

	IEnumerator OnRefreshWarState()
	{
       if (ClanManager.instance.GetClanWarState() == ClanState.Ready && ClanManager.instance.clanWarInfo != null)
        {
            // Seconds until StartDate. If the start time has already passed, this is negative and
            // Max clamps the wait to 0. With 30 seconds left, the wait is 31 seconds.
            float remainTime = (float)(ClanManager.instance.clanWarInfo.StartDate - CommonUtil.UTCNow).TotalSeconds;
            yield return YieldInstructionCache.WaitForSeconds(Mathf.Max(remainTime + 1, 0f));
        }

        OnRefreshStartButton();
	}

	void OnRefreshStartButton()
	{
		ClanState warState = ClanManager.instance.GetClanWarState();

        // The button and its effect sprite are active only in the Start state.
        startButton.isEnabled = warState == ClanState.Start;

        spriteEffect.cachedGameObject.SetActive(warState == ClanState.Start);

		// Ready shows the ready-to-fight text; every other state, Start included, shows the
		// game-start text.
		startBtnText.text = warState == ClanState.Ready ? StringTable.Instance.GetItem("Scene_Clan_BattleMap_ReadytoFight") : StringTable.Instance.GetItem("Scene_GameReady_Button_GameStart");
    }

	public void Close()
	{
		gameObject.SetActive(false);

		if (_opponentCompare != null)
		{
			_opponentCompare.Close();
		}
	}


    public void OnHelpClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.ClanRemainAttackCount, true);
    }

    /// <summary>
    /// Required by IMatchPreview; this panel does nothing on search-state changes.
    /// </summary>
    public void UpdateUI(OpponentSearchState searchState)
    {
    }

}
