/*
 * Shows one costume icon in the picker and reports a press to a single listener, which
 * AddClickListener replaces rather than adds to.
 */
using UnityEngine;
using Evdebex.GameItem;

public class UICostumePickerItem : MonoBehaviour {

    [SerializeField]
    UITexture _sprite;
    [SerializeField]
    GameObject _activeBack;

    /// <summary>
    /// A no-op default keeps OnSelectCostume valid before a listener is set.
    /// </summary>
    System.Action<UICostumePickerItem> clickListener = (a) => { };

    CostumeItemData _item;
    public CostumeItemData Item 
    {
        get { return _item; }
    }

    public void SetItemData(CostumeItemData item)
    {
        _item = item;
        _sprite.mainTexture = item.GetResourceIcon();
    }

    public void AddClickListener(System.Action<UICostumePickerItem> onClick)
    {
        clickListener = onClick;
    }

    public void OnSelectCostume()
    {
        clickListener.Invoke(this);
    }

    public void SetSelectState(bool param)
    {
        _activeBack.SetActive(param);
    }
}
