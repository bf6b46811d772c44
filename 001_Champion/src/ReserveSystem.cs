/// <summary>
/// Panels reserved to be shown later. UIPanelManager holds one; nothing reserves through it yet.
/// </summary>
public class ReserveSystem
{
}
