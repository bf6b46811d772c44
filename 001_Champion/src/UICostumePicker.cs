/*
 * Builds a grid of costume choices once and applies the picked one to a target character, which
 * comes from the inspector or SetTarget. MakePickerItem with ids creates one item per id, each
 * wired to OnSelectedItem, and SelectItem runs the same path for an id chosen in code. Selecting
 * moves a shared mark onto the item and dresses the character in the item's default costumes. It
 * also fills the face name and option gauges, raises OnChangeCostume, logs the choice and
 * highlights only that item.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex;
using Evdebex.GameItem;

public class UICostumePicker : MonoBehaviour {

    [SerializeField]
    List<int> costumeIds;
    [SerializeField]
    UICostumePickerItem _itemPrefab;
    [SerializeField]
    UIGrid _grid;
    [SerializeField]
    Character _targetCharacter;
    [SerializeField]
    GameObject _SelectMark;

    [SerializeField]
    private UICostumeOptionGauge _dmgGage;
    [SerializeField]
    private UICostumeOptionGauge _speedGage;
    [SerializeField]
    private UICostumeOptionGauge _staminaGage;
    [SerializeField]
    private UILabelHelper _ethnicityName;

    [SerializeField]
    string AtlasName;

    /// <summary>
    /// Starts as an empty handler, so Invoke works with no subscriber.
    /// </summary>
    public System.Action<CostumeItemData> OnChangeCostume = (a) => { };
    List<UICostumePickerItem> cached_list = new List<UICostumePickerItem>();
    GameObject selectionMark = null;

    public void SetTarget(Character target)
    {
        _targetCharacter = target;
    }

    void MakePickerItem(CostumeItemData costume)
    {
        var item = GameObjectUtils.AttatchObject<UICostumePickerItem>(_grid.transform, _itemPrefab.gameObject);
        
        item.SetItemData(costume);
        item.AddClickListener(OnSelectedItem);

        cached_list.Add(item);
    }

    public void SelectItem(int itemId)
    {
        if (cached_list == null)
            return;

        // Matches by item id; the first match wins, and an unknown id does nothing.
        var pickerItem = cached_list.Find(o => o.Item.itemID == itemId);
        if (pickerItem == null)
            return;

        OnSelectedItem(pickerItem);
    }

    void OnSelectedItem(UICostumePickerItem selected)
    {
        var preName = _targetCharacter.GetPartsNames();

        // 마크 위치
        SetMarker(selected.transform);

        // 선택한 캐릭터에 따른 기본 코스튬이 있으면 코스튬을 입힌다.
        var defaultCostumes = GameItemManager.GetDefaultCostumes(selected.Item.itemID);

        // Without default costumes, the character and the gauges are left unchanged, but the
        // event, the log and the highlight still happen.
        if(null != defaultCostumes)
        {
            GameItemManager.ApplyCostumes(_targetCharacter, defaultCostumes);
            ApplyFaceOptionUI(GameItemManager.GetCostumeItemData(defaultCostumes));
        }
        // 변경 이벤트
        OnChangeCostume.Invoke(selected.Item);

        // 이벤트로 로그를 남긴다.
        LogManager.instance.UserAction(LogBase.ActionName.CHARACTER_BODYTYPE, selected.Item.itemID.ToString());

        // 활성 상태만드는거!
        cached_list.ForEach(o => o.SetSelectState(false));
        selected.SetSelectState(true);
    }

    private void ApplyFaceOptionUI(List<CostumeItemData> costumes)
    {
        for(var i=0; i < costumes.Count; i++)
        {
            var costume = costumes[i];
        
            // Only FACE costumes update the UI; other types are skipped.
            if(costume.costumeType == CostumeType.FACE)
            {
                if (_ethnicityName != null)
                {
                    // Item id 3001 gives the string key Common_FACE_Name_3001.
                    string nameTitle = string.Format("Common_FACE_Name_{0}", costume.itemID);
                    _ethnicityName.DoRefresh(Evdebex.StringTable.StringTable.Instance.GetItem(nameTitle));
                }
            
                var optionList = CostumeItemTable.Instance.GetCostumeOptionElemList(costume.optionID);
                foreach(var option in optionList)
                {
                    // Each option feeds the gauge for its type. Types other than the three listed
                    // are ignored, as are gauges left unassigned.
                    switch(option.TypeID)
                    {
                        case CostumeItemOption.DMG:
                            if (_dmgGage != null)
                                _dmgGage.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.DMG);
                            break;
                        case CostumeItemOption.MOVE_SPEED:
                            if (_speedGage != null)
                                _speedGage.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.Speed);
                            break;
                        case CostumeItemOption.STM:
                            if (_staminaGage != null)
                                _staminaGage.SetOptionValue(option.ValueParam, UICostumeOptionGauge.CostumeOptionType.Stamina);
                            break;
                    }
                }
            }
        }
    }

    private void SetMarker(Transform trs)
    {
        if (selectionMark == null)
        {
            // The mark is created once and then moved. Resetting its local transform centres it on
            // the chosen item at unit scale.
            selectionMark = GameObjectUtils.AttatchObject(trs, _SelectMark.gameObject);
        }

        selectionMark.transform.parent                  = trs;
        selectionMark.transform.localPosition           = Vector3.zero;
        selectionMark.transform.localEulerAngles        = Vector3.zero;
        selectionMark.transform.localScale              = Vector3.one;
    }

	public void MakePickerItem(params int[] itemIds)
    {
		// Builds only on the first call; later calls with other ids are ignored.
		if(cached_list.Count > 0) return;

        costumeIds = new List<int>(itemIds);

        foreach(var itemId in costumeIds)
        {
            // Each id must resolve to costume data, since the cast throws for any other item type.
            MakePickerItem((CostumeItemData)GameItemTable.Instance.GetItemData(itemId));
        }

        _grid.Reposition();
    }

}
