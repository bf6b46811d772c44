/// <summary>Kind of a button that UIPopupData lists for an option popup.</summary>
public enum ButtonType
{
}
