/*
 * Shows one reward's texture and amount and, when tapped, opens a glove detail popup for glove
 * items or a general reward popup for everything else.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameItem;

public class UIRewardInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _rewardAmount;

    [SerializeField]
    private UISprite _rewardSprite;

    [SerializeField]
    private UITexture _rewardTexture;

    [SerializeField]
    private BoxCollider _collider;

    // Variable
    private CommonReward _reward;

    // Methods
    public void Init(CommonReward reward)
    {
        _reward = reward;

        Champion.UI.UITextureExtension.Set(_rewardTexture, _reward);

        _rewardAmount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_AwardsCeremony_AwardsCeremonyFlow_Rewards_AmountValue", new object[] { reward._amount });
        // The amount label is hidden for amounts of 1 or less, so single rewards show only the
        // image.
        _rewardAmount.cachedGameObject.SetActive(reward._amount > 1);
    }

    public void OnActiveCollier(bool isActive = true) 
    {
        // Turning the collider off stops taps from reaching OnClickReward.
        _collider.enabled = isActive;
    }

    public void OnClickReward()
    {
        // Only rewards of type "I" whose item category is GLOVE open the glove popup. The item is
        // looked up a second time for the cast.
        if (_reward._rewardType.Equals("I") &&
            GameItemTable.Instance.GetItemData(_reward._rewardID).category == GameItemCategory.GLOVE)
        {
            var data = GameItemTable.Instance.GetItemData(_reward._rewardID) as GearItemData;

            Intent it = new Intent();
            it.AddIntentData("ITEM_DATA", data);
            // Tells the glove popup that the item is not the player's own.
            it.AddIntentData("IS_PLAYER", false);
            UIPopupUtil.ShowPopup("UIGloveDetailPopup", it, true);
        }
        else
        {
            // Every other reward goes to the common award popup as the whole reward object.
            Intent it = new Intent();
            it.AddIntentData("REWARD", _reward);
            UIPopupUtil.ShowPopup("CommonAwardPopup", it, true);
        }
    }
}
