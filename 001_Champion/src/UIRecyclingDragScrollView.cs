/// <summary>
/// Put on a row of a UIRecyclingScrollView so that dragging the row scrolls the view (the
/// view is found among the row's parents).
/// </summary>
public class UIRecyclingDragScrollView : UIDragScrollView
{
}
