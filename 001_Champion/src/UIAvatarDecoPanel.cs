/*
 * Panel for the avatar decoration screen. On entry it points the camera drag at its drag view,
 * fills each category button icon from the currently equipped costumes, and loads a CRM button
 * texture when a URL is configured. Category buttons change the game mode with an intent that
 * carries the category, the group and the item list panel to use. The shop button jumps to the
 * costume shop shortcut.
 */
using Champion.UI;
using Evdebex;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.Xml;
using UnityEngine;

public class UIAvatarDecoPanel : UIPanelActivity
{
    /// <summary>
    /// Two rows of four costume categories, indexed [row, column], so [1, 2] is Glove.
    /// </summary>
    public static CostumeType[,] costume_categories = new[,] {
        { CostumeType.AvatarBackGround, CostumeType.Emotion, CostumeType.DecoObject, CostumeType.Effect }, 
        { CostumeType.Costume, CostumeType.HAIR, CostumeType.Glove, CostumeType.GloveEffect }
    };
      

    [System.Serializable]
    public class ButtonIcon
    {
        public CostumeType type;
        public UICostumeItem costumeUI;
    }

    [SerializeField] private GameObject crmButtonRoot;
    [SerializeField] private UITexture crmButtonImage;
    [SerializeField] private UIDragView _cameraDragView;
    [SerializeField] private UIAvatarDecoItemListPanel _itemDisplayPanel;
    [SerializeField] private GameObject _itemDisplayPanelObj;
    [SerializeField] private ButtonIcon[] _buttonIcons;

    public override void OnEnter()
    {
        base.OnEnter();

        if(_cameraDragView != null)
            CameraExtension.instance.SetCameraDragTarget(_cameraDragView);        
            
        var equipCostumeList = GameItemManager.instance.equipCostumeList;
        for (int i = 0; i < equipCostumeList.Count; i++)
        {
            // Any equipped item whose table data is not CostumeItemData becomes null through as
            // and is skipped.
            var itemData = GameItemTable.Instance.GetItemData(equipCostumeList[i].id) as CostumeItemData;
            if(itemData != null) SetButtonIcon(itemData);
        }

        if (crmButtonImage != null)
        {
            string crmUrl = GameCustomTable.Instance.GetCostumeCRMImage();
            if (!string.IsNullOrEmpty(crmUrl))
            {
                crmButtonImage.SetTexture(crmUrl);
            }            
        }
    }

    void SetButtonIcon(CostumeItemData itemData)
    {
        // Every button whose type matches is updated, so if two equipped items share a costume
        // type, the later one in the list overwrites the earlier icon.
        for (int i = 0; i < _buttonIcons.Length; i++)
        {
            if(_buttonIcons[i].type == itemData.costumeType)
                _buttonIcons[i].costumeUI.Set(itemData);
        }
    }

    public void OnContextMenuButton(CostumeType cat, GameType gameType)
    {
        var intent = new Intent();
        intent["Category"] = cat;
        intent["Group"] = gameType;
        intent["ScrollPanel"] = _itemDisplayPanel;
        intent["ScrollPanelObj"] = _itemDisplayPanelObj;
        GameManager.instance.ChangeGameMode(gameType, intent);
    }

    public void OnCrmButtonClick()
    {
    }

    public void OnClickGoShop()
    {
        var intent = new Intent();
        intent["ShopCategory"] = ShopCategory.Costume;
        GameManager.instance.Goto("ShopShortcut", intent);
    }
}
