/*
 * Fills a recycling scroll list with the item IDs of an achievement collection and reports the
 * tapped item back to the popup that created it. Create stores the collection and popup, reads the
 * category of the first item ID to pick the glove or costume row setup, then sizes the scroll view
 * to one row per ID. The scroll view calls OnScrolling for each visible row, and OnScrolling hands
 * the row to the chosen setup. Clicks on either row type send item details to the popup and move
 * one shared outline object under the tapped row.
 */
using Evdebex.Achievement;
using Evdebex.GameItem;
using Evdebex.Xml;
using System;
using UnityEngine;

public class MissionCollectPanel : MonoBehaviour
{
    // Serialized Filed
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    // Variable
    private AchievementCollectData _collectData;
    /// <summary>
    /// Stays COSTUME unless Create reaches a glove or costume category. SelectOutline reads it to
    /// choose the outline prefab.
    /// </summary>
    private GameItemCategory category = GameItemCategory.COSTUME;
    private MissionTab _collectType;
    private UIMissionCollectPopup _collectScript;
    /// <summary>
    /// Set in Create before UpdateCollectItem runs, so the scroll view only calls OnScrolling once
    /// a row setup has been chosen.
    /// </summary>
    private Action<UIRecyclingListItem, int> InitFn;

    /// <summary>
    /// One outline for the whole panel. The first click creates it, and later clicks reparent it.
    /// </summary>
    private GameObject _outLineObj;

    public void Create(MissionTab type, AchievementCollectData data, UIMissionCollectPopup script)
    {
        _collectData = data;
        _collectType = type;
        _collectScript = script;

        if (data.CollectList == null || data.CollectList.Count == 0)
            return;

        // Only the first ID decides the category, and every row in the list is then set up that
        // way.
        var validID = data.CollectList[0];
        var icategory = GameItemTable.Instance.GetItemData(validID);

        if (data == null)
            return;

        if (icategory.category == GameItemCategory.GLOVE)
        {
            InitFn = InitGlove;
        }
        else if (icategory.category == GameItemCategory.COSTUME)
        {
            InitFn = InitCostume;
        }
        else 
        {
            // Any other category leaves the scroll view uninitialized and the category field
            // unchanged.
            return;
        }

        category = icategory.category;

        UpdateCollectItem();
    }

    private void UpdateCollectItem() 
    {
        if (_scrollView != null)
        {
            // The row count equals the number of IDs, so each row index is also an index into
            // CollectList.
            _scrollView.Initialization(_collectData.CollectList.Count, OnScrolling);
        }
    }

    void OnScrolling(UIRecyclingListItem item, int index)
    {
        // Rows with no target object are skipped, so no setup runs for them.
        if (item == null || item.target == null)
            return;

        InitFn(item, index);
    }

    private void InitGlove(UIRecyclingListItem item, int index) 
    {
        var itemBehavior = item.target.GetComponent<UIGloveShopListItem>();

        if (itemBehavior == null)
            return;

        // The as-cast yields null when the ID is not a gear item, and the row is then left as it
        // was.
        GearItemData data = GetFindItem(index) as GearItemData;

        if (data == null)
            return;

        itemBehavior.initDictionary(data, gameObject);
        // Recycled rows keep their components, so the check adds the drag-forwarding component
        // only once per row object.
        if (itemBehavior.gameObject.GetComponent<UIRecyclingDragScrollView>( ) == null)
        {
            itemBehavior.gameObject.AddComponent<UIRecyclingDragScrollView>();
        }
    }

    private void InitCostume(UIRecyclingListItem item, int index) 
    {
        var itemBehavior = item.target.GetComponent<CostumeListItem>();

        if (itemBehavior == null)
            return;

        CostumeItemData data = GetFindItem(index) as CostumeItemData;

        if (data == null)
            return;

        itemBehavior.Init(data, OnCostumeItemClick, true);
        if (itemBehavior.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
        {
            itemBehavior.gameObject.AddComponent<UIRecyclingDragScrollView>();
        }
    }

    private GameItemData GetFindItem(int index)
    {
        // An out-of-range index gives null, and both row setups treat null as nothing to show.
        if (index < 0 || _collectData.CollectList.Count <= index)
            return null;

        var _itemID = _collectData.CollectList[index];
        return GameItemTable.Instance.GetItemData(_itemID);
    }

    public void OnListItemClick(GameObject target) 
    {
        if (_collectScript == null)
            return;

        var gearItem = target.GetComponent<UIGloveShopListItem>().currentGearItemData;
        if (gearItem != null)
        {
            _collectScript.SetGloveInfo(gearItem.itemID, gearItem.nameID);
        }
        // The outline moves to the tapped row even when the row has no gear data.
        SelectOutline(target.transform);
    }

    public void OnCostumeItemClick(CostumeListItem target, bool btemp = false) 
    {
        if (_collectScript == null)
            return;

        CostumeItemData item = target.GetComponent<CostumeListItem>().Item;
        if (item != null)
        {
            _collectScript.SetCostumeInfo(item);
        }
        SelectOutline(target.transform);
    }

    private void SelectOutline(Transform parent) 
    {
        if (_outLineObj == null)
        {
            // Example: in a glove collection the first click loads "GloveOutline". Every other
            // category uses "costumeSelectMark".
            string prefab = category == GameItemCategory.GLOVE ? "GloveOutline" : "costumeSelectMark";
            string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, prefab);

            _outLineObj = GameObjectUtils.AttatchObject(parent, path);
        }
        else 
        {
            // Later clicks reuse the object by reactivating it, reparenting it and zeroing its
            // local position, so it sits at the tapped row's origin.
            _outLineObj.SetActive(true);
            _outLineObj.transform.parent = parent;
            _outLineObj.transform.localPosition = Vector3.zero;
        }
    }
}
