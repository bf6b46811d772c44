using UnityEngine;

/// <summary>
/// The page of a tab in a UITabPopup: entered with the popup's Intent when its tab is chosen,
/// left when another is, closed with the popup. SelectTabIndex / SelectItemIndex are the
/// page's own sub-tab and selected row, kept across a backup of the popup.
/// </summary>
public class UITabPanel : MonoBehaviour
{
	public int SelectTabIndex { get; set; }

	public int SelectItemIndex { get; set; }

	public void Enter(Intent it)
	{
		gameObject.SetActive(true);
		OnEnterPanel(it);
		OnCreateCompleted();
	}

	public void Leave()
	{
		OnLeavePanel();
		gameObject.SetActive(false);
	}

	public void Close()
	{
		OnClose();
	}

	/// <summary>What the page needs to be shown again as it is (null: nothing).</summary>
	public virtual Intent GetBackUpData()
	{
		return null;
	}

	protected virtual void OnEnterPanel(Intent intent)
	{
	}

	protected virtual void OnCreateCompleted()
	{
	}

	protected virtual void OnLeavePanel()
	{
	}

	protected virtual void OnClose()
	{
	}
}
