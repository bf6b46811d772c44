/// <summary>
/// Tab activity whose close and panel enter and leave overrides do nothing.
/// </summary>
public class UIClanJoinTab : UITabActivity {

	#region Tween Event
	public override void OnClose()
	{
		
	}
	
	public override void OnEnterPanel()
	{
	}
	
	public override void OnLeavePanel()
	{
	}
	#endregion  
}
