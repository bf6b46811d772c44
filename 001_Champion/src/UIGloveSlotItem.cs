/*
 * Drives one glove slot: its filled or empty look, lock state, selection outline and gear-set
 * effects. An owner calls Init with the glove, the slot index and a click callback, then changes
 * the visuals with LockSlot, UnLockSlot, SetActiveGlowOutline or SetSelectedGloveSlotIndex.
 * OnSlotClick reports taps back through that callback.
 */
using System;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.GearSet;
using Evdebex.StringTable;
using UnityEngine;

public class UIGloveSlotItem : MonoBehaviour
{
    [SerializeField] private GameObject _mainGloveSelect;
    [SerializeField] private GameObject onSlotRoot; //글로브 슬롯 킽 됐을때 활성화 할 오브젝트
    [SerializeField] private UIGearOverlayMark overlay;
    [SerializeField] private GameObject _selectGlowOutline;    //선택됐을 때 아웃라인 표시할 오브젝트
    [SerializeField] private GameObject lockObject;    //잠겼을 때 표시할 오브젝트
    [SerializeField] private UILabel _unlockLabel;    //잠겼을 때 표시 될 문구
    [SerializeField] private UIGearSlotData _uiGearData;
    [SerializeField] private GameObject gearSetEffect;
    [SerializeField] private GameObject gearSetEquipEffect;

    private Action<UIGloveSlotItem> onClick; //슬롯 클릭했을때 호출될 함수

    public int slotIndex = -1;    //현재 글로브 슬롯이 몇번째인지 지정해주는 인덱스
    public bool isShowLockedPopup = true;    //잠긴 슬롯 클릭 했을때 팝업 보여줄건지 여부. false는 잠겨있는 팝업을 보여주지 않음

    public GearItem slotGlove { get; private set; }    //현재 글로브 슬롯에 들어있는 글로브 아이템

    public bool isOnSelectGlowOutline
    {
        get
        {
            if (_selectGlowOutline != null)
                return _selectGlowOutline.activeInHierarchy;
            return false;
        }    //현재 글로브 슬롯이 클릭되어 선택된 상태인지 여부
    }

    public int SlotIndex { get { return slotIndex; } }
    /// <summary>
    /// The lock state is not stored separately; it is lockObject's own active flag, which LockSlot
    /// and UnLockSlot toggle.
    /// </summary>
    public bool isLock { get { return this.lockObject.activeSelf; } }


    private bool showGearSetEquipEffect
    {
        set
        {
            if (gearSetEquipEffect != null)
                gearSetEquipEffect.SetActive(value);
        }
    }

    //글로브 슬롯을 초기화하며, 어디에 들어있는지 등의 정보를 알려준다
    public void Init(GearItem gloveItem, int _slotIndex, Action<UIGloveSlotItem> click_listener)
    {
        this.slotGlove = gloveItem;
        this.slotIndex = _slotIndex;
        this.onClick = click_listener;

        this.onSlotRoot.SetActive(this.slotGlove != null); //슬롯에 글로브가 비었는지 여부에 따라 on / off

        if (_selectGlowOutline != null)
        {
            _selectGlowOutline.SetActive(false);
        }

        if (_mainGloveSelect != null)
        {
            _mainGloveSelect.SetActive(false);
        }

        // The set effect lights only when the player's current gear set contains this glove; with
        // no gear set it stays off.
        if (this.gearSetEffect != null)
        {
            GearSetItem gearSet = GameManager.player.GearSet;
            bool activated = gearSet != null && gearSet.Contains(gloveItem);
            gearSetEffect.SetActive(activated);
        }

        // Without table data for the glove's id the method returns here, so the overlay below
        // keeps its previous state.
        if (this._uiGearData != null && this.slotGlove != null)
        {
            GearItemData itemData = GameItemTable.Instance.GetItemData(slotGlove.id) as GearItemData;
            if (itemData == null)
            {
                return;
            }
            
            this._uiGearData.Init(itemData, gloveItem);
        }

        // Also reached for empty slots, so the overlay receives a null glove.
        overlay.Init(this.slotGlove, 1, false);
    }

    /// <summary>
    /// The equip effect starts hidden and is hidden again whenever the slot is disabled, so it
    /// shows only after OnEquipSetGear(true) while the slot is active.
    /// </summary>
    private void Awake()
    {
        showGearSetEquipEffect = false;
    }

    private void OnDisable()
    {
        showGearSetEquipEffect = false;
    }

    public void OnSlotClick()
    {
        // A locked slot with isShowLockedPopup true swallows the click; with isShowLockedPopup
        // false the callback still fires for locked slots.
        if (isLock && isShowLockedPopup)
        {
            return;
        }

        if (onClick != null)
            onClick(this);
    }

    public void SetActiveGlowOutline(bool isEnable)
    {
        if (_selectGlowOutline != null)
            _selectGlowOutline.SetActive(isEnable);
    }

    public void LockSlot(int level)
    {
        if (lockObject)
            lockObject.SetActive(true);

        if (_unlockLabel)
            _unlockLabel.text = string.Format(StringTable.Instance.GetItem("Scene_EquipManage_SlotUnlock_Desc"), level);
    }

    public void UnLockSlot()
    {
        if (lockObject)
            lockObject.SetActive(false);
    }

    public void SetSelectedGloveSlotIndex(int _slotIndex)
    {
        if (_selectGlowOutline != null)
        {
            // Each slot compares its own index with the selected one, so calling this on every
            // slot leaves only the matching slot outlined.
            _selectGlowOutline.SetActive(this.slotIndex == _slotIndex);
            return;
        }
    }

    public void OnEquipSetGear(bool activated)
    {
        // Switching off first means a true call on an already active effect deactivates and
        // reactivates it, which runs its enable logic again.
        showGearSetEquipEffect = false;
        showGearSetEquipEffect = activated;
    }
}
