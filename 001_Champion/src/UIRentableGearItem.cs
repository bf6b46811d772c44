/*
 * Shows one rentable glove offered by another player and forwards the player's touches to a target
 * panel by SendMessage. SetInfo must run first, because it stores the panel and the rental data
 * that the messages rely on.
 */
using UnityEngine;
using TelteRex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Champion.UI;

public class UIRentableGearItem : MonoBehaviour
{
    [SerializeField]
    protected UITexture socialTexture;

    [SerializeField]
    protected UITexture gloveTexture;

    [SerializeField]
    protected UILabel nameLabel;

    [SerializeField]
    protected UILabel gloveLabel;

    [SerializeField]
    protected UISprite gloveRaritySprite;

    [SerializeField]
    protected UIImageButton background;

    protected GameObject targetPanel;

    protected EventDelegate.Callback onToggleActive;

    public Evdebex.Social.RentalGloveData cachedRentalGloveData { get; set; }

    /// <summary>
    /// The profile picture is set only when the owner is found in the friend list. The glove name,
    /// rarity and texture are set only when the item ID resolves to GearItemData, so other items
    /// leave those widgets unchanged.
    /// </summary>
    public void SetInfo(GameObject _targetPanel, Evdebex.Social.RentalGloveData data)
    {
        this.targetPanel = _targetPanel;
        this.cachedRentalGloveData = data;
        Evdebex.Friend.FriendProfileData friendProfileData = MaldivesFriend.Find(data.memberIdx);
        if (friendProfileData != null)
        {
            this.socialTexture.SetProfilePicture(this, friendProfileData.ProfileImageUrl);
        }
        this.nameLabel.text = StringTable.Instance.Format("Popup_RentGlove_UserNickName", data.userName);
        Evdebex.GameItem.GearItemData gearItemData = GameItemTable.Instance.GetItemData(data.itemId) as Evdebex.GameItem.GearItemData;
        if (gearItemData != null)
        {
            // The glove text combines the formatted level label and the glove name.
            this.gloveLabel.text = StringTable.Instance.Format("Popup_RentGlove_GlovesName", StringTable.Instance.Format("Label_DisplayLevel", data.itemLevel), StringTable.Instance.GetItem(gearItemData.nameID));
            MonoSingleton<GameItemManager>.instance.SetRarityImage(this.gloveRaritySprite, gearItemData);
            UITextureExtension.Set(this.gloveTexture, gearItemData);
        }
    }

    /// <summary>
    /// A click goes through OnToggleActive, which sends this row's GameObject rather than the
    /// rental data, so the panel can tell which row was picked.
    /// </summary>
    private void OnClick()
    {
        this.OnToggleActive();
    }

    /// <summary>
    /// Press and release send the rental data with DontRequireReceiver, so the panel need not have
    /// these handlers.
    /// </summary>
    protected void OnGlovePress()
    {
        if (this.targetPanel != null)
        {
            this.targetPanel.SendMessage("OnGlovePress", this.cachedRentalGloveData, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected void OnGloveRelease()
    {
        if (this.targetPanel != null)
        {
            this.targetPanel.SendMessage("OnGloveRelease", this.cachedRentalGloveData, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnToggleActive()
    {
        if (this.targetPanel != null)
        {
            this.targetPanel.SendMessage("OnToggleActive", base.gameObject);
        }
    }

    /// <summary>
    /// Uses the pressed sprite for normal, hover and the current target so the row keeps looking
    /// pressed; RestoreBackgroundSprite does the same with the disabled sprite.
    /// </summary>
    public void ChangeBackgroundSprite()
    {
        this.background.normalSprite = this.background.pressedSprite;
        this.background.hoverSprite = this.background.pressedSprite;
        this.background.target.spriteName = this.background.pressedSprite;
    }

    public void RestoreBackgroundSprite()
    {
        this.background.normalSprite = this.background.disabledSprite;
        this.background.hoverSprite = this.background.disabledSprite;
        this.background.target.spriteName = this.background.disabledSprite;
    }
}
