/*
 * One swatch in the clan-mark color palette: Initialization stores its index, color, owning popup
 * and whether it targets the background; a click reports these back to the popup, and
 * SetColorPickItem shows the outline only when the popup's selected index equals this swatch's
 * index.
 */
using UnityEngine;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.Customize;

/// <summary>
/// 아이템 컬러를 선택 
/// </summary>
public class UIColorPickItem : MonoBehaviour
{
    [SerializeField]
    private UISprite colorSprite;

    [SerializeField]
    private UISprite outlineSpirte;

    private int targetIndex;
    private Color targetColor;
    private bool isBackgroundColor;    // 백그라운드 색상 변경인지 체크 
    private UICreateClanMarkPopup _popup;

    public void SetColorPickItem(int selectedIndex)
    {
        outlineSpirte.cachedGameObject.SetActive(targetIndex == selectedIndex);
    }

    public void Initialization(int index, Color color, UICreateClanMarkPopup popup, bool isBackground)
    {
        targetIndex = index;
        targetColor = color;
        isBackgroundColor = isBackground;
        _popup = popup;
        colorSprite.color = color;
    }

    public void OnColorClick()
    {
        if (_popup != null) _popup.SetColorPickItem(targetIndex, isBackgroundColor, targetColor);
    }
}
