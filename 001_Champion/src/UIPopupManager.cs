using System.Collections.Generic;
using Champion;
using Champion.UI;
using UnityEngine;

/// <summary>
/// Shows popups on top of the panels, newest on top. A popup is the prefab
/// "prefabs/ui/popups/{name}" with a UIPopupActivity on it (or a child); it is built under Root,
/// the object tagged PopupRoot (else a "PopupRoot" child of the UI root). Back cancels the top
/// popup.
/// </summary>
public class UIPopupManager : MonoSingleton<UIPopupManager>, IPopupController, IBackable
{
	public const string PrefabPath = "prefabs/ui/popups/{0}";
	const int BaseDepth = 1000;
	const int DepthStep = 10;

	public event PopupEvent onOpen;
	public event PopupVoidEvent onClose;

	readonly List<UIPopupActivity> popups = new List<UIPopupActivity>();
	/// <summary>The object built from each popup's prefab (the popup may sit on a child of it).</summary>
	readonly Dictionary<UIPopupActivity, GameObject> built = new Dictionary<UIPopupActivity, GameObject>();
	int loading;
	Transform root;

	public Transform Root
	{
		get
		{
			if (root == null)
				root = FindRoot();
			return root;
		}
	}

	/// <summary>Open popups.</summary>
	public int Count { get { return popups.Count; } }

	/// <summary>The popup on top (null when none is open).</summary>
	public UIPopupActivity CurPopup { get { return popups.Count > 0 ? popups[popups.Count - 1] : null; } }

	/// <summary>A popup is still being loaded to be shown.</summary>
	public bool showing { get { return loading > 0; } }

	public override void Init()
	{
		base.Init();
		root = FindRoot();
	}

	static Transform FindRoot()
	{
		GameObject tagged = GameObject.FindGameObjectWithTag("PopupRoot");
		if (tagged != null)
			return tagged.transform;
		UIRoot uiRoot = FindObjectOfType<UIRoot>();
		if (uiRoot == null)
			return null;
		Transform child = uiRoot.transform.Find("PopupRoot");
		if (child == null)
		{
			child = new GameObject("PopupRoot").transform;
			child.SetParent(uiRoot.transform, false);
		}
		return child;
	}

	public bool IsShowPopup(string popupName)
	{
		return GetPopupActivity(popupName) != null;
	}

	public UIPopupActivity GetPopupActivity(string popupName)
	{
		return popups.FindLast(p => p != null && p.popupName == popupName);
	}

	/// <summary>Shows the popup now, or once its prefab has loaded when info.isAsync.</summary>
	public UIPopupActivity ShowPopup(PopupInfo info)
	{
		string path = string.Format(PrefabPath, info.name);
		if (!info.isAsync)
			return Open(info, ResourceManager.LoadPrefab(path));

		loading++;
		ResourceManager.LoadAsync(path, (assetName, asset) =>
		{
			loading--;
			Open(info, asset as GameObject);
		});
		return null;
	}

	UIPopupActivity Open(PopupInfo info, GameObject prefab)
	{
		if (prefab == null || Root == null)
		{
			Debug.LogError("UIPopupManager: cannot show popup " + info.name);
			return null;
		}
		GameObject go = GameObjectUtils.AttatchObject(Root, prefab);
		go.name = info.name;
		UIPopupActivity popup = go.GetComponentInChildren<UIPopupActivity>(true);
		if (popup == null)
		{
			Debug.LogError("UIPopupManager: no UIPopupActivity on popup " + info.name);
			GameObjectUtils.SafeDestroy(go);
			return null;
		}
		popup.popupName = info.name;
		popup.SetPopupDepth(BaseDepth + popups.Count * DepthStep);
		go.SetActive(true);
		popups.Add(popup);
		built[popup] = go;

		popup.OnCreate(info.intent ?? new Intent());
		if (onOpen != null)
			onOpen(popup);
		popup.OnCreateCompleted();
		return popup;
	}

	/// <summary>Closes the popup on top.</summary>
	public void ClosePopup()
	{
		ClosePopup(CurPopup);
	}

	public void ClosePopup(UIPopupActivity popup)
	{
		if (popup == null || !popups.Remove(popup))
			return;
		GameObject go;
		if (!built.TryGetValue(popup, out go))
			go = popup.gameObject;
		built.Remove(popup);
		popup.OnClose();
		GameObjectUtils.SafeDestroy(go);
		if (onClose != null)
			onClose();
	}

	public bool Back()
	{
		UIPopupActivity top = CurPopup;
		if (top == null)
			return false;
		top.OnCancel();
		return true;
	}

	void Update()
	{
		for (int i = popups.Count - 1; i >= 0; --i)
		{
			if (i < popups.Count && popups[i] != null)
				popups[i].OnUpdate();
		}
	}

	void Awake()
	{
		if (UIManager.available)
			UIManager.instance.Add(this);
	}

	void OnDestroy()
	{
		if (UIManager.available)
			UIManager.instance.Remove(this);
	}

	public override void OnReset()
	{
		while (popups.Count > 0)
			ClosePopup();
	}
}
