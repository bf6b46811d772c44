/*
 * Fills the skill slot area of an opponent profile. Init stores the opponent data and branches on
 * its type. A player entry places each skill by its preset slot index. Any other entry lists the
 * skills in order, with a stance skill moved to the front. List items are built from the skill
 * table's visible slots only on the first Init; later calls reuse them and hide them before
 * refilling. The tab and stat-compare handlers apply the normal skill layout, and the stance
 * arrows are cleared on every Init until ShowStanceAdvantage sets them.
 */
using System.Collections.Generic;
using Evdebex.Skill;
using System.Linq;
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Xml;

/// <summary>
/// 상대방 프로필 슬롯 영역 (45번 뷰)
/// </summary>
public class OpponentPreviewSkill : MonoBehaviour
{
    /// <summary>
    /// Groups the preset arrow buttons and the preset label. Each member is null-checked, so a
    /// prefab may leave any of them unset.
    /// </summary>
    [System.Serializable] public struct stPresetButton
    {
        public UIButton upBtn;
        public UIButton downBtn;
        public UILabelHelper presetIdx;

        public void presetLabel(string text)
        {
            if (presetIdx != null)
                presetIdx.Text = text;
        }

        public void presetLabel(int preset)
        {
            if (presetIdx != null)
                presetIdx.DoRefresh(new object[] { preset });
        }

        public void show(bool show)
        {
            if (upBtn != null)
                upBtn.gameObject.SetActive(show);
            if (downBtn != null)
                downBtn.gameObject.SetActive(show);
        }
    }

    [SerializeField] stPresetButton _presetButton;
    [SerializeField] private Color normalSkillBgColor;

    [SerializeField] private UISprite skillBackground;
    [SerializeField] private UITabButton normalSkillTab;
    [SerializeField] private GameObject normalSkillSlotObj;

    [SerializeField] private GameObject arrowUp;
    [SerializeField] private GameObject arrowDown;
    [SerializeField] private UIToggle toggleGearSet;

    [SerializeField] private List<GameObject> _skillSlots = new List<GameObject>();
    private List<UIOpponentSkillListItem> _listItems = new List<UIOpponentSkillListItem>();

    private readonly int MAX_CLAN_SKILL_SLOT_COUNT = 3;
    Champion.Skill.SkillPreset preset;
    private stOpponentData _opponentData;
    /// <summary>
    /// Becomes true after the first Init, so list items are created once and not added again on
    /// later Init calls.
    /// </summary>
    private bool _isSettingComplete = false;

    bool isCallShowStatCompare = false;

    public void Init(stOpponentData opponentData)
    {
        _opponentData = opponentData;

        if (_opponentData.type == OpponentType.Player)
        {
            InitPlayer();
        }
        else
        {
            InitTarget();
        }

        _isSettingComplete = true;

        HideStanceAdvantage();
    }


    private void InitTarget()
    {
        if (_isSettingComplete == false)
        {
            InitSkillSlot();
        }

        for (int i = 0; i < _listItems.Count; ++i)
        {
            _listItems[i].gameObject.SetActive(false);
        }
        UpdateTargetData();
    }

    private void InitPlayer()
    {
        if (_isSettingComplete == false)
        {
            InitSkillPreset();
            InitSkillSlot();
        }

        for (int i = 0; i < _listItems.Count; ++i)
        {
            _listItems[i].gameObject.SetActive(false);
        }
        UpdatePlayerData();
        UpdatePreset();
       
    }

    private void InitSkillPreset()
    {
        preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
    }

