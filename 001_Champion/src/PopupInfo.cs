/// <summary>
/// What to show as a popup: its prefab name, the Intent handed to its OnCreate, and whether the
/// prefab is loaded in the background first.
/// </summary>
public class PopupInfo
{
	public readonly string name;
	public readonly Intent intent;
	public readonly bool isAsync;

	public PopupInfo(string name, Intent intent = null, bool isAsync = false)
	{
		this.name = name;
		this.intent = intent;
		this.isAsync = isAsync;
	}
}
