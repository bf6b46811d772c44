/*
 * Holds one reward's ID, one-letter type code and amount, copied from an Evdebex reward item, and
 * turns them into localized display text. The two name methods each build a StringTable key from a
 * fixed prefix plus a suffix picked by the type code; for item codes they read the item tables
 * instead. The two switches differ: "H" is known only to GetAwardDescription, and the goods name
 * uses GlovesTicket_001 where the description uses GlovesTicket. The full reward text is delegated
 * to MarlboroExtension.GetRewardDesc with all three values.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonReward
{
    /// <summary>
    /// The fields are set only here, so a CommonReward reflects the reward item as it was at
    /// construction.
    /// </summary>
    public CommonReward( Evdebex.Rewards.RewardItem item)
    {
        _rewardID = item.ID;
        _rewardType = item.TYPE;
        _amount = item.VALUE;
    }

    public string GetRewardDesc()
    {
        return MarlboroExtension.GetRewardDesc(_rewardID, _rewardType, _amount);
    }

    /// <summary>
    /// Returns the localized goods name; for example, type "G" builds the key
    /// "Common_GoodsName_Gold", which is then looked up.
    /// </summary>
    public string GetRewardGoodsName()
    {
        string strRewardGoodsName = "Common_GoodsName_";

        switch (_rewardType)
        {
            case "C":
                strRewardGoodsName += "Diamond";
                break;
            case "G":
                strRewardGoodsName += "Gold";
                break;
            case "X":
                strRewardGoodsName += "StatsPoint";
                break;
            case "T":
                strRewardGoodsName += "GlovesTicket_001";
                break;
            case "A":
                strRewardGoodsName += "Stamina";
                break;
            case "I":
				Evdebex.GameItem.GameItemData itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(_rewardID);
                // For "I", the item's own nameID replaces the whole key rather than being appended
                // to the prefix.
                if (itemData != null) strRewardGoodsName = itemData.nameID; 
                break;
            case "Z":
                strRewardGoodsName += "FriendsPoint";
                break;
            case "W":
				Evdebex.GameItem.ConsumeItemData consumeItem = Evdebex.GameItem.ConsumeItemTable.Instance.Get(_rewardID);
                if(consumeItem != null)
                    return Evdebex.StringTable.StringTable.Instance.GetItem(consumeItem.nameID);
                break;
            default:
                // Any unknown code, including "H", looks up the literal key "ERROR".
                strRewardGoodsName = "ERROR";
                break;
        }
        return Evdebex.StringTable.StringTable.Instance.GetItem(strRewardGoodsName);
    }

    /// <summary>
    /// Returns the localized award description, keyed as "Common_AwardDescription_" plus a suffix,
    /// for example "Common_AwardDescription_Coach" for "H".
    /// </summary>
    public string GetAwardDescription()
    {
        string strRewardDescription = "Common_AwardDescription_";

        switch (_rewardType)
        {
            case "C":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Diamond");
                break;
            case "G":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Gold");
                break;
            case "X":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "StatsPoint");
                break;
            case "T":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "GlovesTicket");
                break;
            case "H":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Coach");
                break;
            case "A":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Stamina");
                break;
            case "I":
                // An "I" reward with ID 0 keeps the bare prefix as its key.
                if (_rewardID == 0) break;

				Evdebex.GameItem.GameItemData gameItem = Evdebex.GameItem.GameItemTable.Instance.GetItemData( _rewardID );
				// Gloves and costumes get a category suffix. For consumables, the suffix comes
				// from the consume type.
				if (gameItem.category == Evdebex.GameItem.GameItemCategory.Gloves)
				{
					strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Gloves");
				}
				else if (gameItem.category == Evdebex.GameItem.GameItemCategory.COSTUME)
				{
					strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Costume");
				}
				else if (gameItem.category == Evdebex.GameItem.GameItemCategory.Item)
				{
					switch (MarlboroExtension.GetConsumeType(gameItem.itemID))
					{
						case Evdebex.GameItem.ConsumeType.Chocobar:
							strRewardDescription = string.Format("{0}{1}", strRewardDescription, "Chocobar");
							break;
						case Evdebex.GameItem.ConsumeType.BreakTimeRage:
							strRewardDescription = string.Format("{0}{1}", strRewardDescription, "BreakTimeRage");
							break;
						case Evdebex.GameItem.ConsumeType.RankerMatchCharge:
							strRewardDescription = string.Format("{0}{1}", strRewardDescription, "RankerMatchCharge");
							break;
						// Consumables of any other consume type return an empty string instead of
						// a looked-up key.
						default:
							return string.Empty;
					}
				}
                break;
            case "Z":
                strRewardDescription = string.Format("{0}{1}", strRewardDescription, "FriendsPoint");
                break;
            case "W":
                Evdebex.GameItem.ConsumeItemData consumeItem = Evdebex.GameItem.ConsumeItemTable.Instance.Get(_rewardID);
                if (consumeItem != null)
                    strRewardDescription = string.Format("{0}{1}", strRewardDescription, (consumeItem as Evdebex.GameItem.GameItemData).nameID);
                break;
            default:
                // Unknown codes return the literal "[ERROR]" without a string-table lookup, unlike
                // GetRewardGoodsName.
                return "[ERROR]";
        }

		return Evdebex.StringTable.StringTable.Instance.GetItem(strRewardDescription);
    }

    public int _rewardID;
    public string _rewardType;
    public int _amount;
    static Dictionary<string, int> m_cachedKimchiTable;
    static Dictionary<string, int> m_cachedPieTable;
}
