/*
 * Extension and static helpers that turn table data, reward records and player profiles into UI
 * text, sprite names and widget state, and answer small gameplay checks. Reward icons and
 * descriptions are dispatched by the reward's TYPE code. A few codes have dedicated lookups in two
 * dictionaries, and every other code falls back to RewardTable. Reward text is built by a chain of
 * code comparisons that picks a StringTable key and formats an amount or a localized name into it.
 * Profile helpers fill labels, flags and thumbnails, substituting defaults when the profile or
 * value is missing. All lookups go through singleton tables and managers, so results reflect
 * whatever those instances hold at call time.
 */
using Evdebex;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TelteRex;
using Evdebex.Box;
using Evdebex.Bill;
using Evdebex.Coach;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.Country;
using Evdebex.GameItem;
using Evdebex.MatchRound;
using Evdebex.Rewards;
using Evdebex.Shop;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using Evdebex.UserData;

public static class MarlboroExtension
{
    /// <summary>When the gacha product's discount ends (its discount row's expiry); MinValue when it has no discount.</summary>
    public static System.DateTime GetGachaDiscountExpireDate(this Evdebex.Gacha.GachaPriceItem item)
    {
        // MinValue is also returned when the item is null, when the gacha singleton is not
        // available, or when its discount list is not loaded. Instance is only touched after
        // Available has been checked.
        if (item == null || !TelteRex.IxbenixsGacha.Available || TelteRex.IxbenixsGacha.Instance.GachaDiscountList == null) return System.DateTime.MinValue;
        // The discount row is looked up by both the gacha index and the item's current sales
        // count.
        var discount = TelteRex.IxbenixsGacha.Instance.FindDiscountData(item.GachaIdx, item.SalesCount);
        return discount != null ? discount.DiscountExpireDate : System.DateTime.MinValue;
    }

    /// <summary>A table value is valid when it is neither empty nor the tables' invalid marker.</summary>
    public static bool IsValidValue(this string value)
    {
        return XmlUtil.IsValidValue(value);
    }

    /// <summary>
    /// Signature shared by the per-type icon and description lookups stored in the two dispatch
    /// tables below.
    /// </summary>
    delegate string GetStringFunc(RewardItem reward);
    /// <summary>
    /// Reward TYPE codes that need their own icon lookup: "I" reads the game item table and "E"
    /// reads the box table. Any other code goes to RewardTable in GetIconName.
    /// </summary>
    static Dictionary<string, GetStringFunc> IconNameFuncs = new Dictionary<string, GetStringFunc>()
    {
        {"I", GetIconNameFromGameItem},
        {"E", GetIconNameFromBox},
    };
    /// <summary>
    /// Same dispatch for descriptions. Codes not listed here are formatted by GetDescFromCommon.
    /// </summary>
    static Dictionary<string, GetStringFunc> descFuncs = new Dictionary<string, GetStringFunc>()
    {
        {"E", GetDescFromBox},
        {"I", GetDescFromItem},
    };

    static string GetIconNameFromGameItem(RewardItem reward)
    {
        var data = GameItemTable.Instance.GetItemData(reward.ID);
        // Null when the id is not in the item table.
        return data != null ? data.iconName : null;
    }

    static string GetIconNameFromRewardTable(RewardItem reward)
    {
        // The icon is looked up by both type and value, so the same type can resolve differently
        // for different amounts.
        return RewardTable.Instance.GetIconData(reward.TYPE, reward.VALUE);
    }

    static string GetIconNameFromBox(RewardItem reward)
    {
        BoxData boxData = BoxTable.Instance.GetBoxData(reward.ID);

        // A missing box yields an empty string, whereas the game item lookup yields null.
        string result = string.Empty;

        if (boxData != null)
            result = boxData.BoxImage;

        return result;
    }

    public static string GetIconName(this RewardItem reward)
    {
        GetStringFunc func;
        // TryGetValue leaves func null for an unlisted code, so it falls back instead of throwing.
        // TYPE itself must not be null, because Dictionary rejects null keys.
        IconNameFuncs.TryGetValue(reward.TYPE, out func);

        if (func != null)
            return func(reward);

        return GetIconNameFromRewardTable(reward);
    }

