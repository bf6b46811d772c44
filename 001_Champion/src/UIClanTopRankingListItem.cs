/*
 * Fills one row of the clan top ranking list from a ClanTopRankingItem: name, greeting, score, a
 * medal icon for ranks 1 to 3 or the rank number otherwise, and the rank as a percentage of all
 * clans. It also shows the rank change since yesterday, a climb sprite chosen from that change,
 * and the clan mark. Clicking the row requests the clan's profile and, on success, closes the
 * popup and switches to the clan profile game mode.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion.UI;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UIClanTopRankingListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel clanName;

    [SerializeField]
    private UILabel introduction;

    [SerializeField]
    private UILabel scoreText;

    [SerializeField]
    private UILabelHelper rankingText;

    [SerializeField]
    private UISprite rankingIcon;

    [SerializeField]
    private UISprite rankingClimb;

    [SerializeField]
    private UILabelHelper rankingRatioText;

    [SerializeField]
    private UILabelHelper rankingGapText;

    [SerializeField]
    private GameObject clanMarkParent;

    private ClanTopRankingItem clanTopRankingItem;

    /// <summary>
    /// Created on the first Initalization and reused on later calls, so the row holds a single clan
    /// mark child.
    /// </summary>
    private UIClanMarkFinishedItem clanMarkFinishedItem;

    private bool isRegister
    {
        get
        {
            if (clanTopRankingItem == null)
                return false;

            return clanTopRankingItem.TodayRank != 0;
        }
    }

    private bool isNewEntry
    {
        get
        {
            if (clanTopRankingItem == null)
                return false;

            return clanTopRankingItem.YesterdayRank == 0;
        }
    }

    /// <summary>
    /// Places gained since yesterday, positive when rising; a clan with YesterdayRank 0 counts as
    /// coming from TotalClanCount. Example: TotalClanCount 100, YesterdayRank 0, TodayRank 40 gives
    /// 60, while YesterdayRank 12, TodayRank 15 gives -3. It is 0 when TodayRank is 0 or there is
    /// no item.
    /// </summary>
    private int rankingGap
    {
        get
        {
            if (clanTopRankingItem == null || !isRegister)
                return 0;

            int YesterdayRank = isNewEntry ? clanTopRankingItem.TotalClanCount : clanTopRankingItem.YesterdayRank;

            return YesterdayRank - clanTopRankingItem.TodayRank;
        }
    }

    public void Initalization(ClanTopRankingItem item)
    {
        // A null item is stored before returning, so the row's labels keep their earlier text.
        clanTopRankingItem = item;

        if (clanTopRankingItem == null)
            return;

        clanName.text = StringTable.Instance.Format("Scene_Clan_Profile_ClanName", clanTopRankingItem.Name);
        // The n0 format adds group separators and drops decimals, so 12345 becomes 12,345 in an
        // English culture.
        scoreText.text = clanTopRankingItem.Score.ToString("n0");

        introduction.text = StringTable.Instance.Format("Popup_Clan_Ranking_Greeting_Desc", clanTopRankingItem.Introduction);

        OnRefreshRankingData();
        OnCreateClanMark(ref clanMarkFinishedItem, clanMarkParent, clanTopRankingItem.SymbolMarkId);
    }

    public void OnClanClick()
    {
        if (clanTopRankingItem == null)
            return;

        MonoSingleton<ClanManager>.instance.GetClanProfileInfo(clanTopRankingItem.ClanIdx, (MaldivesResult info_result, ClanProfileInfo profileInfo) => 
        {
            if (info_result.isSuccess)
            {
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
            }
        });
    }

    private void OnCreateClanMark(ref UIClanMarkFinishedItem targetItem, GameObject targetParent, string symbolMarkId)
    {
        if (targetItem == null)
            targetItem = targetParent.transform.AttatchObject<UIClanMarkFinishedItem>(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));

        targetItem.Initialization(symbolMarkId);
        targetItem.AutoCalculateNextDepth(clanMarkParent);
    }

    private void OnRefreshRankingData()
    {
        if (clanTopRankingItem == null)
            return;

        if (clanTopRankingItem.TodayRank <= 3)
        {
            rankingIcon.cachedGameObject.SetActive(true);
            rankingText.gameObject.SetActive(false);

            switch (clanTopRankingItem.TodayRank)
            {
                case 1:
                    rankingIcon.spriteName = "TCH_rank_ico_gold";
                    break;
                case 2:
                    rankingIcon.spriteName = "TCH_rank_ico_silver";
                    break;
                case 3:
                    rankingIcon.spriteName = "TCH_rank_ico_bronze";
                    break;
            }
        }
        else
        {
            rankingIcon.cachedGameObject.SetActive(false);

            if (rankingText != null)
            {
                rankingText.gameObject.SetActive(true);
                rankingText.DoRefresh(new object[] { clanTopRankingItem.TodayRank });
            }
        }

        if (rankingRatioText != null)
            rankingRatioText.DoRefresh(new object[] { GetRankRatio().ToString("F1") });

        if (rankingGapText != null)
            rankingGapText.DoRefresh(new object[] { rankingGap });

        if (rankingClimb != null)
            rankingClimb.spriteName = TextureExtensions.GetAdvanceRatioImage(GetAdvanceRatio());
    }

    private float GetRankRatio()
    {
        if (clanTopRankingItem == null)
            return 0;

        // Example: TodayRank 7 of 30 clans gives 23.333..., and rounding in tenths gives 23.3.
        float value = (float)clanTopRankingItem.TodayRank / (float)clanTopRankingItem.TotalClanCount * 100;

        return Mathf.Round(value / 0.1f) * 0.1f;
    }

    private eAdvanceRatio GetAdvanceRatio()
    {
        // DownSize, read from the constant table, is the step beyond which a move gets the
        // stronger Up_Down or Down_Down grade. A clan with TodayRank 0 has rankingGap 0, so it
        // returns Equal before these comparisons.
        int DownSize = (int)Evdebex.Constants.ConstantTable.Instance.Get(Evdebex.Constants.ConstantsType.UI_CLAN_RANKING_CRITERIA_RANK);
        int YesterdayRank = isNewEntry ? clanTopRankingItem.TotalClanCount : clanTopRankingItem.YesterdayRank;

        if (rankingGap == 0)
            return eAdvanceRatio.Equal;

        // Example with DownSize 10 and YesterdayRank 30: TodayRank 15 gives Up_Down because 25 <
        // 30, and TodayRank 25 gives Up. With YesterdayRank 10, TodayRank 25 gives Down_Down
        // because 25 > 20.
        if (clanTopRankingItem.TodayRank < YesterdayRank)
            return clanTopRankingItem.TodayRank + DownSize < YesterdayRank ? eAdvanceRatio.Up_Down : eAdvanceRatio.Up;
        else
            return clanTopRankingItem.TodayRank > YesterdayRank + DownSize ? eAdvanceRatio.Down_Down : eAdvanceRatio.Down;
    }
}
