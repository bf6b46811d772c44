/*
 * One costume row in a profile panel: shows the item's icon, or a localized category label when
 * there is no icon, and passes clicks to the owning panel and highlight state to its own marker.
 */
using UnityEngine;

using Evdebex.UserData;
using Evdebex.GameItem;
using Evdebex.Xml;

public class UIProfileCostumeItem : MonoBehaviour
{
    public CostumeItemData costumeItemData { get { return _itemData; } }

	[SerializeField]
	private UITexture _costumeIcon;

	[SerializeField]
	private UILabel _costumeTypeName;

	[SerializeField]
	private GameObject _highlightObj;

    private CostumeItemData _itemData;
    private UIProfileCostumeTabPanel _targetPanel;

    public void Initialization(CostumeItemData itemData, bool isDefault, UIProfileCostumeTabPanel targetPanel)
    {
        _itemData = itemData;
        _targetPanel = targetPanel;

        if (itemData != null)
        {
            // A default costume gets no icon texture, which in turn makes the category label
            // visible below.
            _costumeIcon.mainTexture = isDefault ? null : itemData.itemID.GetResourceIcon();
            _costumeTypeName.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Profile_CostumeTap_CostumeRowCategory_Color", BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(string.Format("Common_Costume_{0}", itemData.costumeType.ToString())));
        }

        // Runs even when itemData is null; the icon is then left as it was, so the label shows
        // only if no texture remains from an earlier call.
        _costumeTypeName.cachedGameObject.SetActive(_costumeIcon.mainTexture == null);
    }

	public void OnCostumeClick()
	{
		if (_targetPanel == null)
			return;

        // _itemData may be null here; the panel receives it as is.
        _targetPanel.OnSelectedCostume(_itemData);
	}

	public void SetHighlight(bool isOn)
	{
		if (_highlightObj == null)
			return;

		_highlightObj.SetActive(isOn);
	}
}
