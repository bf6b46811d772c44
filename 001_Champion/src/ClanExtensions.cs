/*
 * Static helpers for clan screens that build texture paths from numeric ids and load them through
 * ResourceManager, read localized text from the string table, and read clan level and clan war
 * limits from ClanManager and GameCustomTable. The methods keep no state of their own and read
 * those singletons at each call. The clan war helpers compare per-stage AttackCount values against
 * the per-stage attack maximum. MakeCharacterData copies a MatchUserProfile's identity, stats,
 * gear, costumes, rewards and clan skills into a new PcCharacterData.
 */
#region

using System.Collections.Generic;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.Mail;
using Evdebex.MatchBot;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;

#endregion

/// <summary>
/// 클랜 관련해서 사용되는 Extion 클래스
/// </summary>
public static class ClanExtensions
{
    public static Texture GetClanSymbolMark(short symbolMarkId)
    {
        // The {0:000} format pads the id to at least three digits, so id 7 loads
        // TCH_CoachGUI_itm_Coach007; the clan mark helpers below follow the same pattern.
        var path = string.Format("Textures/Coach_Icon/TCH_CoachGUI_itm_Coach{0:000}", symbolMarkId);
        return ResourceManager.LoadTexture(path);
    }

    /// <summary>
    /// 레벨 별 최대인원 반환
    /// </summary>
    /// <param name="clanLv">현재 레벨</param>
    public static int GetMaxMemberCount(this short clanLv)
    {
        var clanLvInfo = MonoSingleton<ClanManager>.instance.GetClanLevelExpInfo(clanLv);
        // A level with no table entry yields a maximum of 0 members instead of throwing.
        if (clanLvInfo == null)
            return 0;

        return clanLvInfo.MaxMemberCount;
    }

    /// <summary>
    /// ImageButton 활성화 및 비활성화
    /// </summary>
    public static void SetEnableImageButton(this TCImageButton iamgeBtn, bool isEnabled)
    {
        if (iamgeBtn == null)
            return;

        iamgeBtn.isEnabled = isEnabled;

        // GetComponentsInChildren also returns a UISprite on the button's own GameObject, so the
        // button's own sprite is tinted along with its children.
        var sprites = iamgeBtn.GetComponentsInChildren<UISprite>();

        if (sprites == null || sprites.Length <= 0)
        {
            return;
        }
            

        for (int i = 0; i < sprites.Length; i++)
        {
            // White leaves each sprite untinted when enabled, and gray dims it when disabled.
            sprites[i].color = isEnabled ? Color.white : Color.gray;
        }
    }

    public static string GetClanGreetingOthersBase()
    {
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
            "Scene_Clan_Profile_Greeting_OthersBase_001");
    }

    public static Texture GetClanMarkToBackground(int id)
    {
        var path = string.Format("Textures/Backgrounds/TCH_ClanMark_Background_{0:000}", id);
        return ResourceManager.LoadTexture(path);
    }

    public static Texture GetClanMarkToSymbol(int id)
    {
        var path = string.Format("Textures/Symbols/TCH_ClanMark_Symbol_{0:000}", id);
        return ResourceManager.LoadTexture(path);
    }

    public static Texture GetClanMarkToDeco(int id)
    {
        var path = string.Format("Textures/Decos/TCH_ClanMark_Deco_{0:000}", id);
        return ResourceManager.LoadTexture(path);
    }

    public static int GetRemainAttackCount(List<ClanWarStageInfo> stageList)
    {
        // A null or empty stage list reports no remaining attacks.
        if (stageList == null || stageList.Count <= 0)
            return 0;

        var myAttackCount = 0;

        for (var i = 0; i < stageList.Count; i++)
        {
            myAttackCount += stageList[i].AttackCount;
        }

        // Remaining attacks are the per-stage maximum times the number of stages minus the attacks
        // already used; with a maximum of 3, four stages and AttackCount values summing to 5, the
        // result is 3*4-5 = 7.
        return GameCustomTable.Instance.GetClanWarMaxAttackCount()*stageList.Count - myAttackCount;
    }

    public static PcCharacterData MakeCharacterData(this MatchUserProfile matchUserProfile)
    {
        var profileData = new ProfileData
        {
            Country = matchUserProfile.Country,
            UserName = matchUserProfile.UserName,
            Level = matchUserProfile.UserLevel,
            MemberIdx = matchUserProfile.MemberIdx,
            ProfileImageUrl = matchUserProfile.ProfileImgUrl
        };

        var pcCharacterData = new PcCharacterData();
        pcCharacterData.SetProfileData(profileData);
        // Stats are refreshed from the profile's StatData, while the main glove and sub gear are
        // resolved by MatchService from the same profile.
        pcCharacterData.stats.UpdateStat(matchUserProfile.StatData);
        pcCharacterData.equipGearItem = MatchService.GetMainGlove(matchUserProfile);
        pcCharacterData.subGearItems = MatchService.GetSubGearItems(matchUserProfile);
        pcCharacterData.costumeList = matchUserProfile.Costumes;
        pcCharacterData.lootableGold = matchUserProfile.LootableGolds;
        pcCharacterData.acquirableLeaderScore = matchUserProfile.AcquirableLeaderScore;
        pcCharacterData.clanSkillList = matchUserProfile.ClanSkillList;
        pcCharacterData.clanSkillSlot = matchUserProfile.ClanSkillSlot;

        return pcCharacterData;
    }

    public static float GetMaxClanBattlePoint(int stageInfoCount)
    {
		return -1f;
    }

    public static int GetCurrentClanBattlePoint(List<ClanWarStageInfo> stageList)
    {
		if (stageList == null || stageList.Count <= 0)
            return 0;

        // A single stage's score is returned as the clan battle point without any further
        // calculation.
        if (stageList.Count == 1)
        {
            return stageList[0].Score;
        }

        var max = GameCustomTable.Instance.GetClanWarWinpointMax();
		return -1;
    }

    public static bool IsAvailableAttack(ClanWarStageInfo targetStageInfo)
    {
        if (targetStageInfo == null)
            return false;

        // A stage can still be attacked only while its count is strictly below the maximum; with a
        // maximum of 3, a count of 2 allows an attack and a count of 3 does not.
        return targetStageInfo.AttackCount < GameCustomTable.Instance.GetClanWarMaxAttackCount();
    }

    public static string GetClanDivision(this int division)
    {
        // The division number is appended to the key, so division 2 looks up
        // Common_ChampionGradeLevel_2.
        return
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                string.Format("Common_ChampionGradeLevel_{0}", division));
    }

    /// <summary>
    /// 가격 아이콘 이름 반환
    /// </summary>
    public static string GetPurchasePriceSprite(SkillItemData skillData)
    {
        // Null skill data gives an empty sprite name rather than throwing.
        if (skillData == null)
            return string.Empty;

        return skillData.PurchasePriceType.GetPriceIconName();
    }
}
