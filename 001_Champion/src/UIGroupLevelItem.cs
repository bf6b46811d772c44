/*
 * Shows one difficulty entry and reports taps on it. init asks PCDataManager whether the
 * difficulty is unlocked. SetLevel then colours the title and, when the entry is locked, shows the
 * lock icon and disables the button. OnDisableSelectItem shows an OK popup for a locked entry.
 */
using System;
using Evdebex;
using Evdebex.StringTable;
using UnityEngine;

public class UIGroupLevelItem : MonoBehaviour
{
    [SerializeField] private UILabel _levelTitle;
    [SerializeField] private TCImageButton _button;
    [SerializeField] private UISprite _icon;

    public Action<UIGroupLevelItem> onSelectItem;

    public int Level { get; private set; }

    public void init(int difficulty)
    {
        bool isUnlock = MonoSingleton<PCDataManager>.instance.IsDifficultyUnlock(difficulty);

        SetLevel(difficulty, isUnlock);
    }

    public void SetLevel(int level, bool isUnlock)
    {
        Level = level;

        // The chosen key is a colour format that wraps the level name, so locked and unlocked
        // titles differ only in colour.
        string key = (isUnlock ? "Scene_ArcadeNpcSelect_DifficultGuide_OnColor" : "Scene_ArcadeNpcSelect_DifficultGuide_OffColor");
        _levelTitle.text = StringTable.Instance.Format(key, StringTable.Instance.GetItem($"Scene_ArcadeNpcSelect_DifficultGuide_Lv{level}"));
        _icon.gameObject.SetActive(!isUnlock);

        _button.isEnabled = isUnlock;
    }

    public void OnSelectItem()
    {
        if (onSelectItem != null)
        {
            onSelectItem(this);
        }
    }

    public void OnDisableSelectItem()
    {
        bool isExist = MonoSingleton<PCDataManager>.instance.IsDifficultyExist(Level);
        string title;
        string contents;

        // For an existing difficulty, the title names the previous level and the text describes
        // this one; e.g. Level 3 gives the Lv2 title with the Lv3 description. Otherwise the popup
        // uses the update title and description.
        if (isExist)
        {
            title = $"Scene_ArcadeNpcSelect_Difficult_Lv{Level - 1}_Title";
            contents = $"Scene_ArcadeNpcSelect_Difficult_Lv{Level}_Desc";
        }
        else
        {
            title = "Scene_ArcadeNpcSelect_Difficult_Update_Title";
            contents = "Scene_ArcadeNpcSelect_Difficult_Update_Desc";
        }

        var intent = new Intent();
        intent.AddIntentData("TITLE", StringTable.Instance.GetItem(title));
        intent.AddIntentData("CONTENTS", StringTable.Instance.GetItem(contents));
        intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK);
        UIPopupUtil.ShowPopup("CommonPopup", intent, true);
    }
}
