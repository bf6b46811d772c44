/*
 * Holds data for a generic popup and runs the options popup. UIPopupData keeps the title, contents
 * and scale along with parallel lists of button types, custom names, callbacks and button objects.
 * UIOptionPopup opens on the game tab, hides the listed objects each time it is enabled and
 * switches among four tabs by index. On close it calls RequestUpdateChanges on the player data and
 * tells the current panel to refresh its buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.StringTable;
using Champion.UI;
using UnityEngine.SceneManagement;
using Evdebex;
using Champion;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Shop;
using TelteRex;
using Facebook.Unity;
using System;
using DG.Tweening;

public class UIPopupData
{
	protected List<ButtonType> _buttonsType = new List<ButtonType>();
	protected List<string> _customBtnName = new List<string>();
	protected List<System.Action> _callbacks = new List<System.Action>();
	protected List<GameObject> _buttons = new List<GameObject>();

	public string title
	{
		get;
		set;
	}

	public string contents
	{
		get;
		set;
	}

	public float scaleRatio
	{
		get;
		set;
	}

	public Vector3 orgScale
	{
		get;
		set;
	}

	public List<ButtonType> buttonsType
	{
		get { return _buttonsType; }
	}

	public List<string> customBtnsName
	{
		get { return _customBtnName; }
	}

	public List<System.Action> callbacks
	{
		get { return _callbacks; }
	}

	public List<GameObject> buttons
	{
		get { return _buttons; }
	}

	/// <summary>
	/// These write-only properties append rather than replace, so assigning buttonType twice leaves
	/// two entries in buttonsType.
	/// </summary>
	public ButtonType buttonType
	{
		set { _buttonsType.Add(value); }
	}

	public string customBtnName
	{
		set { _customBtnName.Add(value); }
	}

	public Action clickCallback
	{
		set { _callbacks.Add(value); }
	}

	public GameObject button
	{
		set { _buttons.Add(value); }
	}

	public UIPopupData()
	{
		// scaleRatio starts at 1, while orgScale keeps its default of zero.
		scaleRatio = 1f;
	}
}

public class UIOptionPopup : UIPopupActivity
{

	[SerializeField]
    UITabPanelActivity tabPanelActivity;
	[SerializeField] GameObject[] _hideObjects;

	[SerializeField] GameObject _TestPushOptionButton;

	public override void OnCreate(Intent it)
	{
		OnGameTab();
	}


	void OnEnable()
	{
		HideObjects();
	}


	public override void OnUpdate()
	{

	}

	public override void OnOK()
	{
		base.OnOK();
	}

	public override void OnClose()
	{
		MonoSingleton<PCDataManager>.instance.RequestUpdateChanges();
		MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshButtons");
	}
	#region UI Event

	public void OnGameTab ()
	{
		// Each tab method does nothing without a tab panel. Indexes 0 to 3 are the game, push,
		// normal and language tabs, in that order.
		if (tabPanelActivity == null)
        {
            return;
        }
        tabPanelActivity.SetTab(0, null);
    }


	public void OnPushTab ()
	{
        if (tabPanelActivity == null)
        {
            return;
        }
        tabPanelActivity.SetTab(1, null);
    }
	public void OnNormalTab ()
	{
        if (tabPanelActivity == null)
        {
            return;
        }
        tabPanelActivity.SetTab(2, null);
    }
	public void OnLanguageTab ()
    {
        if (tabPanelActivity == null)
        {
            return;
        }
        tabPanelActivity.SetTab(3, null);
	}
	public void OnPushOptions()
	{
		UIPopupUtil.ShowPopup("NotificaitonOptionPopup", null, true);

	}



	void OnAdjustStats()
	{
	}

	void TestDeleteAllKey()
	{
	}	


	void HideObjects()
	{
		// Null entries are skipped, and an empty or unassigned array leaves everything as it is.
		if(_hideObjects == null || _hideObjects.Length == 0)
		{
			return;
		}
		foreach(GameObject item in _hideObjects)
		{
			if(item != null)
			{
				item.SetActive(false);
			}
		}

	}
	#endregion
}
