/*
 * Guidance popup whose text and button action depend on the SKILL_POPUP_TYPE string in the
 * creating intent. One type leads to the glove purchase list and the other to the glove inventory
 * for upgrading. Any other value leaves the labels unchanged and makes the button do nothing.
 */
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;
public class UISkillInfoPopup : UIPopupActivity
{

	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _desc;
	[SerializeField]
	private UILabel _buttonName;

	private string skillPopupType;
	private int skill_id;
	private int selected_ability_id;
	private SkillAbilityItemData selectAbilityData;

	public override void OnCreate(Intent it)
	{
		// The value must be a non-null string, because Equals is called on it directly here and
		// again in OnButtonClick.
		skillPopupType = (string)it["SKILL_POPUP_TYPE"];

		if (skillPopupType.Equals("GLOVE_SKILL_PURCHASE"))
		{
			_title.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Title");
			_desc.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Desc");
			_buttonName.text = StringTable.Instance.GetItem("Popup_MoveGlovesPurchaseGuide_Button_GlovesPurchaseNow");
		} 
		else if (skillPopupType.Equals("GLOVE_SKILL_UPGRADE"))
		{
			_title.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Title");
			_desc.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Desc");
			_buttonName.text = StringTable.Instance.GetItem("Popup_GlovesSkillUpgradeGuide_Button_GlovesUpgrade");
		}
	}

	public override void OnClose()
	{

	}

	public void OnButtonClick()
	{
		if (skillPopupType.Equals("GLOVE_SKILL_PURCHASE"))
		{
			UIPanelManager.ShowGloveShopPanel((int)GLOVE_SHOP_TAB_MODE.GLOVE_LIST);
			// Both branches call ClosePopup twice after requesting the glove shop panel.
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
		else if (skillPopupType.Equals("GLOVE_SKILL_UPGRADE"))
		{
			UIPanelManager.ShowGloveShopPanel((int)GLOVE_SHOP_TAB_MODE.GLOVE_INVEN);
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
	}
}
