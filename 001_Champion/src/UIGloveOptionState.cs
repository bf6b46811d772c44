/*
 * Shows one option slot in one of three states: visible option (title, description, rarity),
 * disabled (everything hidden) or locked (lock label and sprite with the unlock condition). Each
 * public setter first sets all five widgets through ActiveObject, so moving between states never
 * leaves widgets from the previous state showing. Widgets that are not assigned are skipped.
 */
using UnityEngine;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UIGloveOptionState : MonoBehaviour {
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel descLabel;

    [SerializeField]
    private UILabel lockLabel;

    [SerializeField]
    private UISprite raritySprite;

    [SerializeField]
    private UISprite lockSprite;

    public void SetText(string _title ,string _desc, bool isSkill)
    {
        // For a skill option, the title, description and rarity are hidden. The text is still
        // assigned, just not visible.
        ActiveObject(!isSkill, !isSkill, !isSkill, false, false);

        if (titleLabel != null)
            titleLabel.text = _title;

        if (descLabel != null)
            descLabel.text = _desc;
    }

    /// <summary>
    /// The active state is not changed here, so the rarity sprite shows only after a SetText call
    /// with isSkill false.
    /// </summary>
    public void SetRarity(int _rarity)
    {
        if (raritySprite != null)
            raritySprite.spriteName = GearOptionTable.GetRarityIconName(_rarity);
    }

    public void SetDisable()
    {
        ActiveObject(false, false,false, false, false);
    }

    /// <summary>
    /// This differs from SetLevelLock only in the string id used with the unlock value.
    /// </summary>
    public void SetLimitLock(int unlockLevel)
    {
        ActiveObject(false,false, false, true, true);
        
        if (lockLabel != null)
            lockLabel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_GlovesStatsValue_Hide_LimitedOverCome", unlockLevel);
    }

    public void SetLevelLock(int unlockLevel)
    {
        ActiveObject(false, false, false, true, true);

        if(lockLabel != null)
            lockLabel.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Popup_GlovesInfo_GlovesStatsValue_Hide", unlockLevel);
    }

    private void ActiveObject(bool activeTitle, bool activeDesc, bool activeRarity, bool activeLockLabel, bool activeLockSprite)
    {
        if (titleLabel != null)
            titleLabel.cachedGameObject.SetActive(activeTitle);

        if (descLabel != null)
            descLabel.cachedGameObject.SetActive(activeDesc);

        if (raritySprite != null)
            raritySprite.cachedGameObject.SetActive(activeRarity);

        if (lockLabel != null)
            lockLabel.cachedGameObject.SetActive(activeLockLabel);

        if (lockSprite != null)
            lockSprite.cachedGameObject.SetActive(activeLockSprite);
    }

    /// <summary>
    /// Returns 0 when there is no title label. Otherwise it returns the title's y position relative
    /// to its parent.
    /// </summary>
    public float GetPositionY()
    {
        if (titleLabel == null)
            return 0f;

        return titleLabel.transform.localPosition.y;
    }
}
