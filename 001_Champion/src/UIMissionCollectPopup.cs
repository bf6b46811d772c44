/*
 * Popup that opens a collection list for an achievement and shows details of the item the player
 * taps. OnCreate reads a mission tab and a collection ID string from the intent. InitPanel loads
 * the collection, picks the glove or costume panel from the first item's category, activates that
 * panel and passes this popup to MissionCollectPanel.Create. That panel later calls SetGloveInfo
 * or SetCostumeInfo, which reveal the info area and fill the title and description.
 */
using Evdebex.Achievement;
using Evdebex.GameItem;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;

public class UIMissionCollectPopup : UIPopupActivity
{
    /// <summary>
    /// The values equal the _collectPanel indices that GetCollectIndex returns: 0 for glove, 1 for
    /// costume.
    /// </summary>
    private enum CollectType
    {
        Glove = 0,
        Costume = 1
    }
    [SerializeField]
    private GameObject[] _collectPanel;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabelHelper _infoLabel;
    [SerializeField]
    private GameObject _infomation;

    public override void OnCreate(Intent it)
    {
        MissionTab _type = (MissionTab)it["COLLECT_TYPE"];
        string _id = (string)it["ACHIEVE_VALUE"];

        InitPanel(_type, _id);
    }

    public override void OnClose()
    {
    }

    void InitPanel(MissionTab type, string collectID)
    {
        // int.Parse throws on a string that is not an integer. A collection ID that is not found
        // makes the popup stay empty.
        var Item = AchievementTable.Instance.GetItemCollection(int.Parse(collectID));
        if (Item == null)
            return;

        // -1 covers an empty list, an unknown first item, or a category other than glove or
        // costume.
        var index = GetCollectIndex(Item);
        if (index == -1)
            return;

        // A missing panel slot makes the popup show no list.
        if (_collectPanel[index] == null)
            return;

        var script = _collectPanel[index].GetComponent<MissionCollectPanel>();

        if (script == null)
            return;

        script.gameObject.SetActive(true);
        script.Create(type, Item, this);
    }

    public void SetGloveInfo(int itemID, string nameID)
    {
        if (_infomation == null || _infoLabel == null || _titleLabel == null)
            return;

        // The info area is shown before the lookup, so an ID that is not gear leaves it visible
        // with its previous text.
        _infomation.SetActive(true);
        GearItemData data = GameItemTable.Instance.GetItemData(itemID) as GearItemData;

        if (data == null)
            return;

        // The item's acquisitionPath value is used as a string-table key, and nameID supplies the
        // title.
        _infoLabel.Text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.acquisitionPath);
        _titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(nameID);
    }

    public void SetCostumeInfo(CostumeItemData itemData) 
    {
        if (_infomation == null || _infoLabel == null || _titleLabel == null)
            return;

        _infomation.SetActive(true);

        // The key is built from the costume type's enum name.
        var acquiPath = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_Costume_{0}", itemData.costumeType.ToString()));
        string categoryPath = GetCategoryString(itemData.costumeType);

        // The category group is argument 0 and the type text is argument 1 of the format string.
        _infoLabel.Text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_MissionGuide_DetailInformation_Desc_Costume", new object[] { categoryPath, acquiPath });


        _titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(itemData.nameID);
    }

    private string GetCategoryString(Evdebex.GameItem.CostumeType type) 
    {
        // Groups costume types for display: make-up and surfing wear as clothes, hair types as
        // character, and mark or gold types as etc. Every unlisted type also falls back to etc.
        switch (type)
        {
            case Evdebex.GameItem.CostumeType.Formal_make_up:
            case Evdebex.GameItem.CostumeType.Cowboy_make_up:
            case Evdebex.GameItem.CostumeType.Military_make_up:
            case Evdebex.GameItem.CostumeType.SurfingWear:
                return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_CLOTHES");
            case Evdebex.GameItem.CostumeType.HAIR:
            case Evdebex.GameItem.CostumeType.Ex_Hair:
                return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_CHARACTER");
            case Evdebex.GameItem.CostumeType.BlueMark_Type:
            case Evdebex.GameItem.CostumeType.RedMark_Type:
            case Evdebex.GameItem.CostumeType.Gold_Type:
                return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_ETC");
            default:
                return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Costume_ETC");
        }
    }

    int GetCollectIndex(AchievementCollectData data)
    {
        if (data.CollectList == null || data.CollectList.Count == 0)
            return -1;

        // Uses the same first-item rule as MissionCollectPanel.Create, so the chosen panel and its
        // row setup agree.
        var validID = data.CollectList[0];
        var category = GameItemTable.Instance.GetItemData(validID);

        if (category == null)
            return -1;

        if (category.category == GameItemCategory.GLOVE)
        {
            return 0;
        }
        else if (category.category == GameItemCategory.COSTUME)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
}