    static string GetDescFromCommon(RewardItem reward)
    {
        // The template is chosen by type and filled with VALUE. For example, a reward with VALUE
        // 500 formats 500 into its type's description.
        string descId = RewardTable.Instance.GetDescId(reward.TYPE);
        return StringTable.Instance.Format(descId, new object[] { reward.VALUE });
    }

    static string GetDescFromBox(RewardItem reward)
    {
        // Stays null when the box id is unknown, and the template is then formatted with a null
        // argument.
        string boxTier = null;

        BoxData boxData = BoxTable.Instance.GetBoxData(reward.ID);
        if (boxData != null)
        {
            // BoxTier is a string id and is localized before it is placed into the template.
            boxTier = StringTable.Instance.GetItem(boxData.BoxTier);
        }

        string descId = RewardTable.Instance.GetDescId(reward.TYPE);
        return StringTable.Instance.Format(descId, new object[] { boxTier });
    }

    static string GetDescFromItem(RewardItem reward)
    {
        GameItemData data = GameItemTable.Instance.GetItemData(reward.ID);
        // Armor items get no description. Other items and unknown ids use the common template.
        if (data != null && data.category == GameItemCategory.Armor)
            return string.Empty;

        return GetDescFromCommon(reward);
    }

    public static string GetDesc(this RewardItem reward)
    {
        GetStringFunc func;
        // Same lookup pattern as GetIconName, but unlisted codes fall back to the common
        // description.
        descFuncs.TryGetValue(reward.TYPE, out func);

        if (func != null)
            return func(reward);

        return GetDescFromCommon(reward);
    }

    public static bool IsExpired(this CRMConditionInfo crm)
    {
        // A null condition counts as not expired.
        if (crm == null)
            return false;

        return TelteRex.Util.CommonUtil.IsExpired(crm.expired_date);
    }

    public static void SetUserName(this UILabelHelper label, IProfileBase profile)
    {
        if (label == null)
            return;

        // With no profile the label is still refreshed, with an empty name, so earlier text is
        // replaced.
        string userName = (profile != null) ? profile.UserName : string.Empty;
        label.DoRefresh(new object[] { userName });
    }

    public static void SetUserLevel(this UILabelHelper label, IProfileBase profile)
    {
        if (label == null)
            return;

        // Level defaults to 1 when there is no profile.
        int userLevel = (profile != null) ? profile.Level : 1;
        label.DoRefresh(new object[] { userLevel });
    }

    public static void SetLeagueScore(this UILabelHelper label, IProfileLeague profile)
    {
        if (label == null)
            return;

        // Without a profile an empty string is shown instead of a score.
        if (profile != null)
            label.DoRefresh(new object[] { profile.Score });
        else
            label.DoRefresh(new object[] { string.Empty });
    }

    public static void SetFlagImage(this UISprite sprite, IProfileBase profile)
    {
        // A null profile passes an empty code, which the string overload turns into the
        // unknown-country flag.
        if (profile != null)
            SetFlagImage(sprite, profile.Country);
        else
            SetFlagImage(sprite, string.Empty);
    }

    public static void SetFlagImage(this UISprite sprite, string countryCode)
    {
        if (sprite == null)
            return;

        // Empty codes and codes absent from CountryTable are replaced by the unknown code, so the
        // sprite is only ever named after a known country or the unknown one.
        if (string.IsNullOrEmpty(countryCode) || !CountryTable.Instance.Exists(countryCode))
        {
            countryCode = MaldivesNative.UnknownCountryCode;
        }

        sprite.spriteName = countryCode;
        // The sprite's width drives its height, and the aspect ratio is then reset.
        sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        sprite.ResetAspectRatio(1.0f);
    }

    public static string GetCountryDisplayName(this string countryCode)
    {
        string displayNameTextId = null;

        // The text id is "Common_CountryCode_" plus the code, e.g. "KR" gives
        // "Common_CountryCode_KR". Unlike SetFlagImage, a non-empty code is not checked against
        // CountryTable.
        if (string.IsNullOrEmpty(countryCode))
        {
            displayNameTextId = string.Format("Common_CountryCode_{0}", MaldivesNative.UnknownCountryCode);
        }
        else
        {
            displayNameTextId = string.Format("Common_CountryCode_{0}", countryCode);
        }

        return StringTable.Instance.GetItem(displayNameTextId);
    }