    private void InitSkillSlot()
    {
        // Only table slots with IsShow add an item, so _listItems can be shorter than the table.
        // The item for table slot i goes under _skillSlots[i], and GetSkillSlot returns null when
        // i is past the serialized list.
        var skillSlots = Evdebex.Xml.BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots;
        if (skillSlots == null || skillSlots.Count <= 0)
            return;

        var itemPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "OpponentSkillListItem");
        UIOpponentSkillListItem item = null;
        for (int i = 0; i < skillSlots.Count; ++i)
        {
            if (skillSlots[i].IsShow == false)
                continue;

            item = GameObjectUtils.AttatchObject<UIOpponentSkillListItem>(GetSkillSlot(i), itemPath);
            item.gameObject.SetActive(false);
            _listItems.Add(item);
        }
    }

    private void UpdateTargetData()
    {
        if (toggleGearSet != null)
        {
            var gearSet = Evdebex.Xml.BaseTable<int, Evdebex.GearSet.GearSetData, Evdebex.GearSet.GearSetContainer, Evdebex.GearSet.GearSetTable>.Instance.GetGearSet(_opponentData.subGloves);
            if (gearSet != null)
                toggleGearSet.value = true;
            else
                toggleGearSet.value = false;
        }

        if (_opponentData.skills == null || _opponentData.skills.Count <= 0)
            return;

        // Slot 0 is kept for a stance skill. Example: skills [A, Stance, B] become [Stance, A, B]
        // and fill slots 0, 1 and 2. Skills [A, B] fill slots 1 and 2, and slot 0 stays hidden.
        var slotID = 1;
        if (_opponentData.skills.IsStanceSkillExist())
        {
            slotID = 0;
            var stanceSkillIndex = _opponentData.skills.FindIndex((o) => o.Skill_ID.IsStanceSkill());
            var stanceSkill = _opponentData.skills[stanceSkillIndex];
            // This reorders the list object in place, so every holder of the same list sees the
            // stance skill first afterwards.
            _opponentData.skills.RemoveAt(stanceSkillIndex);
            _opponentData.skills.Insert(0, stanceSkill);
        }

        for (int i = 0; i < _opponentData.skills.Count; i++)
        {
            var item = _opponentData.skills[i];
            // Mega punch items are skipped without using a slot, so the next skill takes the slot
            // they would have had.
            if (item is MegaPunchSkillItem)
                continue;

            _listItems[slotID].Init(item, UIWidget.Pivot.Left);
            _listItems[slotID].gameObject.SetActive(true);

            slotID += 1;
        }
    }

    private void SetSkillSlot(BaseSkillItem skill, byte slotIdx)
    {
        // Preset slot indices start at 1: SlotIdx 1 maps to _listItems[0]. A SlotIdx of 0, or one
        // past the list, is ignored.
        int index = slotIdx - 1;
        if (index < 0 || index >= _listItems.Count)
            return;

        UIOpponentSkillListItem item = _listItems[index];
        if (item == null)
            return;

        // A null skill hides the item rather than showing an empty icon.
        bool setOn = (skill != null);
        item.gameObject.SetActive(setOn);
        if (setOn)
            item.Init(skill, UIWidget.Pivot.Right);
    }

    private void UpdatePlayerData()
    {
        // Every item starts hidden, so a slot that no skill maps to stays empty.
        for (int i = 0; i < _listItems.Count; ++i)
        {
            _listItems[i].gameObject.SetActive(false);
        }

        var skills = _opponentData.skills;
        if (skills == null || skills.Count <= 0)
            return;

        for (int i = 0; i < skills.Count; i++)
        {
            var item = skills[i];
            // Skills with no entry in the opponent's skill preset are not shown at all.
            var skillPreset = _opponentData.skillPreset.Find(item.Skill_ID);
            if (skillPreset != null)
                SetSkillSlot(item, skillPreset.SlotIdx);
        }
    }

    private void UpdatePreset()
    {
        var skillTitle = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_MatchReady_Title_Skill");
        // The player view hides the up/down preset buttons and shows the skill title where a
        // preset number would be.
        _presetButton.show(false);
        _presetButton.presetLabel(skillTitle);
    }


    private Transform GetSkillSlot(int index)
    {
        if (index < 0 || _skillSlots.Count <= index)
            return null;

        return _skillSlots[index].transform;
    }

    private bool IsMegapunch(int skill_Id)
    {
        // A skill id with no data in the skill manager counts as not a mega punch.
        SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_Id);
        if (skillData != null && skillData.Skill_Type == SkillType.MEGAPUNCH)
            return true;

        return false;
    }

    public void OnNormalSkillTab()
    {
        normalSkillTab.isChecked = true;
        OnApplyNormalSkillSetting();
        normalSkillSlotObj.SetActive(true);
    }


    private void OnApplyNormalSkillSetting()
    {
        if (skillBackground != null)
        {
            skillBackground.color = normalSkillBgColor;
        }
    }

    public void ShowStatCompare(bool isDetail)
    {
        // Detail mode hides the tab button but still applies the normal skill layout. Otherwise
        // the tab is shown and selected through OnNormalSkillTab.
        this.normalSkillTab.gameObject.SetActive(!isDetail);

        if(isDetail)
        {
            OnApplyNormalSkillSetting();
            normalSkillSlotObj.SetActive(true);
        }
        else
        {
            OnNormalSkillTab();
        }

        isCallShowStatCompare = true;
    }



    public void HideStanceAdvantage()
    {

        if (arrowUp != null)
        {
            arrowUp.SetActive(false);
        }

        if (arrowDown != null)
        {
            arrowDown.SetActive(false);
        }
    }

    /// <summary>
    /// Exactly one arrow is shown: up when isAdv is true, down when it is false.
    /// HideStanceAdvantage turns both off.
    /// </summary>
    public void ShowStanceAdvantage(bool isAdv)
    {
        if(this.arrowUp != null)
        {
            this.arrowUp.SetActive(isAdv);
        }

        if(this.arrowDown != null)
        {
            this.arrowDown.SetActive(!isAdv);
        }
    }
}
