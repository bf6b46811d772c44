/*
 * Shows the outcome of a finished clan war from the war log passed in the intent under
 * CLAN_WAR_LOG_INFO. OnCreate compares the two scores to choose the win, lose or draw sequencer
 * and result item, plays it, and fills the score, trophy and black gold labels from localized
 * format strings. When the intent lacks the key, nothing is played and no label is filled.
 * OnNextClick switches the game to clan member mode and then confirms the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using JaltaVan;

/// <summary>
/// UI에서 클랜 결과창 만드는부분
/// </summary>
public class UIClanWarResultPopup : UIPopupActivity
{
    [SerializeField]
    private UILabel scoreText = null;
    [SerializeField]
    private UILabel trophyPointText = null;
    [SerializeField]
    private UILabel blackGoldText = null;

    [SerializeField]
    private USSequencer winSequencer = null;
    [SerializeField]
    private USSequencer loseSequencer = null;
    [SerializeField]
    private USSequencer drawSequencer = null;

    [SerializeField]
    private UIClanMatchResultItem winResultItem = null;
    [SerializeField]
    private UIClanMatchResultItem loseResultItem = null;
    [SerializeField]
    private UIClanMatchResultItem drawResultItem = null;

    private Evdebex.Clan.ClanWarLogInfo warLogInfo = null;

    private UIClanMarkFinishedItem myClanMarkFinishedItem = null;
    private UIClanMarkFinishedItem enemyClanMarkFinishedItem = null;

    /// <summary>
    /// 전쟁 결과와 보상을 여기서 보여줌
    /// </summary>
    public override void OnCreate(Intent it)
    {
        if (it.Contains("CLAN_WAR_LOG_INFO"))
        {
            warLogInfo = it["CLAN_WAR_LOG_INFO"] as Evdebex.Clan.ClanWarLogInfo;

            // Equal scores fall through to the draw branch, so exactly one of the three sequences
            // plays. For example, a score of 3 to 3 plays the draw sequence.
            if (warLogInfo.MyScore > warLogInfo.EnemyScore)
            {
                OnPlayWarResult(winSequencer, winResultItem);
            }
            else if (warLogInfo.MyScore < warLogInfo.EnemyScore)
            {
                OnPlayWarResult(loseSequencer, loseResultItem);
            }
            else
            {
                OnPlayWarResult(drawSequencer, drawResultItem);
            }
            scoreText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_TotalWinPoint", warLogInfo.MyScore, warLogInfo.EnemyScore);
            // The sign of Score picks the string key, and Mathf.Abs keeps the shown number
            // positive. A Score of -15 uses the minus key with 15, and a Score of 0 counts as a
            // gain.
            if (warLogInfo.Score >= 0)
            {
                trophyPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_GetTrophyPoint", Mathf.Abs(warLogInfo.Score));
            }
            else if (warLogInfo.Score < 0)
            {
                trophyPointText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_MinusTrophyPoint", Mathf.Abs(warLogInfo.Score));
            }
            blackGoldText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMatchResult_GetBlackGold", warLogInfo.ShareCash);
        }
    }

    /// <summary>
    /// 결과 시퀀서 재생하는부분
    /// </summary>
    private void OnPlayWarResult(USSequencer seq, UIClanMatchResultItem resultItem)
    {
        // If either argument is unassigned in the inspector, both playback and item setup are
        // skipped instead of throwing.
        if (seq == null || resultItem == null)
            return;

        seq.Play();

        if (resultItem != null && warLogInfo != null)
        {
            // This relies on OnCreate having set warLogInfo before calling here. The result item
            // receives the war log's symbol mark id and name.
            resultItem.Initialization(warLogInfo.SymbolMarkId, warLogInfo.Name);
        }
    }

    public override void OnClose()
    {
    }

    public void OnNextClick()
    {
        // The mode change is requested first, and OnOK then closes the popup.
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanMemberMode);
        OnOK();
    }
}
