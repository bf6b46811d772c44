/*
 * Shows one defense item slot of a clan war stage and lets the stage's own member cycle the item
 * in it. Initialization stores the stage and slot number, then OnRefreshDefenseItem copies the
 * slot's item type into currentItemType and sets the icon. A click outside the war's Start state
 * picks the next stocked item with GetNextGoodsType and sends it to ClanManager. The callback then
 * reloads the icon from the stage info and asks the parent to refresh its inventory.
 */
using UnityEngine;
using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.Xml;
using TelteRex;

public class UIDefenseItemSlot : MonoBehaviour {
	[SerializeField] private UISprite itemTexture;
	[SerializeField] private UISprite outlineSprite;
    private UIClanWarStageInfoItem parentWarStageInfoUI;
    private ClanWarStageInfo targetWarStageInfo;
    private eIAPGoodsType currentItemType;
    private byte currentSlotNo;
    /// <summary>
    /// True only when the stage's member index equals the local player's member index; false while
    /// no stage is set.
    /// </summary>
    private bool isMe {
        get{
            if (targetWarStageInfo == null) return false;

            return targetWarStageInfo.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
        }
    }

    /// <summary>
    /// Fields are set before OnRefreshDefenseItem because it reads the stage and the slot number;
    /// the collider is enabled only for the player's own stage, so slots on other members' stages
    /// take no clicks.
    /// </summary>
    public void Initialization(UIClanWarStageInfoItem parentUI, ClanWarStageInfo stageInfo, byte slotNo) {
        parentWarStageInfoUI = parentUI;
        targetWarStageInfo = stageInfo;
        currentSlotNo = slotNo;
		outlineSprite.cachedGameObject.SetActive(false);
        OnRefreshDefenseItem();
        GetComponent<BoxCollider>().enabled = this.isMe;
    }

    public void OnDefenseItemClick() {
        if(!isMe || parentWarStageInfoUI == null) return;

        // Once the war has started, the slot cannot be changed and only a popup is shown.
        if(MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Start) {
            UIPopupUtil.ShowCommonPopup(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ClanItem_Tip_Title"), BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_ClanItem_NotChangeClanItem"));
            return;
        }

		parentWarStageInfoUI.SelectedDefenseSlot(currentSlotNo);

        // currentItemType is set before the request is sent, so the request carries the new
        // choice.
        currentItemType = GetNextGoodsType();

        MonoSingleton<ClanManager>.instance.UpdateDefenceItemSlot(this.targetWarStageInfo.MemberIdx, currentSlotNo, currentItemType, delegate(MaldivesResult result, ClanWarStageInfo stageInfo, ClanInventory inventory, int resultValue) {
            if(result.isSuccess) {
				// On failure the stored stage is kept, so the refresh below puts currentItemType
				// back to the slot's saved type.
				this.targetWarStageInfo = stageInfo;
                if(currentSlotNo == 1)  currentItemType = stageInfo.DefenceItemType1;
                else if(currentSlotNo == 2) currentItemType = stageInfo.DefenceItemType2;
            }

			this.OnRefreshDefenseItem();

            if(parentWarStageInfoUI != null) parentWarStageInfoUI.RefreshInventory();
        });
    }

    /// <summary>
    /// Cycles chocobar, rage, recovery drink, then empty, skipping any type whose count in the clan
    /// inventory is zero. Example: from empty with 0 chocobars and 2 rage, rage is returned; from
    /// rage with 0 recovery drinks, empty is returned.
    /// </summary>
    private eIAPGoodsType GetNextGoodsType() {
		switch (this.currentItemType) {
			case eIAPGoodsType.DEFENCES_CHOCOBAR:
				if(MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRage > 0) return eIAPGoodsType.DEFENCES_RAGE;
				else if (MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRecoveryDrink > 0) return eIAPGoodsType.DEFENCES_RECOVERY_DRINK;
				else return eIAPGoodsType.NULL;

			case eIAPGoodsType.DEFENCES_RAGE:
				if(MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRecoveryDrink > 0) return eIAPGoodsType.DEFENCES_RECOVERY_DRINK;
                else return eIAPGoodsType.NULL;

			case eIAPGoodsType.DEFENCES_RECOVERY_DRINK:
                return eIAPGoodsType.NULL;
                
			case eIAPGoodsType.NULL:
				if(MonoSingleton<ClanManager>.instance.myClanInventory.DefenceChocobar > 0) return eIAPGoodsType.DEFENCES_CHOCOBAR; 
                else if(MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRage > 0) return eIAPGoodsType.DEFENCES_RAGE;
                else if (MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRecoveryDrink > 0) return eIAPGoodsType.DEFENCES_RECOVERY_DRINK;
                else return eIAPGoodsType.NULL;
		}

        return eIAPGoodsType.NULL;
    }

    /// <summary>
    /// Sums the three defence item counts, or returns 0 when no clan inventory is loaded.
    /// </summary>
    private int GetTotalDefenceItemCount() {
        if(MonoSingleton<ClanManager>.instance.myClanInventory == null) return 0;

        return MonoSingleton<ClanManager>.instance.myClanInventory.DefenceChocobar + MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRage + MonoSingleton<ClanManager>.instance.myClanInventory.DefenceRecoveryDrink;
    }

	/// <summary>
	/// Shows the outline only when the given number matches this slot's number.
	/// </summary>
	public void SelectedDefenseSlotNo(byte slotNo) {
        outlineSprite.cachedGameObject.SetActive(currentSlotNo == slotNo);
    }

    /// <summary>
    /// Only slots 1 and 2 are mapped; any other slot number leaves the type and icon unchanged.
    /// </summary>
    private void OnRefreshDefenseItem() {
        switch(currentSlotNo) {
        case 1: {
				currentItemType = targetWarStageInfo.DefenceItemType1;
                SetRewardSprite(itemTexture, targetWarStageInfo.DefenceItemType1);                
            }
            break;

        case 2: {
                currentItemType = targetWarStageInfo.DefenceItemType2;
                SetRewardSprite(itemTexture, targetWarStageInfo.DefenceItemType2);                
            }
            break;
        }
    }

    /// <summary>
    /// True when the stage belongs to the local clan and the local member's Position is above 1.
    /// </summary>
    private bool IsAdmin() {
        if(targetWarStageInfo == null) return false;

		return (targetWarStageInfo.ClanIdx == MonoSingleton<ClanManager>.instance.ClanIdx && MonoSingleton<ClanManager>.instance.myClanMemberInfo.Position > 1);
    }


    private void SetRewardSprite(UISprite sprite, eIAPGoodsType type) {
        switch(type) {
        case eIAPGoodsType.DEFENCES_CHOCOBAR:
            sprite.spriteName = "TCH_ClanGUI_ico_Chocobar"; 
            break;

        case eIAPGoodsType.DEFENCES_RAGE:
            sprite.spriteName = "TCH_ClanGUI_ico_Chilli"; 
            break;

        case eIAPGoodsType.DEFENCES_RECOVERY_DRINK:
            sprite.spriteName = "TCH_ClanGUI_ico_Clandrink";
            break;

		// An empty sprite name is used for a slot with no item.
		case eIAPGoodsType.NULL:
			sprite.spriteName = string.Empty;
            break;
        }
    }
}
