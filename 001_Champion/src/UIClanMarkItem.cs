using UnityEngine;

/// <summary>
/// One selectable team mark; _index and _equip are set in the inspector and clicks do nothing.
/// In the clan mark popup, Initialization gives it its place, picture, popup and kind; OnMarkClick
/// selects it there and SetPickMarkItem shows the equip mark on the selected one.
/// </summary>
public class UIClanMarkItem : MonoBehaviour
{
    [SerializeField] private int _index;
    [SerializeField] private GameObject _equip;
    [SerializeField] private UITexture _texture;

    private Texture _markTexture;
    private UICreateClanMarkPopup _popup;
    private ClanMarkType _type;

    public void OnClick()
    {
    }

    public void Initialization(int index, Texture texture, UICreateClanMarkPopup popup, ClanMarkType type)
    {
        _index = index;
        _markTexture = texture;
        _popup = popup;
        _type = type;
        if (_texture != null) _texture.mainTexture = texture;
    }

    public void OnMarkClick()
    {
        if (_popup != null) _popup.SetPickMarkItem(_index, _type, _markTexture);
    }

    public void SetPickMarkItem(int selectedIndex)
    {
        if (_equip != null) _equip.SetActive(_index == selectedIndex);
    }
}
