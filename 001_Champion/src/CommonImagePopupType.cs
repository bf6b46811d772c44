/// <summary>Button layouts of the image popups (CANCEL: a single close button).</summary>
public enum CommonImagePopupType
{
    CANCEL,
}
