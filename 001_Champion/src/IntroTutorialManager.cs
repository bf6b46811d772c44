/*
 * Runs the intro's in-game tutorial as an ordered list of TutorialBase steps and keeps only the
 * current step's GameObject active. StartIngameTutorial activates step 0, each Next call moves
 * forward one step, and Finish runs after the last step, resetting game state and raising
 * Finished. The manager also registers the tutorial UI that the steps attach: named UI positions,
 * round panel colliders, and the guide, text, dimmed, mission and caster objects. DetachUI and
 * DetachGuideUI destroy these objects. FSM events from outside are sent to the current step
 * through SendEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Xml;

public class IntroTutorialManager : MonoSingleton<IntroTutorialManager>
{
    public string notice = "by dev 의 새로운 구현.";

    /// <summary>
    /// Indexes _inGameTutorials. Between StartIngameTutorial and the last Next call, it points at
    /// the only active step.
    /// </summary>
    private int _currentIngameTutorialIndex = 0;

    [SerializeField]
    private List<TutorialBase> _inGameTutorials = new List<TutorialBase>();
    
    private GameObject _attachUI = null;
    private GameObject _attachGuideUI = null;
    private GameObject _attachStringUI = null;
    private GameObject _attachDimmed = null;
    private GameObject _attachMission = null;
    private GameObject _attachCasterText = null;

    private Dictionary<string, AddTutorialUIPosition> _dicTutorialUIPosition = new Dictionary<string, AddTutorialUIPosition>();
    private List<BoxCollider> _listRoundPanelButton = new List<BoxCollider>();

    private GameObject _fightEffect = null;

    private string _playerName = string.Empty;
    private string _countryCode = string.Empty;

    private bool _use = false;

    public event System.Action Finished;

    public TutorialBase currentinGameTutorial
    {
        get
        {
            // Reads the list directly, so the index must be below the list's count.
            return _inGameTutorials[_currentIngameTutorialIndex];
        }
    }

    public GameObject attachGuideUI
    {
        get
        {
            return _attachGuideUI;
        }
    }

    public string playerName
    {
        get { return _playerName; }
        set { _playerName = value; }
    }

    public string countryCode
    {
        get { return _countryCode; }
        set { _countryCode = value; }
    }

    public bool use
    {
        get { return _use; }
        set
        { 
            _use = value;
        }
    }

    public override void Init(Intent it)
    {
        _currentIngameTutorialIndex = 0;
        use = false;

        // Every step starts inactive, and only StartIngameTutorial or Next turns one on.
        for (int i = 0; i < _inGameTutorials.Count; ++i)
        {
            _inGameTutorials[i].gameObject.SetActive(false);
        }
    }

    public override void OnReset()
    {
        _currentIngameTutorialIndex = 0;
        // Unlike Init, this empties the list, so no step can be started again until the list is
        // refilled.
        _inGameTutorials.Clear();
    }

	/// <summary>
	/// Ingame tutorial을 초기화하고 시작.
	/// </summary>
    public void StartIngameTutorial()
    {
        // Sends a marketing event for the tutorial start, then sets the index back to 0 so a
        // restart always begins at the first step.
        MarketingToolManager.instance.UserAction(MarketingBase.ActionName.TutorialStart);
        _currentIngameTutorialIndex = 0;
        _inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(true);		
		
		// The fight effect, if one was registered through SetFightEffect, is hidden for the
		// tutorial.
		if ( null != _fightEffect )
		{
			_fightEffect.SetActive(false);
		}
    }

    public bool Next()
    {
		_inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(false);
        // Example: with 3 steps, the Next call that leaves step 2 sets the index to 3, which
        // equals the count, so Finish runs and true is returned.
        _currentIngameTutorialIndex += 1;
        bool isEnd = _inGameTutorials.Count == _currentIngameTutorialIndex;
        if (isEnd == true)
        {
            Finish();
        }
        else
        {
            _inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(true);
        }

        return isEnd;
    }

    void Finish()
    {
        // Logs the player's current HP, cast to a whole number, as the action's only parameter.
        LogManager.instance.UserAction(LogBase.ActionName.TUTORIAL_CONTROL, new string[] { ((long)GameManager.player.curHP).ToString() });
        MarketingToolManager.instance.UserAction(MarketingBase.ActionName.TUTORIAL_CONTROL);
        use = false;

        // Clears key restrictions, so no command stays blocked, before the game manager and
        // tutorial system are reset.
        GameManager.keyRestrictions = CommandID.Invalid;
	    MonoSingleton<GameManager>.instance.Reset();
        GameManager.EndTutorialSystemReset();

        // Subscribers are told about the end only after all resets are done.
        if (null != Finished)
        {
            Finished();
        }
    }

	// 디버깅용.
	public void TutorialEndCheat()
	{
		_inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(false);
		Finish();
	    // With no Finished subscriber, nothing else moves on from the tutorial, so the cheat goes
	    // to CharacterCreate itself.
	    if (null == Finished)
	    {
	        MonoSingleton<GameManager>.instance.Goto("CharacterCreate");     
	    }        
	}	

    public void SendEvent(string eventName)
    {
        // The event reaches only the current step; the other steps are inactive and do not receive
        // it.
        if (null != _inGameTutorials[_currentIngameTutorialIndex])
        {
            _inGameTutorials[_currentIngameTutorialIndex].SendEvent(eventName);
        }
    }

    public void AddTutorialRoundPanelButton( BoxCollider collider )
    {
        // Duplicate colliders are not filtered out. A collider added twice is simply toggled twice
        // with the same value.
        _listRoundPanelButton.Add(collider);
    }

    public void SetRoundPanelButton( bool enable )
    {
        for (int i = 0; i < _listRoundPanelButton.Count; ++i )
        {
            _listRoundPanelButton[i].enabled = enable;
        }
    }

    public void AddTutorialUIPosition( string name, AddTutorialUIPosition position )
    {
        // Dictionary.Add throws if the name is already registered, so each UI position name must
        // be unique.
        _dicTutorialUIPosition.Add(name, position);
    }

    public AddTutorialUIPosition GetAttachPositionGameObject( string name )
    {
        AddTutorialUIPosition obj = null;
        // TryGetValue leaves obj null for an unknown name, so callers get null instead of an
        // exception.
        _dicTutorialUIPosition.TryGetValue(name, out obj);

        if (null != obj)
        {
            return obj;
        }

        return null;
    }

    public void SetActionImageObject( GameObject obj )
    {
        _attachUI = obj;
    }

    public void SetGuideImageObject( GameObject obj )
    {
        _attachGuideUI = obj;
    }

    public void SetTextObject( GameObject obj )
    {
        _attachStringUI = obj;
    }

    public void SetDimmedObject(GameObject obj)
    {
        _attachDimmed = obj;
    }

    public void SetCasterTextObject(GameObject obj, string nameStringID)
    {
        _attachCasterText = obj;

        if (null != _attachCasterText)
        {
            TutorialCasterText casterText = _attachCasterText.GetComponent<TutorialCasterText>();
            if (null != casterText)
            {
                // The string ID is looked up in the string table, and the caster's label gets the
                // localized text.
                casterText.text.text = StringTable.Instance.GetItem(nameStringID);
            }
        }
    }

    public void SetMissionObject(GameObject obj, string nameStringID)
    {
        _attachMission = obj;

        if ( null != _attachMission )
        {
            MissionGuideItem item = _attachMission.GetComponent<MissionGuideItem>();

            if ( null != item )
            {
                // The ID is passed on as is, and MissionGuideItem resolves it itself.
                item.SetText(nameStringID);
            }
        }
    }

    public void ProgressMission(int count, int max)
    {
        if (null != _attachMission)
        {
            MissionGuideItem item = _attachMission.GetComponent<MissionGuideItem>();

            if (null != item)
            {
                // The jab and hook review flows report their counts here with a max of 2.
                item.SetMission(count, max);
            }
        }    
    }

    public void DetachGuideUI()
    {
        if (null != _attachGuideUI)
        {
            GameObject.DestroyObject(_attachGuideUI);
            // The field is cleared so DetachUI will not try to destroy the same object again.
            _attachGuideUI = null;
        }
    }

    public void DetachUI()
    {
        // Depths are restored for every registered position, whichever ones a step used.
        foreach ( var item in _dicTutorialUIPosition.Values )
        {
            item.ResetDepth();
        }

        // These object fields are not set to null after their objects are destroyed.
        if (null != _attachUI)
        {
            GameObject.DestroyObject(_attachUI);
        }
        
        if (null != _attachGuideUI)
        {
            GameObject.DestroyObject(_attachGuideUI);
        }
        
        if ( null != _attachStringUI )
        {
            GameObject.DestroyObject(_attachStringUI);
        }
        
        if( null != _attachDimmed )
        {
            GameObject.DestroyObject(_attachDimmed);
        }

        if (null != _attachMission)
        {
            GameObject.DestroyObject(_attachMission);
        }

        if (null != _attachCasterText)
        {
            GameObject.DestroyObject(_attachCasterText);
        }
    }

	public void SetFightEffect( GameObject obj )
	{
		_fightEffect = obj;
	}	
}