    public static bool SetThumbnailImage(this MonoBehaviour go, UITexture thumbnail, IProfileSocial profile)
    {
        // The social profile's URL is used as given, with no friend or visibility check.
        string url = (profile != null) ? profile.ProfileImageUrl : string.Empty;
        return SetThumbnailImage(go, thumbnail, url);
    }

    public static bool SetThumbnailImage(this MonoBehaviour go, UITexture thumbnail, ProfileBase profile)
    {
        string url = string.Empty;

        if (profile != null)
        {
            url = profile.ProfileImageUrl;

            // 서버 스펙 상 유저가 설정한 프로필 이미지는 정상적으로 내려오고, 유저가 정보공개를 설정한 경우는 공백이 내려온다고 함
            // 페이스북 연동등으로 자동으로 가져온 URL 값은 정보공개로 비공개여도 서버에서 계속해서 내려준다고 하지만,
            // 클라에서 추가로 검사를 진행
            if (!MaldivesFriend.IsExist(profile.MemberIdx) && !profile.IsVisibleProfileImg)
                url = string.Empty;
        }

        return SetThumbnailImage(go, thumbnail, url);
    }

    public static bool SetThumbnailImage(this MonoBehaviour go, UITexture thumbnail, string url)
    {
        // False means no remote picture was requested: either the widget is null or there is no
        // URL.
        if (thumbnail == null)
            return false;

        if (string.IsNullOrEmpty(url))
        {
            // An empty URL shows the default thumbnail, so a previously loaded picture does not
            // stay visible.
            thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            return false;
        }

        // The load is handed to SetProfilePicture with go passed along. True only reports that the
        // request was made.
        thumbnail.SetProfilePicture(go, url);
        return true;
    }

    /// <summary>
    /// 이전단계까지 다 만족하고
    /// 미션을 달성한 적이 없어야 함.
    /// </summary>
    public static bool CanComplete(this VipInfo vip, VipGradeType grade)
    {
        // 이전 grade까지 unlock되어 있는지 확인
        if ((int)grade > 1)
        {
            // Grades above 1 require the grade just below to be unlocked, e.g. grade 3 needs grade
            // 2. Grade 1 and lower skip this check.
            VipGradeType prev = grade - 1;
            if (vip.IsUnlock(prev) == false)
                return false;
        }

        // 이미 unlock한 상태라면 false
        if (vip.IsUnlock(grade))
            return false;

        // grade를 unlock할 수 있는지 확인
        VipData data = vip.data;
        if (data == null)
            return false;

        // The unlock requirement comes from the grade's option data. Missing data means the grade
        // cannot be completed.
        VipOptionData optData = vip.data.GetOptionData(grade);
        if (optData == null)
            return false;

        int achieveId = optData.unlockId;
        // True when the linked achievement can be completed now or has already been rewarded.
        return MonoSingleton<AchievementManager>.instance.CanComplete(achieveId) || MonoSingleton<AchievementManager>.instance.IsRewarded(achieveId);
    }


    public static string GetPriceIconName(this ShopItemData shopItem)
    {
        // Delegates to the string overload with the item's priceType code.
        return GetPriceIconName(shopItem.priceType);
    }

    public static string GetPriceIconName(this string priceType)
    {
        // "C" maps to the Star icon and "G" to the Gold icon. Any other code, "B" included, gives
        // an empty string. priceType must not be null, because Equals is called on it.
        if (priceType.Equals("C"))
        {
            return GetPriceIconName(eMoneyType.Star);
        }
        else if (priceType.Equals("G"))
        {
            return GetPriceIconName(eMoneyType.Gold);
        }

        return string.Empty;
    }

    public static string GetPriceIconName(this eMoneyType type)
    {
        switch (type)
        {
            // Gold uses "top_money" and Star uses "top_gold". Types not listed give an empty
            // string.
            case eMoneyType.Gold: return "top_money";
            case eMoneyType.Star: return "top_gold";
            case eMoneyType.BlackGold: return "TCH_ClanGUI_ico_BlackGold";
            case eMoneyType.Spirit: return "TCH_ClanGUI_ico_FightPoint";
        }

        return string.Empty;
    }

