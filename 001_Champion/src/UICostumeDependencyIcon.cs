using UnityEngine;

/// <summary>On a costume reward icon: the icon of the item the costume depends on.</summary>
public class UICostumeDependencyIcon : MonoBehaviour
{
    [SerializeField] private UITexture _icon;

    public void SetIcon(int itemId)
    {
        gameObject.SetActive(true);
        if (_icon != null) _icon.mainTexture = itemId.GetResourceIcon();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
