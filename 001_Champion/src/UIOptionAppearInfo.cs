using Evdebex.GameItem;
using UnityEngine;

/// <summary>Shows the glove option tooltip for its option while pressed.</summary>
public class UIOptionAppearInfo : MonoBehaviour
{
    private GearOption _option;

    public void Init(GearOption option)
    {
        _option = option;
    }

    private void OnPress(bool pressed)
    {
        if (_option == null) return;
        if (pressed) UIGloveOptionTooltip.OnTooltipStart(gameObject, _option);
        else UIGloveOptionTooltip.OnTooltipEnd();
    }
}