    public static long GetMoney(this string priceType, int priceItemId = 0)
    {
        // A non-zero priceItemId means the price is paid in an inventory item. Its count is
        // returned before priceType is read, so priceType may then be null.
        if (priceItemId != 0)
        {
            return MaldivesInventory.GetItemCount(priceItemId);
        }

        // "C" reads totalCash, "G" reads money and "B" reads SCoin. Any other code returns 0.
        if (priceType.Equals("C"))
        {
            return MonoSingleton<PCDataManager>.instance.totalCash;
        }
        else if (priceType.Equals("G"))
        {
            return MonoSingleton<PCDataManager>.instance.money;
        }
        else if (priceType.Equals("B"))
        {
            return MonoSingleton<PCDataManager>.instance.SCoin;
        }

        return 0;
    }

    public static long GetMoney(this bool isCash)
    {
        // True reads totalCash and false reads money, matching the "C" and "G" codes above.
        return isCash ? MonoSingleton<PCDataManager>.instance.totalCash : MonoSingleton<PCDataManager>.instance.money;
    }

    [System.Obsolete("훈련 시스템 개편으로 사용하지 않습니다.")]
    public static string GetTitleString(this Coach coach)
    {
        string result = string.Empty;

        // Only the first trainable stat's category is used. An empty list gives an empty string.
        if (coach.TrainableStats.Count > 0)
        {
            result = StringTable.Instance.GetStatCategory(coach.TrainableStats[0].Stats_ID);
        }

        return result;
    }

    public static string GetDisplayName(this InAppItemData item)
    {
        // Billing products show the goods amount with "n0" grouping, e.g. 1200 becomes "1,200"
        // under an English culture.
        if (item.isBill)
        {
            BillGoodsInfo info = MaldivesPurchase.Find(item.productID);
            return (info != null) ? info.GoodsAmount.ToString("n0") : string.Empty;
        }
        else
        {
            // For non-billing items, productID is parsed as a numeric shop id. int.Parse throws if
            // it is not a number.
            ShopItemData shopData = GameItemTable.Instance.GetShopItemData(int.Parse(item.productID));
            return (shopData != null) ? shopData.GetDisplayName() : string.Empty;
        }
    }

    public static string GetDisplayName(this ShopItemData item)
    {
        // The game item is resolved from the shop item's product id. No match gives an empty
        // string.
        GameItemData itemData = GameItemTable.Instance.FindItemByProductId(item.productID);
        if (itemData == null)
            return string.Empty;

        // Consumables get count-aware names. Every other item shows only its localized name.
        if (itemData is ConsumeItemData)
            return GetDisplayName(item, itemData as ConsumeItemData);
        else
            return StringTable.Instance.GetItem(itemData.nameID);
    }

    static string GetDisplayName(ShopItemData shopData, ConsumeItemData itemData)
    {
        switch (itemData.consumeType)
        {
            case ConsumeType.GOLD:
                // Gold shows only the grouped count, e.g. 5000 becomes "5,000".
                return shopData.itemCount.ToString("n0");
            case ConsumeType.Chocobar:
                // Shows the name and count, e.g. a count of 3 gives "<name> X 3".
                return string.Format("{0} X {1}", StringTable.Instance.GetItem(itemData.nameID), shopData.itemCount);
            case ConsumeType.BreakTimeRage:
                {
                    int sec = shopData.itemCount;
                    // Integer division drops the remainder: an itemCount of 150 shows 2.
                    return string.Format("{0} {1} 시간", StringTable.Instance.GetItem(itemData.nameID), sec / 60);
                }
            default:
                return StringTable.Instance.GetItem(itemData.nameID);
        }
    }

    public static bool IsMaxLevel(this StatItem stat)
    {
        // Any level at or above the table maximum counts as max.
        return stat.STAT_LEVEL >= CommonLogicFunc.GetMaxStatLevel(stat.STAT_ID);
    }

    public static TimeSpan GetRemainTime(this CoachStatus coach)
    {
        // Measured against Constants.UTCNow. The result becomes negative once useEndTime has
        // passed.
        return coach.useEndTime - Constants.UTCNow;
    }

    public static string GetStatsDisplayName(this List<TrainableStat> items)
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;
        
        // index is advanced before the end check, so no separator follows the last name. Three
        // stats give "A, B, C", and an empty list gives "".
        while (index < items.Count)
        {
            TrainableStat item = items[index++];

            string name = StringTable.Instance.GetStatName(item.Stats_ID);
            sb.Append(name);

            if (index == items.Count)
                break;

            sb.Append(", ");
        }

