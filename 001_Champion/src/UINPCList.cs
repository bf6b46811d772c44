/*
 * Drives the arcade NPC selection panel: Navigate swaps the shown NPC group, either at once or
 * with a fade and a world-map input lock, and CreateGroup instantiates that group's prefab and
 * subscribes to its selection event. Each selection flows through OnSelectNpc into
 * SetOpponentInfo, which fills the name label, the start button, the mission text and the reward
 * slots. Navigation state (navigating, targetGroup, onNavigateDone, needUnlockInput) is held
 * across the fade callbacks and cleared in OnNavigateDone, so one navigation runs at a time. Init
 * must run first because the world map reference is used for input locking and opponent selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.MatchRound;
using Evdebex.Npc;
using Evdebex.StringTable;
using Evdebex.Achievement;
using Evdebex.Rewards;
using Evdebex.NpcMission;
using Champion.UI;

public class UINPCList : MonoBehaviour
{
    [SerializeField]
    UIPanel _panel;
    [SerializeField]
    UIPanel _groupPanel;

    [SerializeField]
    UILabel _groupTitle;
    [SerializeField]
    UILabel _groupNumber;

    [SerializeField]
    UILabel _missionDesc;
    [SerializeField]
    UILabel _npcName;

    [SerializeField]
    UICustomButton _btnStart;

    [SerializeField]
    string _FadeOutSfxName;
    [SerializeField]
    string _FadeInSfxName;

    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    UIGrid _scrollGrid;

    /// <summary>
    /// Falls back to the table's minimum difficulty while no group has been created yet.
    /// </summary>
    public int selectedDifficulty => selectedGroup != null ? selectedGroup.Difficult : ArcadeNpcTable.Instance.difficultyMin;
    public CharacterListItem selectedNpc { get; protected set; }

    NpcGroupData selectedGroup;
    UINpcGroup curGroupInstance;

    UIArcadeWorldMap _worldMap;

    System.Action onNavigateDone;
    /// <summary>
    /// Blocks re-entry into Navigate while a fade is running; OnNavigateDone clears it.
    /// </summary>
    bool navigating = false;
    NpcGroupData targetGroup = null;
    /// <summary>
    /// True only when this panel took the world-map input lock itself, so OnNavigateDone releases
    /// it only in that case and leaves a lock taken elsewhere in place.
    /// </summary>
    bool needUnlockInput = false;

    public void Init(UIArcadeWorldMap worldmap)
    {
        _worldMap = worldmap;

        SetOpponentInfo(null);
        ResetMission();
    }

    public void Navigate(NpcGroupData group, System.Action doneAction = null, bool immediately = false)
    {
        // A call made during a running navigation is dropped along with its doneAction.
        if (group == null || navigating) return;

        onNavigateDone = doneAction;
        targetGroup = group;
        navigating = true;

        // Choosing the group that is already shown skips the rebuild and completes at once.
        if (selectedGroup == group)
        {
            //변동 없음
            OnNavigateDone();
        }
        else if (immediately)
        {
            CreateGroup(targetGroup);
            OnNavigateDone();
        }
        else
        {
            if (!UIArcadeWorldMap.locked)
            {
                needUnlockInput = true;
                _worldMap.LockInputs(true);
            }
            // The group is swapped in ChangeGroup after the fade-out, and OnNavigateDone runs
            // after the fade-in, so the callback and the input unlock wait for both fades.
            _groupPanel.FadeOut(ChangeGroup);
            AudioController.Play(_FadeOutSfxName);
        }
    }

    void ChangeGroup()
    {
        CreateGroup(targetGroup);

        AudioController.Play(_FadeInSfxName);
        _groupPanel.FadeIn(OnNavigateDone);

        targetGroup = null;
        // The new group starts with no NPC chosen, so the start button stays off until
        // SetOpponentInfo enables it for an unlocked NPC.
        _btnStart.isEnabled = false;
    }

    /// <summary>
    /// State is cleared before the callback is invoked, so a doneAction that calls Navigate again
    /// starts the next navigation.
    /// </summary>
    void OnNavigateDone()
    {
        System.Action doneAction = onNavigateDone;
        onNavigateDone = null;
        navigating = false;
        if (needUnlockInput)
        {
            _worldMap.LockInputs(false);
            needUnlockInput = false;
        }

        if (doneAction != null)
            doneAction();
    }
    public void SelectNpc(int npcID)
    {
        // Both the group and the difficulty must match the shown group; otherwise the current
        // selection is cleared.
        if (IsExistInGroup(npcID))
        {
            curGroupInstance.Select(npcID);
        }
        else
        {
            Deselect();
        }
    }

    /// <summary>
    /// Does nothing before any group exists; with resetMission false the name and mission labels
    /// keep their current text.
    /// </summary>
    public void Deselect(bool resetMission = true)
    {
        if (curGroupInstance == null)
            return;

        curGroupInstance.Deselect();
        if (resetMission)
            ResetMission();
    }

    string GetPrefabName(int groupID)
    {
        // For group ID 3 this gives Prefabs/UI/UIItems/NpcGroup_3.
        return string.Format("Prefabs/UI/UIItems/NpcGroup_{0}", groupID);
    }

    void CreateGroup(NpcGroupData group)
    {
        if (group == null) return;

        //기존 슬롯 지우고
        DeleteCurrentGroup();

        //생성
        selectedGroup = group;
        // selectedGroup has already changed here, so it is updated even when the prefab fails to
        // load and the method returns without a new instance.
        string prefabName = GetPrefabName(group.GroupID);
        GameObject prefab = ResourceManager.LoadPrefab(prefabName);
        if (prefab == null)
            return;

        curGroupInstance = GameObjectUtils.AttatchObject<UINpcGroup>(_groupPanel.transform, prefab);
        // Every selection made inside the group instance reaches OnSelectNpc, which stores
        // selectedNpc and refreshes the detail labels.
        curGroupInstance.onSelectNpc += OnSelectNpc;

        curGroupInstance.Init(selectedGroup);

        //타이틀 설정
        _groupTitle.text = StringTable.Instance.GetItem(selectedGroup.GroupNameID);

        //넘버 설정
        _groupNumber.text = StringTable.Instance.Format("Scene_WorldMap_SpotNumberName_Color", selectedGroup.GroupID);
    }

    protected bool IsExistInGroup(int npcID)
    {
        NpcGroupData target = ArcadeNpcTable.Instance.GetOpponentGroup(npcID);
        if (target == null) return false;

        return target.GroupID == selectedGroup.GroupID
                && selectedDifficulty == target.Difficult;
    }

    void DeleteCurrentGroup()
    {
        if (curGroupInstance != null)
            GameObjectUtils.SafeDestroy(curGroupInstance.gameObject);
    }

    public void OnMissionStart()
    {
        ArcadeWorldMapMode mode = MonoSingleton<GameManager>.instance.curGameMode as ArcadeWorldMapMode;
        if (mode == null)
            return;

        if (selectedNpc == null)
            return;

        // The boss flag is written before the tutorial and unlock checks, so it is set even when
        // no match starts.
        MonoSingleton<GameManager>.instance.isBossMatch = selectedNpc.isBoss;

        // 튜토리얼 예외케이스. 튜토리얼은 모두 오픈 되어있어야함.
        if(MonoSingleton<TutorialManager>.available && MonoSingleton<TutorialManager>.instance.isTutorial)
        {
            // During the tutorial the unlock check is bypassed and any selected NPC starts.
            mode.OnSelected(selectedNpc.npcData);
            return;
        }

        // Outside the tutorial only unlocked NPCs start a match.
        if (selectedNpc.isUnlocked)
        {
            mode.OnSelected(selectedNpc.npcData);
        }
    }

    public void OnClickRewardPopUp()
    {
        Intent intent = new Intent();
        intent.AddIntentData("CONTENTS", StringTable.Instance.GetItem("Popup_Arcade_AboutReward_Desc"));
        intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK);
        intent.AddIntentData("IMAGE_TYPE", ImageType.Sprite);
        UIPopupUtil.ShowPopup("CommonImageListPopup", intent, true);
    }

    private void SetOpponentInfo(CharacterListItem target)
    {
        // Init passes null, so at startup the labels are filled only by ResetMission.
        if (target == null)
            return;

        ArcadeNpcData arcadeNpcData = ArcadeNpcTable.Instance.GetNpcData(target.npcData.npcID);
        if (arcadeNpcData == null)
            return;

        string name = target.npcData.name;

        int npcId = arcadeNpcData.NpcID;
        var group = ArcadeNpcTable.Instance.GetOpponentGroup(npcId);

        if (group != null)
        {
            // The guide key carries the group difficulty; for example, difficulty 2 reads
            // Scene_ArcadeNpcSelect_SelectNPCGuide_Lv2, with the NPC name formatted into it.
            _npcName.text = StringTable.Instance.Format( 
                        string.Format("Scene_ArcadeNpcSelect_SelectNPCGuide_Lv{0}", group.Difficult), 
                        name);
        }
        else
        {
            _npcName.text = name;
        }

        _btnStart.isEnabled = target.isUnlocked;
        _scrollView.ResetPosition();

        NpcMissionData missionData = NpcMissionTable.Instance.GetMissionData(arcadeNpcData.NpcMissionID);
        SetMission(missionData, npcId);

        target.RefreshToLevel();
    }

    void ResetMission()
    {
        // Both labels are blanked unless the selected group is still locked at its difficulty, in
        // which case the not-unlocked title and description are shown.
        string npcName = string.Empty, desc = string.Empty;

        if(selectedGroup != null)
        {
            bool needUnlock = !PCDataManager.instance.isUnlockGroup(selectedGroup.GroupID, selectedGroup.Difficult);
            if(needUnlock)
            {
                npcName = StringTable.Instance.GetItem("Scene_ArcadeNpcSelect_NotUnlock_Title");
                desc = StringTable.Instance.GetItem("Scene_ArcadeNpcSelect_NotUnlock_Desc");
            }
        }

        if (_npcName != null)
            _npcName.text = npcName;
        if (_missionDesc != null)
            _missionDesc.text = desc;
    }

    private void SetMission(NpcMissionData mission, int npcId)
    {
        // A missing mission clears the description, but the rewards are still rebuilt.
        bool isValidMission = mission != null;
        string missionText = string.Empty;

        if (isValidMission)
        {
            string desc = StringTable.Instance.GetItem(mission.DescStringID);
            missionText = StringTable.Instance.Format("Scene_ArcadeNpcSelect_MissionConditionDescColor", desc);
        }

        if (_missionDesc != null)
            _missionDesc.text = missionText;

        SetpackageRewardItem(npcId);
    }

    private void SetpackageRewardItem(int npcID)
    {
        if (npcID == 0)
            return;

        // Every existing slot is hidden first and slots are then reused from index 0, so slots
        // left over from a previous NPC stay hidden.
        for (int i = 0; i < _scrollView.transform.childCount; ++i)
        {
            ActiveRewardSlot(i, false);
        }

        int prevCount = 0;
        int totalCount = 0;

        // Steps down from GRADE_A to GRADE_C, filling slots grade by grade with GRADE_A first; the
        // loop depends on GRADE_A having the larger enum value.
        for (AchievementType type = AchievementType.GRADE_A; type >= AchievementType.GRADE_C; --type)
        {
            List<RewardItem> rewards = ArcadeRewardData.GetRewardPackageData(npcID, (int)type);
            if (rewards == null)
                continue;

            totalCount += rewards.Count;

            // The running total decides scrolling, and the last grade with rewards sets the final
            // state: with 2 GRADE_A and 3 GRADE_B rewards, scrolling is off after A (total 2) and
            // on after B (total 5).
            if (totalCount <= 4)
                _scrollView.enabled = false;
            else
                _scrollView.enabled = true;

            for (int i = 0; i < rewards.Count; ++i)
            {
                // prevCount is a flat slot index across all grades, so each grade's rewards
                // continue after the slots of the grade before it.
                PackageRewardItem slot = ActiveRewardSlot(prevCount, active: true);
                if (slot == null)
                {
                    // A missing slot still uses up an index, so later rewards keep their
                    // positions.
                    ++prevCount;
                    continue;
                }

                MatchResultGradeData gradeData = ArcadeRewardData.GetMatchResultGrade(npcID);
                slot.Set(gradeData, rewards[i], type, selectedNpc.isUnlocked);
                ++prevCount;
            }
        }
    }

    PackageRewardItem ActiveRewardSlot(int slotID, bool active)
    {
        PackageRewardItem item = null;

        // An index past the existing children instantiates a new RewardItem and makes the grid
        // reposition; the active flag is applied only to children that already exist.
        if (slotID >= _scrollView.transform.childCount)
        {
            string assetPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "RewardItem");
            GameObject prefab = GameObjectUtils.AttatchObject(_scrollView.transform, assetPath);
            if (prefab != null)
            {          
                item = prefab.GetComponent<PackageRewardItem>();
                _scrollGrid.repositionNow = true;
            }
        }
        else
        {
            Transform tran = _scrollView.transform.GetChild(slotID);
            if (tran != null)
            {
                tran.gameObject.SetActive(active);
                item = tran.GetComponent<PackageRewardItem>();
            }
        }

        return item;
    }

    void OnSelectGroupLevel(int difficulty)
    {
        if (selectedDifficulty == difficulty)
            return;

        int npcID = 0;

        //이제서야 난이도가 클리어 되었을 경우 해당 난이도 그룹의 마지막 NPC를 선택되게 함
        if (PCDataManager.instance.IsDifficultyClear(difficulty))
        {
            // For a cleared difficulty the opponent comes from its last group (5 groups gives
            // index 4); otherwise the current opponent is used, and 0 when there is none.
            int groupCount = ArcadeNpcTable.Instance.GetGroupCount(difficulty);
            NpcGroupData group = ArcadeNpcTable.Instance.GetGroupDataByIndex(difficulty, groupCount - 1);
            npcID = PCDataManager.instance.FindOpponent(group);
        }
        else if (PCDataManager.instance.currentOpponent != null)
        {
            npcID = PCDataManager.instance.currentOpponent.NpcID;
        }

        _worldMap.SelectOpponent(npcID);
    }

    void OnSelectNpc(CharacterListItem selected)
    {
        // selectedNpc is set before SetOpponentInfo because SetpackageRewardItem reads its
        // isUnlocked.
        selectedNpc = selected;
        SetOpponentInfo(selected);
    }

    public void PlayNpcClear()
    {
        if (curGroupInstance == null)
            return;

        ArcadeNpcData npcData = PCDataManager.instance.firstClearOpponent;
        // With no newly cleared opponent, the world map is told at once that the clear sequence
        // has ended, so that sequence can go on.
        if(npcData==null)
        {
            _worldMap.OnNpcClearEnd();
            return;
        }

        curGroupInstance.PlayClear(npcData.NpcID);
    }

    public void PlayNpcUnlock()
    {
        // Unlike PlayNpcClear, nothing is reported back when there is no unlocked opponent.
        ArcadeNpcData npcData = PCDataManager.instance.unlockOpponent;
        if (npcData == null)
            return;

        curGroupInstance.PlayUnlock(npcData.NpcID);
    }
}
