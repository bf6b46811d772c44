using UnityEngine;

/// <summary>Over a reward icon: marks a costume the player already owns, showing what it turned into (icon and amount).</summary>
public class UIDuplicateOverlay : MonoBehaviour
{
    [SerializeField] private UISprite _icon;
    [SerializeField] private UILabel _amount;

    public void Show(string iconName, int amount)
    {
        gameObject.SetActive(true);
        if (_icon != null) _icon.spriteName = iconName;
        if (_amount != null) _amount.text = amount.ToString("n0");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