        return sb.ToString();
    }

    public static string GetRewardText(this RewardItem item, bool commonstring = true)
    {
        // Routes to the general overload with no color wrapper.
        return GetRewardText(item.ID, item.TYPE, item.VALUE, null, commonstring);
    }

    public static string GetBackSpriteName(this int _rarity)
    {
        // The rarity goes straight into the sprite name, e.g. 3 becomes
        // "TCH_InappGUI_frm_GloveSlot_3".
        return string.Format("TCH_InappGUI_frm_GloveSlot_{0}", _rarity);
    }

    public static ConsumeType GetConsumeType(int itemID)
    {
        ConsumeItemData data = GameItemTable.Instance.GetItemData(itemID) as ConsumeItemData;

        // The as-cast yields null for unknown ids and for non-consumable items, and both fall back
        // to Chocobar.
        if (data == null)
            return ConsumeType.Chocobar;

        return data.consumeType;
    }

    public static string GetRewardText(this CommonReward item, string color = "Popup_RewardConfrim_Label_Color", bool isAttendType = false)
    {
        // The attendance flag is inverted into commonString, so attendance rewards use the
        // "Attend" key prefix. The color defaults to a popup color string id.
        return GetRewardText(item._rewardID, item._rewardType, item._amount, color, !isAttendType);
    }
    
    public static string GetRewardText(int id, string type, int value, string colorID, bool commonString)
    {
        string result = string.Empty;
        // This prefix selects the key family, e.g. "Common_RewardExpressWay_Gold" or
        // "Attend_RewardExpressWay_Gold".
        string key = commonString ? "Common" : "Attend";

        if (type == "I")
        {
            GameItemData itemData = GameItemTable.Instance.GetItemData(id);
            if (itemData == null)
                return string.Empty;

            // For consumables the key depends on the consume type. Unlisted consume types return
            // an empty string immediately, skipping the color wrapper.
            if (itemData.category == GameItemCategory.Consumable)
            {
                string reward = null;

                switch (GetConsumeType(id))
                {
                    case ConsumeType.Chocobar: reward = string.Format("{0}_RewardExpressWay_Chocobar", key); break;
                    case ConsumeType.Energy: reward = string.Format("{0}_RewardExpressWay_BreakTimeRage", key); break;
                    case ConsumeType.RankerTicket: reward = string.Format("{0}_RewardExpressWay_RankerMatchCharge", key); break;
                    default: return string.Empty;
                }
                result = StringTable.Instance.Format(reward, value);
            }
            else if (itemData.category == GameItemCategory.Armor)
            {
                // With the Common prefix the item's localized name is formatted in. With the
                // Attend prefix the literal "1" is used instead.
                result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Costume", key), commonString ? StringTable.Instance.GetItem(itemData.nameID) : "1");
            }
            else
            {
                // Every remaining item category uses the Gloves key, with the same name-or-"1"
                // rule.
                result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Gloves", key), commonString ? StringTable.Instance.GetItem(itemData.nameID) : "1");
            }
        }
        else if (type == "A")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Stamina", key), value);
        }
        else if (type == "H")
        {
            // Coach rewards format the coach's localized name, taken from TrainingManager by id,
            // instead of the value.
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Coach", key), StringTable.Instance.GetItem(TrainingManager.instance.GetCoach(id).Name));
        }
        else if (type == "T")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_GlovesTicket", key), value);
        }
        else if (type == "G")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Gold", key), value);
        }
        else if (type == "C")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Diamond", key), value);
        }
        else if (type == "X" )
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_StatsPoint", key), value);
        }
        else if (type.Equals("COST"))
        {
            // "COST" always uses the Common key, whatever commonString is.
            result = StringTable.Instance.Format("Common_RewardExpressWay_GlovesCost", value);
        }
        else if (type == "Z")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_FriendsPoint", key), value);
        }
        else if (type == "K")
        {
            result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_SpiritGold", key), value);
        }
        else if (type == "W")
        {
            // Only ids present in ConsumeItemTable produce text. Otherwise result stays empty and
            // is still color-wrapped below.
            if (ConsumeItemTable.Items.ContainsKey(id))
            {
                // Both the consume item's localized name and the value are formatted in.
                result = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_GlovesSelect", key), StringTable.Instance.GetItem(ConsumeItemTable.Items[id].nameID), value);
            }
        }
        else if (type == "L")
        {
            // 스탯 레벨업
            if (id == 17) // 전체 스탯성장
            {
                result = StringTable.Instance.Format("Common_RewardExpressWay_AllStatsPlus");
            }
            else
            {
                result = string.Format("2019-01-29 REWARD_STAT_LEVEL_UP : [ERROR]");
            }
        }
        else
        {
            // Unrecognized codes produce "[ERROR]", which is still color-wrapped if a color id was
            // given.
            result = "[ERROR]";
        }

        // colorID is itself a string id whose template wraps the finished text.
        if (!string.IsNullOrEmpty(colorID))
        {
            return StringTable.Instance.Format(colorID, result);
        }
        else
        {
            return result;
        }
    }

    /// <summary>
    /// Uses fixed Popup_RewardConfrim_Desc keys with no prefix or color. Unlike GetRewardText it
    /// handles "P" but not "COST", "W" or "L". Unknown codes give "[ERROR]".
    /// </summary>
    public static string GetRewardDesc(int id, string type, int value)
    {
        if (type == "I")
        {
            GameItemData itemData = GameItemTable.Instance.GetItemData(id);
            if (itemData == null)
                return string.Empty;

            if (itemData.category == GameItemCategory.Consumable)
            {
                string desc = null;

                switch (GetConsumeType(id))
                {
                    case ConsumeType.Chocobar: desc = "Popup_RewardConfrim_Desc_Chocobar"; break;
                    case ConsumeType.Energy: desc = "Popup_RewardConfrim_Desc_BreakTimeRage"; break;
                    case ConsumeType.RankerTicket: desc = "Popup_RewardConfrim_Desc_RankerMatchCharge"; break;
                    // Consume types not listed return an empty string.
                    default: return string.Empty;
                }

                return StringTable.Instance.Format(desc, value);
            }
            else if (itemData.category == GameItemCategory.Armor)
            {
                return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Costume", StringTable.Instance.GetItem(itemData.nameID));
            }
            else
            {
                return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Gloves", StringTable.Instance.GetItem(itemData.nameID));
            }
        }
        else if (type == "A")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Stamina", value);
        }
        else if (type == "H")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Coach", StringTable.Instance.GetItem(TrainingManager.instance.GetCoach(id).Name));
        }
        else if (type == "T")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_GlovesTicket", value);
        }
        else if (type == "G")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Gold", value);
        }
        else if (type == "C")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Diamond", value);
        }
        else if (type == "X")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_StatsPoint", value);
        }
        else if (type == "P")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_GachaMail", value);
        }
        else if (type == "Z")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_FriendsPoint", value);
        }
        else if (type == "K")
        {
            return StringTable.Instance.Format("Popup_RewardConfrim_Desc_SpiritGold", value);
        }

        return "[ERROR]";
    }

    public static string GetRaritySpriteName(this GearItemData gearData)
    {
        // The gear's rarity goes straight into the star icon name.
        return string.Format("TCH_CommonGUI_ico_GlovesStar_{0}", gearData.rarity);
    }

    public static void SetStatSliderValue(this UISlider slider, float value)
    {
        if (slider == null)
            return;

        // The foreground widget is hidden when the value is 0 or less.
        slider.value = value;

        if (slider.foregroundWidget != null)
            slider.foregroundWidget.gameObject.SetActive(value > 0);
    }

    public static void SetMatchResultGrade(this UISprite sprite, MatchResultGrade grade)
    {
        if (sprite == null)
            return;

        // The enum member's name is appended to "Result_rank" to form the sprite name.
        sprite.spriteName = string.Format("Result_rank{0}", grade.ToString());
        sprite.ResetAspectRatio();
    }

    public static string GetExtraIncomeRemainTimeString(this TimeSpan t)
    {
        // Wraps the common remaining-time text in the extra income template.
        return StringTable.Instance.Format("Scene_Main_ExtraIncome_RemainTime", GetCommonRemainTimeString(t));
    }

    public static string GetCommonRemainTimeString(this TimeSpan t)
    {
        string result = string.Empty;

        // Only the largest non-zero unit is shown: 1 day 5 hours shows the day string with 1, and
        // 0:45:10 shows 45 minutes. Under a minute, or a negative span, shows the under-minute
        // text.
        if (t.Days > 0)
        {
            result = StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
        }
        else if (t.Hours > 0)
        {
            result = StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
        }
        else if (t.Minutes > 0)
        {
            result = StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
        }
        else
        {
            result = StringTable.Instance.GetItem("ExtraIncome_Time_UnderMinute");
        }

        return result;
    }

    public static string GetShieldRemainTimeString(this TimeSpan t, string stringID)
    {
        // Collects up to three parts, but only the first two reach the template.
        List<string> times = new List<string>();

        if (t.Days > 0)
        {
            string dayString = StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
            times.Add(dayString);
        }

        if (t.Hours > 0)
        {
            string hourString = StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
            times.Add(hourString);
        }

        // The under-minute text is added only when minutes are zero and seconds remain. For
        // example, 2h 0m 30s gives the hour part and the under-minute text.
        if (t.Minutes > 0)
        {
            string minuteString = StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
            times.Add(minuteString);
        }
        else if (t.Seconds > 0)
        {
            string underMinuteString = StringTable.Instance.GetItem("ExtraIncome_Time_UnderMinute");
            times.Add(underMinuteString);
        }

        // Pads the list to two entries so the template always gets two arguments. With 1d 3h 20m
        // the minutes part is dropped.
        while (times.Count < 2)
        {
            times.Add(string.Empty);
        }

        return StringTable.Instance.Format(stringID, times[0], times[1]);
    }

    public static GainInitiative CalcGainInitiative(Character boxer, Character firstAttack, Character firstHit)
    {
        // Reference comparisons decide the result. Attacking first and being hit first gives V,
        // and attacking first only gives AF. Being hit first only gives H, and neither gives NG.
        if (boxer == firstAttack)
        {
            if (boxer == firstHit)
                return GainInitiative.V;
            else
                return GainInitiative.AF;
        }
        else
        {
            if (boxer == firstHit)
                return GainInitiative.H;
            else
                return GainInitiative.NG;
        }
    }

    public static bool IsLogout(System.DateTime loginTime)
    {
        // The constant is added as minutes to the login time. For example, 30 with a 10:00 login
        // counts as logged out after 10:30. The comparison uses UtcNow, so loginTime is expected
        // in UTC.
        var logoutSec = ConstantTable.Items[ConstantsType.UserAFKLogout];
        return loginTime.AddMinutes(logoutSec) < System.DateTime.UtcNow;
    }

    public static bool IsStatLimitBreak(this StatItem stat)
    {
        // Uses the player's current level from PCDataManager.
        return CommonLogicFunc.IsStatLimitBreak(stat, MonoSingleton<PCDataManager>.instance.level);
    }

    public static string GetCategoryName(this eSortOrder order)
    {
        string id = string.Empty;

        // The glove and armor "all" entries share one text id. Orders that are not listed leave id
        // empty.
        switch (order)
        {
            case eSortOrder.GLOVE_ALL:
                id = "Scene_EquipManage_AllType_Dropdownmenu";
                break;
            case eSortOrder.GLOVE_MEGAPUNCH:
                id = "Scene_EquipManage_MagaPunchType_Dropdownmenu";
                break;
            case eSortOrder.GLOVE_JAB:
                id = "Scene_EquipManage_JabType_Dropdownmenu";
                break;
            case eSortOrder.GLOVE_HOOK:
                id = "Scene_EquipManage_HookType_Dropdownmenu";
                break;
            case eSortOrder.GLOVE_UPPERCUT:
                id = "Scene_EquipManage_UppercutType_Dropdownmenu";
                break;
            case eSortOrder.ARMOR_ALL:
                id = "Scene_EquipManage_AllType_Dropdownmenu";
                break;
            case eSortOrder.ARMOR_HP:
                id = "Scene_EquipManage_HPType_Dropdownmenu";
                break;
            case eSortOrder.ARMOR_DEF:
                id = "Scene_EquipManage_DefType_Dropdownmenu";
                break;
        }

        // Falls back to the enum member's name when StringTable has no entry for the id.
        if (StringTable.Instance.IsExist(id))
            return StringTable.Instance.GetItem(id);
        else
            return order.ToString();
    }

    public static float Get(this GameAvgEvadeData data, AttackType type)
    {
        // Only jab, hook and uppercut have averages. Any other attack type throws
        // NotSupportedException.
        switch (type)
        {
            case AttackType.Jab: return data.JabAvgEvade;
            case AttackType.Hook: return data.HookAvgEvade;
            case AttackType.Uppercut: return data.UppercutAvgEvade;
        }

        throw new System.NotSupportedException("invalid attack type");
    }
}
