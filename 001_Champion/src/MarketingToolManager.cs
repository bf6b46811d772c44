/*
 * Routes game events to analytics tool components attached to one persistent GameObject, which the
 * static instance accessor creates on first use. Callers pass an action name to UserAction. It
 * drops the action when IsOn is false, lets funnel actions through only the first time per device
 * using PlayerPrefs keys, and forwards it to each registered tool that accepts it. The AddListener
 * overloads subscribe to game managers so that tutorial, story and league progress becomes action
 * names, parsed from formatted strings into the enum. Story and league subscriptions are skipped
 * once every matching action has been recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketingToolManager : MonoBehaviour
{
	static MarketingToolManager _instance;

	public bool isInitialized { get; private set; }

	public bool IsOn = true;

	List<MarketingBase> MarketingBaseList = new List<MarketingBase>();

	/// <summary>
	/// Actions in this set are sent at most once per device, because UserAction filters them
	/// through IsCheckFirstTimeEvent.
	/// </summary>
	HashSet<MarketingBase.ActionName> FunnelEvents = new HashSet<MarketingBase.ActionName>()
	{
		MarketingBase.ActionName.Login,
		MarketingBase.ActionName.Nickname,
		MarketingBase.ActionName.TutorialStart,
		MarketingBase.ActionName.TutorialEnd,
		MarketingBase.ActionName.RESOURCE_CHECK,
		MarketingBase.ActionName.RESOURCE_DOWNLOAD,
		MarketingBase.ActionName.Story_1_1,
		MarketingBase.ActionName.Story_2_1,
		MarketingBase.ActionName.League_01,
		MarketingBase.ActionName.League_02,
		MarketingBase.ActionName.League_03,
		MarketingBase.ActionName.League_04,
		MarketingBase.ActionName.League_05,
		MarketingBase.ActionName.League_06,
		MarketingBase.ActionName.League_07,
		MarketingBase.ActionName.League_08,
		MarketingBase.ActionName.League_09,
		MarketingBase.ActionName.Adclick_First,
		MarketingBase.ActionName.Story6_5_clear,
		MarketingBase.ActionName.Story7_5_clear,
		MarketingBase.ActionName.Story8_5_clear,
	};

    public static MarketingToolManager instance
    {
        get
        {
            // The first access builds the GameObject, keeps it across scene loads and runs Init,
            // so later calls reuse the same component and its tools.
            if (_instance == null)
            {
                var go = new GameObject(typeof(MarketingToolManager).ToString());

                DontDestroyOnLoad(go);

                _instance = go.AddComponent<MarketingToolManager>();
                _instance.Init();
            }

            return _instance;
        }
    }

    void Init()
    {
        isInitialized = true;

        InitAdjust();
        InitFirebase();
		InitFacebook();
    }

    void InitAdjust()
    {
		AdjustTool adjust = gameObject.AddComponent<AdjustTool>();
        if (adjust != null)
        {
        	MarketingBaseList.Add(adjust);
        }
    }

    void InitFirebase()
    {
		// The Firebase tool is added only when the availability callback runs, so until then
		// actions reach the other tools alone.
		FirebaseTool.CheckAvailability(() =>
		{
			var tool = gameObject.AddComponent<FirebaseAnalyticsTool>();
			if (tool != null)
			{
				MarketingBaseList.Add(tool);
			}
		});
    }

    void InitFacebook()
    {
        var facebook = gameObject.AddComponent<Champion.Marketing.FacebookLogTool>();
        if (facebook != null)
        {
        	MarketingBaseList.Add(facebook);
        }
    }

    public void UserAction(MarketingBase.ActionName actionName, params object[] args)
    {
        if (false == IsOn)
        {
            return;
        }

        // The PlayerPrefs mark is written before dispatch, so a funnel action counts as sent even
        // if no tool accepts it.
        if (IsFunnelAction(actionName))
        {
            if (false == IsCheckFirstTimeEvent(actionName))
            {
                return;
            }
        }

		foreach (MarketingBase tool in MarketingBaseList)
		{
			if (tool.IsValidAction(actionName))
			{
				tool.UserAction(actionName, args);
			}
		}
	}

    private bool IsFunnelAction(MarketingBase.ActionName action)
    {
        return this.FunnelEvents.Contains(action);
    }

    private string GetKeyName(MarketingBase.ActionName actionName)
    {
        return string.Format("MarketingTool/{0}", actionName);
    }

    private bool IsLoggedEvent(MarketingBase.ActionName actionName)
    {
        var funnelName = GetKeyName(actionName);
        // A key such as MarketingTool/Login marks an action that has already been sent.
        return PlayerPrefs.HasKey(funnelName);
    }

    private bool IsCheckFirstTimeEvent(MarketingBase.ActionName actionName)
    {
        var funnelName = GetKeyName(actionName);
        if (false == PlayerPrefs.HasKey(funnelName))
        {
            // Only the key's presence is checked, never the stored value. Saving at once keeps the
            // mark even if the app closes before PlayerPrefs is next written.
            PlayerPrefs.SetString(funnelName, "check");
            PlayerPrefs.Save();
            return true;
        }

        return false;
    }

	public void AddListener(OutGameTutorialManager manager)
	{
		manager.TutorialEnd += OnTutorialEnd;
	}

	public void AddListener(GameModeManager manager)
	{
		bool result = true;
		// Every enum value whose name starts with Story must already be logged, including clear
		// actions such as Story6_5_clear; one missing key is enough to subscribe.
		foreach (MarketingBase.ActionName action in EnumUtil<MarketingBase.ActionName>.Instance.EnumValues)
		{
			string name = EnumUtil<MarketingBase.ActionName>.Instance.GetEnumString(action);
			if (false == name.StartsWith("Story"))
			{
				continue;
			}

			if (false == IsLoggedEvent(action))
			{
				result = false;
				break;
			}
		}

		if (false == result)
		{
			ArcadeExhibitionMode mode = manager.Get("ArcadeExhibitionMode") as ArcadeExhibitionMode;
			if (mode != null)
			{
				mode.Entered += OnStoryModeEntered;
			}
		}
	}

	public void AddListener(DivisionLeagueManager manager)
	{
		bool result = true;
		foreach (MarketingBase.ActionName action in EnumUtil<MarketingBase.ActionName>.Instance.EnumValues)
		{
			string name = EnumUtil<MarketingBase.ActionName>.Instance.GetEnumString(action);
			if (false == name.StartsWith("League"))
			{
				continue;
			}

			if (false == IsLoggedEvent(action))
			{
				result = false;
				break;
			}
		}

		if (false == result)
		{
			// Removing the handler before adding it keeps repeated calls from subscribing it
			// twice.
			manager.DivisionChanged -= OnDivisionChanged;
			manager.DivisionChanged += OnDivisionChanged;
		}
	}

	void OnStoryModeEntered(int stage, int index)
	{
		// Stage 1 and index 1 give Story_1_1; combinations with no matching enum value fail
		// TryParse and are ignored.
		string actionName = string.Format("Story_{0}_{1}", stage, index);

		MarketingBase.ActionName tempAction;
		if (EnumUtil<MarketingBase.ActionName>.Instance.TryParse(actionName, out tempAction))
		{
			UserAction(tempAction);
		}
	}

	public void OnStoryClear(int nStage, int nIndex)
	{
		// nStage 6 and nIndex 5 give Story6_5_clear, which is also a funnel action and so is sent
		// once.
		string actionName = string.Format("Story{0}_{1}_clear", nStage, nIndex);

		MarketingBase.ActionName tempAction;
		if (EnumUtil<MarketingBase.ActionName>.Instance.TryParse(actionName, out tempAction))
		{
			UserAction(tempAction);
		}
	}

	void OnDivisionChanged(int prev, int cur)
	{
		// Only promotions are reported; a move to an equal or lower division sends nothing.
		if (prev >= cur)
		{
			return;
		}

		// The name uses the division just below cur: going from prev 3 to cur 5 gives League_04,
		// so a jump over several divisions reports only that one.
		string actionName = string.Format("League_{0:D2}", cur - 1);

		MarketingBase.ActionName tempAction;
		if (EnumUtil<MarketingBase.ActionName>.Instance.TryParse(actionName, out tempAction))
		{
			UserAction(tempAction);
		}
	}

	void OnTutorialEnd(int id)
	{
		// Only tutorial id 21 is reported as TutorialEnd; every other id is ignored.
		if (id == 21)
		{
			UserAction(MarketingBase.ActionName.TutorialEnd);
		}
	}
}
