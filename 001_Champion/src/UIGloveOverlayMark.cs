/*
 * Manages the decorations on a glove icon: a level badge, a new badge and a not-material mark.
 * Init stores the item and refreshes each decoration. The level badge is created from a prefab the
 * first time, and after that its main and outline labels are updated in place. The new badge shows
 * while GameItemManager reports the serial number as new. Clicking writes a flag to local storage
 * keyed by the serial number and then checks again. Init must run with a non-null item before
 * ClickItem or RefreshNewSprite, because both read gloveItem.
 */
using System;
using UnityEngine;
using Evdebex;
using Evdebex.Common;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex.Util;

public class UIGloveOverlayMark : MonoBehaviour {

    // 장갑 레벨을 나타낼 부모 Transform.
    [SerializeField]
    protected Transform levelIconParent;
    
    // new 장갑 일 경우에 표시할 부모 Transform.
    [SerializeField]
    protected Transform newIconParent;

    // 재료 사용 불가
    [SerializeField]
    protected Transform notMaterial;

	private GameObject 	newIcon 	= null;
	private GameObject	levelIcon	= null;

	private GearItem gloveItem = null;
	private GearItemData gloveItemData = null;

    public void Init(GearItem item, bool isSlotGlove = false)
    {
		// A null item returns early and keeps any glove stored earlier.
		if (item == null)
			return;

		gloveItem = item;

        RefreshLevel();

        // Slot gloves never get the new badge check.
        if(!isSlotGlove)
			RefreshNewSprite();
       
        RefreshNotMaterial();
    }

    // 클릭 했으면 신규 장갑 In GloveInventory Save
    // 신규 처리도 하고, 세이브도 처리.
	public void ClickItem()
	{
		// This acts only if the new badge was created at some point, so a click on an item that
		// never showed it writes nothing.
		if(newIcon != null)
		{
			// 클릭을 하였으니 해당 장갑은 신규가 아니다.
			this.SetGloveNewMark(gloveItem.sn);
			RefreshNewSprite();	
		}
	}

	private void RefreshLevel()
	{
		if(levelIcon == null)
		{
			// Creating the badge already fills both labels, so the update below is skipped.
			this.CreateLevelIcon(gloveItem);
			return;
		}

		// The prefab must contain children named label_level and label_levelOutline. The outline
		// label gets the same text as the main label.
		UILabel labelLevel = levelIcon.transform.Find("label_level").GetComponent<UILabel>();
        // A level at or above the current maximum upgrade level shows the max text. For example,
        // with a maximum of 10, level 10 shows the max text and level 7 shows the level format.
        if (CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem) <= gloveItem.level)
        {
            labelLevel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax");
        }
        else
        {
            labelLevel.text = GetGloveLevelString(gloveItem.level);
        }
		
		UILabel outLineLabelLevel = levelIcon.transform.Find("label_levelOutline").GetComponent<UILabel>();
        if (CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem) <= gloveItem.level)
        {
            outLineLabelLevel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax");
        }
        else
        {
            outLineLabelLevel.text = GetGloveLevelString(gloveItem.level);
        }
    }

    private void RefreshNotMaterial()
    {
        if (notMaterial == null)
            return;

        // The mark's visibility simply follows the item's NotMaterial flag.
        notMaterial.gameObject.SetActive(gloveItem.NotMaterial);
    }

	private void CreateLevelIcon(GearItem Item)
	{
		string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveLevelIcon");
        levelIcon = GameObjectUtils.AttatchObject(levelIconParent, prefabPath);

		UILabel labelLevel = levelIcon.transform.Find("label_level").GetComponent<UILabel>();
        if (CommonLogicFunc.GetGearCurMaxUpgradeLevel(Item) <= Item.level)
        {
            labelLevel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax");
        }
        else
        {
            labelLevel.text = GetGloveLevelString(Item.level);
        }

		//아웃라인 스프라이트
		UILabel outLineLabelLevel = levelIcon.transform.Find("label_levelOutline").GetComponent<UILabel>();
        if (CommonLogicFunc.GetGearCurMaxUpgradeLevel(Item) <= Item.level)
        {
            outLineLabelLevel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Common_GlovesIcon_LvMax");
        }
        else
        {
            outLineLabelLevel.text = GetGloveLevelString(Item.level);
        }
    }
    
    private void SetGloveNewMark(long sn)
	{
        // 서버에서 받아오는 것이 아닌 클라이언트 자체 기능, 서버에서 관리할 필요가 없습니다 [scene_equip_info]
        string key = string.Format("GloveNewMark_{0}", sn);
        string newIconState = CommonUtil.GetString(key, string.Empty);
        if( string.IsNullOrEmpty( newIconState ) )
        {
            CommonUtil.SetString(key, Boolean.FalseString);
        }
    }
    
    private void CreateNewIcon()
    {
        if(newIcon != null)
        {
            // An existing badge is turned back on rather than created again.
            newIcon.SetActive(true);
            return;
        }

		string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveNewIcon");
		newIcon = GameObjectUtils.AttatchObject(newIconParent, prefabPath);
    }

	public void RefreshNewSprite()
	{
		if(MonoSingleton<GameItemManager>.instance.IsNewGearItem(gloveItem.sn))
			CreateNewIcon();
		else
		{
			if(newIcon != null)
				newIcon.SetActive(false);
		}
	}

    /// <summary>
    /// {0}강
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private string GetGloveLevelString(int level)
    {
        return BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Icon_Equip_Lv", gloveItem.level);
    }
}
