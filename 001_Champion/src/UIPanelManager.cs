/*
 * Keeps a name-keyed registry of UI panels under one root transform and shows at most one of them
 * as the current panel. Panels come from the scene at Init, from prefabs loaded by name (blocking
 * or async), or from OnCustomLoad, and all of them wait inactive in the dictionary until Show
 * activates one after hiding the previous one. Changing panels may then destroy every registered
 * panel except the current one, preserved ones and ones flagged DontRemove. It also counts input
 * blocks, forwards broadcast messages, spawns pooled effects while recording replay events, and
 * offers static helpers that open shop and profile screens either as a panel or through a game
 * mode change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion;
using Champion.UI;
using Champion.NewReplay;


/// <summary>
/// 현재 게임 상태에 맞게 적절한 패널을 출력 및 보여줌
/// </summary>
public class UIPanelManager : MonoSingleton<UIPanelManager>, IMemoryHandler, IPanelController, IBackable
{
	/// <summary>
	/// 사운드 정책상 스킬 이펙트의 경우, 다이렉팅 패널에 있는걸 삭제해야 한다.
	/// 절대 다이렉팅 패널에 있는 RoundPanel을 삭제하지 않도록 한다.
	/// </summary>
	public static string RoundPanelName = "RoundPanel";



	//
	// IPanelController impl.
	//
	public event PanelEvent onEnter;
	/// <summary>
	/// onEnter fires in Show after the panel's own OnEnter, while onExit fires in Hide before the
	/// panel's OnExit and deactivation.
	/// </summary>
	public event PanelEvent onExit;



	/// <summary>
	/// PoolName is the pool HideEffect despawns; PrefabPath is where _ShowEffect loads effect
	/// prefabs that the pool cannot spawn yet.
	/// </summary>
	protected static readonly string PoolName = "RoundEffect";
	protected static readonly string PrefabPath = "prefabs/ui/roundsystem";


	/// <summary>
	/// 로드된 모든 패널들
	/// </summary>
	Dictionary<string, UIPanelActivity> panels = new Dictionary<string, UIPanelActivity>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// 사용 영영으로부터 제외되는 패널들
	/// </summary>
	HashSet<UIPanelActivity> preserves;



	/// <summary>
	/// Parent of every loaded panel and the fallback parent for effects; found by the PanelRoot tag
	/// in Init and left null when no object has that tag.
	/// </summary>
	Transform root;
	public Transform PanelRoot { get { return root; } }

	/// <summary>
	/// current가 null이면, 액티비티 페이지
	/// </summary>
	public bool isActivityPanel
	{
		// True whenever no panel is shown, including after Hide or after Remove cleared current.
		get { return current == null; }
	}



	GameObject blockInputObject;
	public bool blockInputs
	{
		// Reads false when no object tagged BlockInput exists, and the setter then does nothing.
		get { return blockInputObject != null && blockInputObject.activeSelf; }
		private set
		{
			if (blockInputObject != null)
			{
				blockInputObject.SetActive(value);
			}
		}
	}
	/// <summary>
	/// Counts nested blocks: two BlockInput calls give 2, one UnblockInput leaves 1 and input stays
	/// blocked, a second gives 0 and unblocks; extra unblocks stay at 0 through Mathf.Max.
	/// </summary>
	int blockInputCount = 0;

	public void BlockInput()
	{
		blockInputCount++;
		blockInputs = (blockInputCount != 0);
	}

	public void UnblockInput()
	{
		blockInputCount = Mathf.Max(0, blockInputCount - 1);
		blockInputs = (blockInputCount != 0);
	}



	/// <summary>
	/// 다음으로 로딩될 패널
	/// </summary>
	public string nextPanelName { get; private set; }

	/// <summary>
	/// 다이렉팅 중인지
	/// </summary>
	public bool isBringing
	{
		get
		{
			// Always reports false.
			return false;
		}
	}


	protected ReserveSystem reservePanels = new ReserveSystem();
	/// <summary>
	/// Set only by Show; cleared by Hide and by Remove.
	/// </summary>
	public UIPanelActivity current { get; private set; }



	public override void Init()
	{
		base.Init();

		// Scene panels are registered before the root lookup, so the first active one can already
		// become current here.
		InitPanels();

		GameObject prefab = GameObject.FindGameObjectWithTag("PanelRoot");
		if (prefab != null)
			root = prefab.transform;

		blockInputObject = GameObject.FindGameObjectWithTag("BlockInput");
		// Starts unblocked, matching blockInputCount of 0.
		blockInputs = false;

		// Paired with MemoryManager.Remove in OnDestroy.
		MemoryManager.Add(this);
	}

	public override void OnReset()
	{
	}



	public UIPanelActivity FindPanel(string panelName)
	{
		UIPanelActivity panel = null;
		// The dictionary compares keys with OrdinalIgnoreCase, so "roundpanel" finds "RoundPanel";
		// a missing name gives null.
		panels.TryGetValue(panelName, out panel);
		return panel;
	}

	public bool Exist(string panelName)
	{
		return FindPanel(panelName) != null;
	}

	public bool IsPanelActive(string panelName)
	{
		UIPanelActivity panel = FindPanel(panelName);
		// activeSelf checks only the panel's own flag, not whether its parents are active.
		return panel != null && panel.gameObject.activeSelf;
	}



	/// <summary>
	/// 환영합니다 패널, Received 팝업 관련 패널들은 씬을 로딩할 때 추가한다.
	/// </summary>
	public void OnCustomLoad(UIPanelActivity panel)
	{
		if (panel == null)
			return;

		string panelName = panel.panelName;
		// A panel with a name that is already registered is destroyed, and the registered one is
		// kept.
		if (FindPanel(panelName))
		{
			GameObjectUtils.SafeDestroy(panel.gameObject);
			return;
		}


		// Moves the panel under root with a reset transform and keeps it inactive until Show turns
		// it on.
		panel.transform.parent = root.transform;
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
		panel.gameObject.SetActive(false);

		panels.Add(panelName, panel);
	}

	private UIPanelActivity LoadPanel(string panelName)
	{
		string path = GetPathName(panelName);

		GameObject prefab = ResourceManager.LoadPrefab(path);
		return LoadPanel(panelName, prefab);
	}

	string GetPathName(string panelName)
	{
		// For example "InAppPanel" becomes "prefabs/ui/panel/InAppPanel".
		return string.Format("prefabs/ui/panel/{0}", panelName);
	}

	private UIPanelActivity LoadPanel(string panelName, GameObject prefab)
	{
		if (prefab == null)
		{
			return null;
		}

		// An already registered name returns that panel without instantiating the prefab again.
		if (Exist(panelName))
		{
			UIPanelActivity exist_panel = FindPanel(panelName);
			return exist_panel;
		}

		GameObject panelObj = GameObjectUtils.AttatchObject(root.transform, prefab);
		if (panelObj == null)
		{
			return null;
		}

		panelObj.name = panelName;

		// UIPanelActivity를 하위 오브젝트에 두는 구조를 지원하기 위해
		UIPanelActivity panelActivity = panelObj.GetComponentInChildren<UIPanelActivity>(true);
		if (panelActivity == null)
		{
			UIPanel panel = panelObj.GetComponent<UIPanel>();
			if (panel != null)
			{
				// A prefab root with only a UIPanel gets a UIPanelActivity added, so it can still
				// be registered.
				panelActivity = panelObj.AddComponent<UIPanelActivity>();
			}
		}

		if (panelActivity == null)
		{
			// With neither component, the instance is destroyed and null is returned without
			// registering anything.
			GameObjectUtils.SafeDestroy(panelObj);
		}
		else
		{
			panelActivity.gameObject.SetActive(false);
			// Registered under the requested name, which is also the name Show and FindPanel use.
			panels.Add(panelName, panelActivity);
		}

		// Clears the in-flight mark PreloadAsync set, once an instance has been created.
		loadings.Remove(panelName);

		return panelActivity;
	}




	public void BringInPanel(string panelName, Action onBringInEnd = null, bool useFade = true)
	{
		BringInPanel(panelName, onBringInEnd, useFade, false);
	}

	public void BringInPanel(string panelName, Action onBringInEnd, bool useFade, bool backup)
	{
		// Shows the panel and runs the callback right away, in the same call.
		ChangePanel(panelName);

		if (onBringInEnd != null)
		{
			onBringInEnd();
		}
	}

	public void ChangePanel(string panelName)
	{
		// Show runs first so the new panel is already current and so is kept out of
		// UnloadUnusedAssets.
		Show(panelName);

		UiPanelRemoves();
	}

	/// <summary>
	/// Names with an async load in flight, so repeated PreloadAsync calls make only one request.
	/// </summary>
	HashSet<string> loadings = new HashSet<string>();

	/// <summary>
	/// 패널을 메모리에 올린다.
	/// 프리로드된 패널은 사용하지 않아도 메모리에서 해제되지 않는다.
	/// </summary>
	public void PreloadAsync(string panelName, bool preserve)
	{
		if (Exist(panelName))
		{
			return;
		}

		if (loadings.Contains(panelName))
		{
			return;
		}
		loadings.Add(panelName);

		string path = GetPathName(panelName);
		ResourceManager.LoadAsync(path, delegate (string assetName, UnityEngine.Object asset) 
		{
			GameObject prefab = asset as GameObject;
			UIPanelActivity panelActivity = LoadPanel(panelName, prefab);
			
			// The preserve request only takes effect when the preserves set exists; it is created
			// in InitPanels.
			if (panelActivity != null && preserve && preserves != null)
			{
				preserves.Add(panelActivity);
			}
		});
	}

	public void Preload(string panelName)
	{
		if (string.IsNullOrEmpty(panelName))
			return;

		if (Exist(panelName))
		{
			return;
		}

		LoadPanel(panelName);
	}

	public GameObject GetPreload(string panelName)
	{
		// Returns null for an existing panel rather than its object; only a newly loaded panel's
		// object is returned.
		if (Exist(panelName))
		{
			return null;
		}

		UIPanelActivity loaded = LoadPanel(panelName);
		return loaded != null ? loaded.gameObject : null;
	}



	/// <summary>
	/// 패널을 불러옴
	/// </summary>
	void Show(string panelName)
	{
		UIPanelActivity panel = FindPanel(panelName);
		if (panel == null)
		{
			// Falls back to a blocking load; if the prefab is missing, current stays unchanged.
			panel = LoadPanel(panelName);
			if (panel == null)
			{
				return;
			}
		}
		
		Show(panel);
	}

	public void Hide()
	{
		if (current == null)
		{
			return;
		}

		Hide(current);
	}

	void Show(UIPanelActivity panel)
	{
		if (panel == current)
		{
			// Showing the current panel again only refreshes it, with no exit or enter calls.
			RefreshCurPanel();
			return;
		}

		if (current != null)
		{
			// Hides the old panel first so only one panel is current.
			Hide(current);
		}

		// A panel that is already active gets no context, OnEnter or onEnter, but still becomes
		// current.
		if (!panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(true);

			var intent = MonoSingleton<GameManager>.instance.GetContext();
			if (intent != null)
			{
				// The GameManager context is passed in before OnEnter, so it is available when
				// OnEnter runs.
				panel.HandleContext(intent);
			}

			panel.OnEnter();
			if (onEnter != null)
			{
				onEnter(panel);
			}
		}


		current = panel;
	}

	void Hide(UIPanelActivity panel)
	{
		// When the panel's Show flag is false nothing happens, and current is left as it was.
		if (panel == null || !panel.Show)
		{
			return;
		}

		if (onExit != null)
		{
			onExit(panel);
		}

		panel.OnExit();
		panel.gameObject.SetActive(false);


		current = null;
	}

	public void BroadcastToAll(string anounce)
	{
		if (PanelRoot == null)
		{
			return;
		}

		// BroadcastMessage reaches the root and all of its children; DontRequireReceiver skips
		// objects without a matching method.
		PanelRoot.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
	}

	public void BroadcastToCurPanel(string anounce)
	{
		if (current == null)
			return;

		current.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
	}

	public void BroadcastToCurPanel(string anounce, object parameter)
	{
		if (current == null)
			return;
		
		current.BroadcastMessage(anounce, parameter, SendMessageOptions.DontRequireReceiver);
	}

	public void BroadcastToPanel(string panelName, string anounce, object parameter = null)
	{
		UIPanelActivity panel = FindPanel(panelName);
		if (panel == null)
			return;

		if (parameter == null)
		{
			// With a null parameter the method is called with no argument.
			panel.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			panel.BroadcastMessage(anounce, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void RefreshCurPanel()
	{
		if (current != null)
		{
			current.Refresh();
		}

		// The RefreshText broadcast follows Refresh, and it is sent even with no current panel,
		// where it does nothing.
		BroadcastToCurPanel("RefreshText");
	}

	void InitPanels()
	{
		// Registers every UIPanelActivity under the UIRoot, inactive ones included; panel names
		// must be unique, because Dictionary.Add throws on a duplicate key.
		var UIRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
		if (UIRoot == null)
		{
			return;
		}

		var pnls = UIRoot.gameObject.GetComponentsInChildren<UIPanelActivity>(true);
		if (pnls == null)
		{
			return;
		}

		panels.Clear();

		foreach (var p in pnls)
		{
			panels.Add(p.panelName, p);

			if (!p.gameObject.activeSelf)
				continue;

			if (current == null)
			{
				// The first active panel becomes current and every later active one is
				// deactivated.
				current = p;
			}
			else
			{
				p.gameObject.SetActive(false);
			}
		}

		if (preserves == null)
		{
			// Made once from the scene panels, so they are never unloaded by UnloadUnusedAssets.
			preserves = new HashSet<UIPanelActivity>(pnls);
		}
	}



	protected GameObject _ShowEffect(string poolName, string prefabName, Transform parent)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return null;
		}

		// Loads the prefab into the pool the first time; if the load fails, null is returned and
		// nothing spawns.
		if (!PoolExtension.IsSpawnPrefab(poolName, prefabName))
		{
			GameObject prefab = PoolExtension.Load(poolName, prefabName, PrefabPath);
			if (prefab == null)
			{
				return null;
			}
		}

		return PoolExtension.Spawn(poolName, prefabName, parent);
	}

	public GameObject ShowEffect(string prefabName)
	{
		// Capture mode stops every ShowEffect overload before any spawn or recording.
		if (NewReplayManager.isCaptureMode)
			return null;

		// An empty panel name finds no panel, so the effect is parented to PanelRoot.
		return ShowEffect(prefabName, string.Empty);
	}

	public GameObject ShowEffect(string prefabName, string panelName)
	{
		if (NewReplayManager.isCaptureMode)
			return null;

		return ShowEffect(prefabName, panelName, PoolExtension.PoolName.RoundEffect);
	}

	public GameObject ShowEffect(string prefabName, string panelName, string poolName)
	{
		if (NewReplayManager.isCaptureMode)
			return null;

		Transform panel = PanelRoot;

		UIPanelActivity targetPanel = FindPanel(panelName);
		if (targetPanel != null)
		{
			panel = targetPanel.transform;
		}

		// Records the effect as a replay event at the current game time before spawning it.
		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventShowEffect(GameTime.totalTime, prefabName, panelName, poolName));
		return _ShowEffect(poolName, prefabName, panel);
	}

	public GameObject ShowEffect(string prefabName, GameObject targetPanel)
	{
		if (NewReplayManager.isCaptureMode)
			return null;

		Transform panel = PanelRoot;
		if (targetPanel != null)
		{
			panel = targetPanel.transform;
		}

		// Unlike the overload that takes a name, this one records no replay event.
		return _ShowEffect(PoolExtension.PoolName.RoundEffect, prefabName, panel);
	}

	/// <summary>
	/// Does not check capture mode and records only the prefab name.
	/// </summary>
	public GameObject ShowRoundEffect(string prefabName, string panelName)
	{
		Transform panel = PanelRoot;

		UIPanelActivity targetPanel = FindPanel(panelName);
		if (targetPanel != null)
		{
			panel = targetPanel.transform;
		}

		MonoSingleton<NewReplayManager>.instance.Record(new NewReplayEventShowRoundEffect(GameTime.totalTime, prefabName));
		return _ShowEffect(PoolExtension.PoolName.RoundEffect, prefabName, panel);
	}

	public void HideEffect()
	{
		PoolExtension.DespawnAll(PoolName);
	}

	public void Remove(string panelName)
	{
		UIPanelActivity panel = FindPanel(panelName);
		if (panel == null)
		{
			return;
		}

		// An active panel is never removed, so it must be hidden first.
		if (IsPanelActive(panelName))
		{
			return;
		}

		if (current == panel)
		{
			current = null;
		}

		if (preserves != null)
		{
			preserves.Remove(panel);
		}

		panels.Remove(panelName);
		GameObjectUtils.SafeDestroy(GetPanelObject(panel));
	}

	/// <summary>
	/// 화면에 표시된 UI 패널을 언로드시키지 않는다.
	/// </summary>
	public void UnloadUnusedAssets()
	{
		// For example, with panels A, B and C, current A and preserves {B}, only C is destroyed
		// unless it is DontRemove. The loop runs over this copy because panels changes inside it.
		HashSet<string> removeTargets = new HashSet<string>(panels.Keys);
		if (current != null)
		{
			removeTargets.Remove(current.panelName);
		}
		if (preserves != null)
		{
			foreach (var preserve in preserves)
			{
				removeTargets.Remove(preserve.panelName);
			}
		}

		int removeCount = 0;
		foreach (var removeTarget in removeTargets)
		{
			UIPanelActivity panel = FindPanel(removeTarget);
			if (panel == null)
			{
				continue;
			}

			if (panel.DontRemove)
			{
				continue;
			}

			GameObjectUtils.SafeDestroy(GetPanelObject(panel));
			panels.Remove(removeTarget);
			removeCount += 1;
		}
	}

	private GameObject GetPanelObject(UIPanelActivity panel)
	{
		Transform t = panel.transform;
		// Climbs to the ancestor directly under root, so a nested activity destroys its whole
		// prefab instance; if the panel is not under root, the panel itself is returned.
		while (root != null && t.parent != null && t.parent != root)
		{
			t = t.parent;
		}
		return (root != null && t.parent == root) ? t.gameObject : panel.gameObject;
	}

	void UiPanelRemoves()
	{
		// Panels are only unloaded when the scene manager cannot go back.
		if (!MonoSingleton<GameManager>.instance.sceneManager.canBack)
		{
			UnloadUnusedAssets();
		}
	}



	public IBackup Backup()
	{
		if (current != null)
		{
			// Backup and Restore act on the current panel only; with no current panel, Backup
			// returns null.
			return current.Backup();
		}

		return null;
	}

	public void Restore(IBackup backup)
	{
		if (current != null)
		{
			current.Restore(backup);
		}
	}

	public bool Back()
	{
		if (current == null)
		{
			return false;
		}

		IBackable backable = current as IBackable;
		if (backable != null)
		{
			// Returns false when there is no current panel or it does not implement IBackable.
			return backable.Back();
		}

		return false;
	}



	void Awake()
	{
		if (UIManager.available)
		{
			// Registers with UIManager only when it is available; OnDestroy undoes this the same
			// way.
			UIManager.instance.Add(this);
		}
	}

	void OnDestroy()
	{
		MemoryManager.Remove(this);

		if (UIManager.available)
		{
			UIManager.instance.Remove(this);
		}
	}



	/// <summary>
	/// 구매 화면을 출력한다.
	/// </summary>
	public static void ShowInAppPurchase()
	{
		if (GameManager.playing)
		{
			// During play the panel is shown in place; otherwise the game switches to InAppMode.
			MonoSingleton<UIPanelManager>.instance.BringInPanel("InAppPanel", null, true, true);
		}
		else
		{
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.InAppMode);
		}
	}

	/// <summary>
	/// 현재 씬 종류에 상관 없이 구매 화면을 출력할 수 있다.
	/// </summary>
	public static void ShowInAppPurchase(int tab)
	{
		if (GameManager.playing)
		{
			if (MonoSingleton<UIPanelManager>.instance.IsPanelActive("InAppPanel"))
			{
				// When the shop is already open, only a Select message with the tab goes to the
				// current panel; the mode change path does not pass the tab on.
				MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
			}
			else
			{
				MonoSingleton<UIPanelManager>.instance.BringInPanel("InAppPanel", null, true, true);
			}
		}
		else
		{
			if (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.InAppMode)
			{
				MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
			}
			else
			{
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.InAppMode);
			}
		}
	}

	/// <summary>
	/// 대결 신청창 M이나 로비에서 쓸 수 있는 기능
	/// PVPMode 조건이 대부분의 구현이므로, 쓰는 곳에 맞는 모드에서 호출
	/// </summary>
	public static void ShowProfilePanel(long memberIdx)
	{
		Intent intent = new Intent();
		intent.AddIntentData("MEMBER_IDX", memberIdx);

		// The mode depends on whether the viewed member is the player, while the log always
		// carries the player's own member index.
		var isMySelf = MonoSingleton<PCDataManager>.instance.IsMyself(memberIdx);
		var gameType = isMySelf ? GameType.MyProfileMode : GameType.ProfileMode;

		LogManager.instance.UserAction(
			LogBase.ActionName.PROFILE_VIEW,
			MonoSingleton<GameManager>.instance.curSceneName,
			MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
			isMySelf ? "player" : "opponent"
		);
		MonoSingleton<GameManager>.instance.ChangeGameMode(gameType, intent);
	}

	public static void ShowMyProfilePanel()
	{
		ShowProfilePanel(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
	}

	public static void ShowMyKnockoutProfilePanel()
	{
		var memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;

		Intent intent = new Intent();
		intent.AddIntentData("MEMBER_IDX", memberIdx);
		// Same flow as ShowProfilePanel, with an extra knockout flag in the intent.
		intent.AddIntentData("IS_MY_KNOCKOUT_PROFILE", true);

		var isMySelf = MonoSingleton<PCDataManager>.instance.IsMyself(memberIdx);
		var gameType = isMySelf ? GameType.MyProfileMode : GameType.ProfileMode;

		LogManager.instance.UserAction(
			LogBase.ActionName.PROFILE_VIEW,
			MonoSingleton<GameManager>.instance.curSceneName,
			MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
			isMySelf ? "player" : "opponent"
		);
		MonoSingleton<GameManager>.instance.ChangeGameMode(gameType, intent);
	}

	public static void ShowGloveShopPanel(int tab)
	{
		// Closes the popup first; if the glove shop is already open, only the tab changes.
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

		//현재 그로브 상점일 때는 TAB 변경만
		if (MonoSingleton<UIPanelManager>.instance.IsPanelActive("GloveShopTabPanel"))
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
		}
		else
		{
			// Stores the tab in a static field before the mode change.
			UIGloveShopTap.lastTab = tab;
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
		}
	}
	public static void ShowSkillShopPreset(int presetIdx)
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

		// Stores the preset in a static field before the mode change.
		SkillShopMode.presetIdx = presetIdx;
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillShopMode);
	}
}
