/*
 * Base for tab pages driven by UITabPanelActivity, which sets Parcel before OnEnterPanel and
 * clears it when the page is left.
 */
using UnityEngine;

public abstract class UITabActivity : MonoBehaviour
{
    public int SelectItemIndex { get; set; }

    protected Intent Parcel { get; private set; }

    public abstract void OnEnterPanel();

    public abstract void OnLeavePanel();

    public abstract void OnClose();

    public void SetParcel(Intent it)
    {
        Parcel = it;
    }

    public virtual void OnRefresh()
    {

    }
	
	public virtual void init()
	{
		
	}
}
