/// <summary>
/// Most callers name Champion.UI.GameObjectUtils without importing its namespace; its static
/// members are reached through this global name as well (nothing added).
/// </summary>
public class GameObjectUtils : Champion.UI.GameObjectUtils
{
	private GameObjectUtils()
	{
	}
}
