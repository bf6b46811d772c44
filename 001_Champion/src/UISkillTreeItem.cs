/*
 * Drives one node of the skill tree. It looks up the node's table data by its serialized skill ID
 * and refreshes the lock, equip, new and level indicators and the synergy guide from global player
 * and skill data. Refresh runs each time the node is enabled. The icon texture loads
 * asynchronously once in Start, with a loading marker shown until it finishes. Clicks are
 * forwarded to the tree panel, which calls OnSelectItem and OnDeselectItem back.
 */
using System.Collections.Generic;
using Champion.Game;
using Champion.UI;
using DG.Tweening;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UISkillTreeItem : UITreeNode
{
    //UI 컴포넌트
    [SerializeField]
    private int _skill_id = default(int);
    [SerializeField]
    private GameObject _lockIcon = null;
    [SerializeField]
    private GameObject _newIcon = null;
    [SerializeField]
    private GameObject _equip = null;
    [SerializeField]
    private GameObject _select = null;
    [SerializeField]
    private UITexture iconSkill = null;
    [SerializeField]
    private UILabel _levelText = null;

    [SerializeField]
    private GameObject _loadingIcon = null;

    private GameObject synergyGuide = null;
    private string synergyGuideName = null;
    private UIScrollButton scrollBtn;

    private SkillItemData _data = null;

    public int skill_ID { get { return _skill_id; } }

    /// <summary>
    /// The table row is looked up lazily on first use and cached. When the ID is missing, _data
    /// stays null and the lookup runs again on the next access.
    /// </summary>
    SkillItemData data
    {
        get
        {
            if (_data == null)
            {
                SkillTable.Items.TryGetValue(skill_ID, out _data);
            }

            return _data;
        }
    }

    /// <summary>
    /// Unlike showLoading, these accessors have no null guard, so the matching object must be
    /// assigned in the prefab.
    /// </summary>
    public bool showLock
    {
        get
        {
            return _lockIcon.activeSelf;
        }

        set
        {
            _lockIcon.SetActive(value);
        }
    }

    public bool useNewMark
    {
        get
        {
            return _newIcon.activeSelf;
        }

        set
        {
            _newIcon.SetActive(value);
        }
    }

    public bool showEquipIcon
    {
        get
        {
            return _equip.activeSelf;
        }

        set
        {
            _equip.SetActive(value);
        }
    }

    bool showSelect
    {
        get
        {
            return _select.activeSelf;
        }
        set
        {
            _select.SetActive(value);
        }
    }

    bool showLoading
    {
        get
        {
            return _loadingIcon != null && _loadingIcon.activeSelf;
        }

        set
        {
            if (_loadingIcon != null)
                _loadingIcon.SetActive(value);
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    void Start()
    {
        LoadSkillIcon(true);

        if (!scrollBtn) scrollBtn = GetComponent<UIScrollButton>();
        if (!scrollBtn) return;

        // The panel singleton decides the selection and is expected to call OnSelectItem or
        // OnDeselectItem back.
        scrollBtn.onClick.Add(new EventDelegate(delegate ()
        {
            UISkillTreePanel.instance.OnClickSkillTreeItem(this);
        }));
    }

    void LoadSkillIcon(bool async)
    {
        if (iconSkill == null)
            return;

        if (async)
        {
            showLoading = true;
            // The loading marker is cleared only in the completion callback, so it stays visible
            // until the texture arrives.
            iconSkill.SetAsync(data, () => { showLoading = false; });
        }
        else
            iconSkill.Set(data);
    }

    void UpdateLevelText()
    {
        if (_levelText == null)
        {
            return;
        }

        SkillItem item = MonoSingleton<PCDataManager>.instance.GetSkill(skill_ID);

        // The level is shown only for a skill that the player both has and has unlocked. Otherwise
        // the label is hidden.
        bool isLearning = item != null && MonoSingleton<PCDataManager>.instance.IsUnlockSkill(skill_ID);
        _levelText.gameObject.SetActive(isLearning);

        if (!isLearning)
        {
            return;
        }

        int curLevel = item.GetSkillTotalLevel();
        int totalLevel = data.MaxLevel;

        // Here the Max text is used at or above the table maximum. For example, current level 10
        // with MaxLevel 10 shows the Max string.
        bool isMax = curLevel >= totalLevel;

        if (isMax)
        {
            _levelText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_SkillIcon_Lv_MAX");
        }
        else
        {
            _levelText.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_SkillIcon_Lv"), item.GetDisplaySkillLevel());
        }
    }

    public void Refresh()
    {
        showLock = !MonoSingleton<PCDataManager>.instance.IsUnlockSkill(skill_ID);
        showEquipIcon = MonoSingleton<PCDataManager>.instance.IsEquipSkill(skill_ID);

        RefreshNewIcon();
        UpdateLevelText();

        bool isOwn = MonoSingleton<PCDataManager>.instance.IsOwnSkill(skill_ID);
        SetLine(isOwn);

        RefreshSynergy();
    }

    public void RefreshNewIcon()
    {
        useNewMark = skill_ID.IsNewSkill();
    }

    private void RefreshSynergy()
    {
        bool isSynergy = MonoSingleton<SkillManager>.instance.IsActiveSynergy(skill_ID);
        string guide = SkillTable.Instance.GetSynergyGuideName(skill_ID);

        // With no active synergy or no guide name, any existing guide is only hidden and not
        // destroyed, so it can be reused later.
        if (!isSynergy || string.IsNullOrEmpty(guide))
        {
            if (synergyGuide != null)
            {
                synergyGuide.SetActive(false);
            }

            return;
        }

        // The guide object is recreated only when the guide name changes, and the previous
        // instance is destroyed first. Calls with the same name reuse the existing object.
        bool isNewGuide = guide != null && !guide.Equals(synergyGuideName);
        if (isNewGuide)
        {
            synergyGuide.SafeDestroy();
            synergyGuide = this.transform.AttatchObject(guide);
            synergyGuideName = guide;
        }

        if (synergyGuide != null)
        {
            synergyGuide.SetActive(true);
            // Restarts the tweens on the guide that carry the skill's Skill_SpecialCharacter as
            // their id, including their delay.
            DOTween.Restart(synergyGuide, data.Skill_SpecialCharacter, true);
        }
    }

    public void OnSelectItem()
    {
        showSelect = true;
        // Selecting a node clears its new flag for this skill ID, and the mark is refreshed right
        // away so it disappears.
        skill_ID.ResetNewSkill();
        RefreshNewIcon();
    }

    public void OnDeselectItem()
    {
        showSelect = false;
    }
}
