using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// Base of every popup. UIPopupManager builds the popup from its prefab, calls OnCreate with the
/// caller's Intent, OnCreateCompleted once it is on screen, OnUpdate each frame while it is open,
/// and OnClose when it goes. The OK and cancel buttons call OnOK / OnCancel, which run the
/// actions the Intent handed over ("ON_OK", "ON_CANCEL") and close the popup.
/// </summary>
public class UIPopupActivity : MonoBehaviour
{
	public delegate void OnClickAction();

	protected OnClickAction _onOK;
	protected OnClickAction _onCancel;

	/// <summary>OK runs its action but leaves the popup open (the action closes it).</summary>
	protected bool _keepWindowAfterOnOk;

	/// <summary>Name the popup was shown under (its prefab name).</summary>
	public string popupName { get; set; }

	protected StringTable xBaseTable { get { return StringTable.Instance; } }

	public UIPanel Panel { get { return GetComponent<UIPanel>(); } }

	public int depth { get { return Panel != null ? Panel.depth : 0; } }

	public void SetPopupDepth(int value)
	{
		if (Panel != null)
			Panel.depth = value;
	}

	public virtual void OnCreate(Intent it)
	{
	}

	public virtual void OnCreateCompleted()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnClose()
	{
	}

	/// <summary>What the popup needs to be shown again as it is (null: nothing to keep).</summary>
	public virtual Intent Backup()
	{
		return null;
	}

	/// <summary>Takes "ON_OK" and, when given, "CLOSE_ON_OK" (false keeps the popup open after OK).</summary>
	protected void SetOnOK(Intent it)
	{
		if (it == null)
			return;
		_onOK = it[UIPopupUtil.ON_OK] as OnClickAction;
		if (it.Contains(UIPopupUtil.CLOSE_ON_OK))
			_keepWindowAfterOnOk = !(bool)it[UIPopupUtil.CLOSE_ON_OK];
	}

	protected void SetOnCancel(Intent it)
	{
		if (it != null)
			_onCancel = it[UIPopupUtil.ON_CANCEL] as OnClickAction;
	}

	/// <summary>Runs the OK action, then closes this popup (the action may have closed it already).</summary>
	public virtual void OnOK()
	{
		if (_onOK != null)
			_onOK();
		if (!_keepWindowAfterOnOk)
			Close();
	}

	public virtual void OnCancel()
	{
		if (_onCancel != null)
			_onCancel();
		Close();
	}

	protected void Close()
	{
		if (MonoSingleton<UIPopupManager>.available)
			MonoSingleton<UIPopupManager>.instance.ClosePopup(this);
	}
}
