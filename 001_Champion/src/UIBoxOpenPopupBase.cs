/*
 * Runs a box-opening popup. OnCreate reads the reward list, end action and box ID from the intent,
 * splits and sorts the rewards into _rewardTotal, and shows the closed-box view with the box name,
 * texture and BGM. The first tap (OnNextTapTouchOpenBox) stops the BGM and shows reward 0 in a
 * single reused icon slot. Later taps go through OnNextTapTouchOpenResult, which either finishes
 * the running tweens or steps to the next reward. OnSkip then lays every reward out at once in the
 * best-fitting grid, and subclasses supply IsNew and can change the sorting and per-reward
 * display.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.GameItem;
using Evdebex.Xml;
using Champion.UI;
using Evdebex.Box;
using Evdebex.Rewards;
using Evdebex.StringTable;
using System;
using DG.Tweening;
using Evdebex.Common;

// 상자 열기 (스킨, 슈퍼스킨, 일반컨텐츠, 핫타임 상자 등.)
public abstract class UIBoxOpenPopupBase : UIPopupActivity
{

    // 보상 오브젝트 붙일 슬롯
    [SerializeField] private Transform parentSlot;

    [SerializeField] protected UILabelHelper _boxName;

    [SerializeField] protected UITexture _boxTexture;

    /// <summary>
    /// Hidden in OnCreate and enabled again only by EndBoxOpen.
    /// </summary>
    [SerializeField] private GameObject nextTouchPanel;

    [SerializeField] private GameObject skip;    // 연출스킵. 

    [SerializeField] private GameObject boxResult;

    [SerializeField] private GameObject boxOpen;    // 보급상자 여는 연출. 

    [SerializeField] private GameObject allBoxOpen;    // 모든 보급상자 여는 연출. 

    [SerializeField] private GameObject _rewardOpenSlot;

    [SerializeField] protected UILabelHelper _itemName;

    /// <summary>
    /// Layouts SetGrid chooses from; each entry's name holds its capacity as digits.
    /// </summary>
    [SerializeField] protected GridType[] gridTypes;

    [Serializable]
    public class GridType
    {
        [SerializeField] private string name;

        public GameObject openGrid;

        public UIGrid[] grids;

        /// <summary>
        /// Capacity is parsed from name; a name that isn't an integer gives 0.
        /// </summary>
        public int maxCount
        {
            get
            {
                int ret = 0;
                int.TryParse(name, out ret);
                return ret;
            }
        }

        /// <summary>
        /// Each UIGrid is one line of the layout, so the line count is the number of grids.
        /// </summary>
        public int lineCount
        {
            get
            {
                return grids.Length;
            }
        }
    }

    protected int _boxID;

    protected BoxData _boxData;

    /// <summary>
    /// Index into _rewardTotal of the reward shown in the result view; it can reach _maxRewardIndex
    /// once every reward has been stepped past.
    /// </summary>
    protected int _currentRewardIndex;

    /// <summary>
    /// True after a tap has stepped to a new reward; the next tap then only completes its tweens
    /// instead of advancing. The first reward, shown from OnNextTapTouchOpenBox, leaves it false.
    /// </summary>
    protected bool _playing;

    /// <summary>
    /// Rewards of TYPE "I", kept apart so they can be sorted by item-table order.
    /// </summary>
    protected List<GameItemReward> _rewardI = new List<GameItemReward>();

    protected List<GameItemReward> _rewardOther = new List<GameItemReward>();

    /// <summary>
    /// Display order: every non-"I" reward first, then the "I" rewards; both the index and the grid
    /// walk this list.
    /// </summary>
    protected List<GameItemReward> _rewardTotal = new List<GameItemReward>();

    protected int _maxRewardIndex { get { return _rewardTotal.Count; } }

    protected Action _endAction;

    public override void OnCreate(Intent it)
    {
        var tempList = it["REWARD_LIST"] as List<GameItemReward>;

        _endAction = it["ACTION"] as Action;

        // Sorting runs before anything is shown, since every later step indexes _rewardTotal.
        SortRewardList(tempList);

        _currentRewardIndex = 0;

        _playing = false;

        _boxID = (int)it["BOX_ID"];
        _boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(_boxID);

        var boxName = string.Empty;

        // Without box data, the name stays empty and no texture or BGM is set.
        if (_boxData != null)
        {
            boxName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_boxData.BoxName);
            _boxTexture.Set(_boxData);
            AudioController.Play(_boxData.BGM);
        }

        _boxName.DoRefresh(boxName);

        // Start on the closed-box view: only boxOpen is visible until the first tap.
        skip.SetActive(false);

        boxResult.SetActive(false);
        boxOpen.SetActive(true);
        allBoxOpen.SetActive(false);

        nextTouchPanel.SetActive(false);
    }

    /// <summary>
    /// Picks the layout with the smallest capacity that still holds maxCount. For example,
    /// capacities 5, 10 and 15 with 7 rewards pick 10; every layout is hidden first, so only the
    /// chosen one shows.
    /// </summary>
    protected void SetGrid(int maxCount)
    {
        GridType tempGrid = null;

        var minMaxCount = int.MaxValue;

        for (int i = 0; i < gridTypes.Length; i++)
        {
            gridTypes[i].openGrid.SetActive(false);

            if (maxCount <= gridTypes[i].maxCount &&
                gridTypes[i].maxCount < minMaxCount)
            {
                tempGrid = gridTypes[i];
                minMaxCount = tempGrid.maxCount;
            }
        }

        // When no layout is large enough, the largest capacity is used and the extra rewards go to
        // its last line.
        if (tempGrid == null)
        {
            // 없으면 제일 큰 그리드로. 
            var tempCount = int.MinValue;

            for (int i = 0; i < gridTypes.Length; i++)
            {
                if (gridTypes[i].maxCount > tempCount)
                {
                    tempGrid = gridTypes[i];
                    tempCount = tempGrid.maxCount;
                }
            }
        }

        tempGrid.openGrid.SetActive(true);

        // cellCount holds cumulative end indices per line, splitting rewards evenly with the
        // remainder going to the first lines. For 7 rewards on 3 lines, 7/3 = 2 with remainder 1,
        // so the lines hold 3, 2 and 2, and cellCount is 3, 5, 7.
        int[] cellCount = new int[tempGrid.lineCount];

        int count = maxCount % tempGrid.lineCount;

        int tempSum = 0;

        for (int i = 0; i < tempGrid.lineCount; i++)
        {
            cellCount[i] = maxCount / tempGrid.lineCount;

            if (count > i)
            {
                cellCount[i]++;
            }

            cellCount[i] += tempSum;

            tempSum = cellCount[i];
        }

        for (int j = 0; j < _rewardTotal.Count; j++)
        {
            Transform tempParent = null;

            var tempOpenSlotItem = GetOpenSlotItem(_rewardTotal[j]);

            tempParent = tempOpenSlotItem.transform;

            if (tempParent != null)
            {
                for (int i = 0; i < cellCount.Length; i++)
                {
                    if (j < cellCount[i] || i == cellCount.Length - 1)
                    {
                        tempParent.SetParent(tempGrid.grids[i].transform);
                        break;
                    }
                }

                // Reset the local transform after reparenting, so the slot takes the grid's scale
                // and orientation before Reposition lays it out.
                tempParent.localEulerAngles = Vector3.zero;
                tempParent.localPosition = Vector3.zero;
                tempParent.localScale = Vector3.one;
            }
        }

        // Lines are repositioned only after all slots are attached.
        for (int i = 0; i < tempGrid.grids.Length; i++)
        {
            tempGrid.grids[i].Reposition();
        }

    }

    /// <summary>
    /// Builds one detached slot for the spread view: a clone of _rewardOpenSlot holding a new
    /// CommonRewardIcon set up with the reward and IsNew. The caller parents it.
    /// </summary>
    protected GameObject GetOpenSlotItem(GameItemReward rewardData)
    {
        var tempSlot = Instantiate(_rewardOpenSlot);

        tempSlot.SetActive(true);

        string prefabpath = string.Format("Prefabs/UI/UIItems/CommonRewardIcon");

        var tempIcon = Instantiate(Resources.Load<GameObject>(prefabpath));
        tempIcon.transform.SetParent(tempSlot.transform);

        tempIcon.transform.localEulerAngles = Vector3.zero;
        tempIcon.transform.localPosition = Vector3.zero;
        tempIcon.transform.localScale = Vector3.one;

        var tempUIIcon = tempSlot.GetComponentInChildren<UICommonRewardIcon>();

        if (tempUIIcon != null)
        {
            var isNew = IsNew(rewardData);

            tempUIIcon.Init(rewardData,isNew,true);
        }
        return tempSlot;
    }

    /// <summary>
    /// Decides the new flag passed to the reward icon, both in the single-reward view and in the
    /// grid.
    /// </summary>
    protected abstract bool IsNew(GameItemReward rewardData);

    /// <summary>
    /// The three lists are rebuilt from scratch, so a repeated call doesn't duplicate rewards.
    /// </summary>
    protected void SortRewardList(List<GameItemReward> list)
    {
        // 재화/기타별로 나뉨. 
        _rewardI.Clear();
        _rewardOther.Clear();
        _rewardTotal.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].TYPE == "I")
            {
                _rewardI.Add(list[i]);
            }
            else
            {
                _rewardOther.Add(list[i]);
            }
        }

        _rewardI.Sort(CompareI);
        _rewardOther.Sort(CompareOhter);

        _rewardTotal.AddRange(_rewardOther);
        _rewardTotal.AddRange(_rewardI);
    }

    /// <summary>
    /// Orders non-item rewards by the sort number the reward table gives for their TYPE.
    /// </summary>
    private int CompareOhter(GameItemReward a, GameItemReward b)
    {
        return BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetSortNum(a.TYPE)
                .CompareTo(BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetSortNum(b.TYPE));
    }

    /// <summary>
    /// Orders item rewards by DrectionSort from the item table; the indexer requires every ID to be
    /// present there.
    /// </summary>
    protected virtual int CompareI(GameItemReward a, GameItemReward b)
    {
        return BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items[a.ID].DrectionSort.CompareTo(BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items[b.ID].DrectionSort);
    }

    /// <summary>
    /// Shows one reward in the single-result view: picks a sound, updates the one icon under
    /// parentSlot, then restarts the result tweens.
    /// </summary>
    protected virtual void DoPlayReward(int currentIndex)
    {
        var tempReward = _rewardTotal[currentIndex];

        var sfxclip = "UI_BoxItem_good";

        GameItemInfo itemInfo;

        // Items with an SFX use it, items with an empty SFX use the default clip, and IDs absent
        // from the item table use the coin sound.
        if (BaseTable<int, GameItemInfo, ItemContainer, ItemTable>.Items.TryGetValue(tempReward.ID, out itemInfo))
        {
            if (itemInfo.SFX.Equals(string.Empty))
            {
                sfxclip = "UI_BoxItem_good";
            }
            else
            {
                sfxclip = itemInfo.SFX;
            }
        }
        else
        {
            sfxclip = "Global_UI_Coin_Increase";
        }

        AudioController.Play(sfxclip);

        var isNew = IsNew(tempReward);

        // Only the first reward creates the icon; later rewards reinitialise child 0, so one icon
        // serves the whole sequence.
        if (parentSlot.childCount == 0)
        {
            // instantiate
            string prefabpath = string.Format("Prefabs/UI/UIItems/CommonRewardIcon");

            var itemPrefab = Instantiate(Resources.Load<GameObject>(prefabpath));

            var tempCommonReward = itemPrefab.GetComponent<UICommonRewardIcon>();

            if (tempCommonReward != null)
            {
                tempCommonReward.Init(tempReward, isNew, true);
            }

            itemPrefab.transform.SetParent(parentSlot);
            itemPrefab.transform.localEulerAngles = Vector3.zero;
            itemPrefab.transform.localPosition = Vector3.zero;
            itemPrefab.transform.localScale = Vector3.one;
        }
        else
        {
            var tempIcon = parentSlot.GetChild(0).GetComponent<UICommonRewardIcon>();
            if (tempIcon != null)
            {
                tempIcon.Init(tempReward, isNew, true);
            }
        }

        DoRestartBoxOpenResultTween();
    }

    /// <summary>
    /// Roots whose DOTweenAnimations make up the per-reward result animation.
    /// </summary>
    [SerializeField] private GameObject[] listOpenResultDoTween;

    private void DoRestartBoxOpenResultTween()
    {
        // Only roots active in the hierarchy are restarted, so effects hidden for the current
        // reward don't replay.
        for (int i = 0; i < listOpenResultDoTween.Length; i++)
        {
            if (!listOpenResultDoTween[i].activeInHierarchy)
                continue;

            var refAry = listOpenResultDoTween[i].GetComponentsInChildren<DOTweenAnimation>();
            for (int j = 0; j < refAry.Length; j++)
            {
                refAry[j].DORestart(false);
            }
        }
    }

    /// <summary>
    /// Jumps every result tween to its end, inactive roots included, so a tap finishes the current
    /// animation at once.
    /// </summary>
    protected void DoEndBoxOpenResultTween()
    {
        for (int i = 0; i < listOpenResultDoTween.Length; i++)
        {
            var refAry = listOpenResultDoTween[i].GetComponentsInChildren<DOTweenAnimation>();
            for (int j = 0; j < refAry.Length; j++)
            {
                refAry[j].DOComplete();
            }
        }
    }

    /// <summary>
    /// First tap on the closed box: switch to the single-result view and show the reward at the
    /// current index, which is 0 after OnCreate.
    /// </summary>
    public virtual void OnNextTapTouchOpenBox()
    {
        if (_boxData != null)
        {
            AudioController.Stop(_boxData.BGM);
        }

        skip.SetActive(true);
        boxOpen.SetActive(false);

        boxResult.SetActive(true);

        DoPlayReward(_currentRewardIndex);
    }

    /// <summary>
    /// Tap handler for the result view. With 2 rewards, reward 0 is shown from the open tap. Tap 1
    /// steps to reward 1 and sets _playing, and tap 2 completes its tweens. Tap 3 moves the index
    /// to 2 with nothing to play, and tap 4 finds the index past the end and not playing, so it
    /// calls OnSkip.
    /// </summary>
    public void OnNextTapTouchOpenResult()
    {
        if (_currentRewardIndex < _maxRewardIndex)
        {
            if (_playing)
            {
                DoEndBoxOpenResultTween();
                _playing = false;
            }
            else
            {
                ++_currentRewardIndex;

                if (_currentRewardIndex < _maxRewardIndex)
                {
                    _playing = true;
                    DoPlayReward(_currentRewardIndex);
                }
                else
                {
                    _playing = false;
                }
            }
        }
        else
        {
            if (_playing)
            {
                _playing = false;
            }
            else
            {
                OnSkip();
            }
        }
    }

    /// <summary>
    /// Enables the tap panel that OnCreate hid.
    /// </summary>
    public void EndBoxOpen()
    {
        nextTouchPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves the single-result view and lays out every reward at once, sized to the total count.
    /// </summary>
    public virtual void OnSkip()
    {
        skip.SetActive(false);
        boxResult.SetActive(false);

        allBoxOpen.SetActive(true);
        AudioController.Play("UI_BoxItem_spread");

        SetGrid(_maxRewardIndex);
    }

    /// <summary>
    /// The popup is cancelled before the end action runs.
    /// </summary>
    public virtual void OnPopupCancel()
    {
        base.OnCancel();

        if (_endAction != null)
        {
            _endAction();
        }
    }
}
