/*
 * Shows or hides a result notification, setting its label text and optional sprite only when it is
 * shown.
 */
using UnityEngine;

public class UIResultNotify : MonoBehaviour
{
    [SerializeField]
    protected GameObject notifyObject;
    [SerializeField]
    protected UILabelHelper notifyLabel;
    [SerializeField]
    protected UISprite notifySprite;

    public void SetUI(bool visible, string value = "", string ImageName = "")
    {
        if (visible)
        {
            SetSprite(ImageName);
            notifyLabel.DoRefresh(value);
        }
        // Hiding leaves the previous label text and sprite in place.
        notifyObject.gameObject.SetActive(visible);
    }

    void SetSprite(string ImageName)
    {
        // The sprite is optional; without one, only the label changes.
        if (notifySprite != null)
        {
            notifySprite.spriteName = ImageName;
        }
    }
}
