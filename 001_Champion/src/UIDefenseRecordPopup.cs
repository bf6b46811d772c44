/*
 * Shows the defense match records held by RevengeMatchManager.DefenseLog in a recycling scroll
 * view, alongside an NPC character and two tab buttons. OnCreate runs only once the manager has no
 * match log request pending; otherwise a coroutine waits frame by frame and then calls OnCreate
 * again. SetMenu and SetCheckRevenge only restyle the tabs and the filter label; they do not
 * change which records are listed. OnClose stops the animation coroutine if one is running, tells
 * the manager OnCheckNewestMatch(false) and hides the NPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.MatchRound;
using Evdebex.StringTable;

public class UIDefenseRecordPopup : UIPopupActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView = null;

    [SerializeField]
    private GameObject _npcPrefab = null;

    [SerializeField]
    private GameObject _npcGameObject = null;

    [SerializeField]
    private GameObject _clOn = null;

    [SerializeField]
    private GameObject _clOff = null;

    [SerializeField]
    private UILabel _clTitle = null;

    [SerializeField]
    private GameObject _fmOn = null;

    [SerializeField]
    private GameObject _fmOff = null;

    [SerializeField]
    private UILabel _fmTitle = null;

    [SerializeField]
    private GameObject _clDecs = null;

    [SerializeField]
    private GameObject _fmDecs = null;

    [SerializeField]
    private GameObject _checkRevengeObj = null;

    [SerializeField]
    private UILabel _checkRevengeLabel = null;

    [SerializeField]
    private Character _character = null;

    [SerializeField]
    private int _maxItemCount = 10;
    [SerializeField]
    private string _defaultIdle = "Shop_Idle";
    [SerializeField]
    private string _winerAni = "Victory";
    [SerializeField]
    private string _loserAni = "Defeat_TKO_02";
    private string _playAnimation = string.Empty;
    private Coroutine _curCoroutine = null;
    protected List<MatchLogItem> record_list = null;
    Coroutine waitRequest;
    /// <summary>
    /// Returns early while a log request is in flight, so the list is never built from a log that
    /// is still being refreshed; WaitMatchLogRefresRequest calls back into this method once the
    /// request has finished.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        if (MonoSingleton<RevengeMatchManager>.instance.IsRequestMatchLog)
        {
            waitRequest = StartCoroutine(WaitMatchLogRefresRequest(it));
            return;
        }

        // The records are read from the manager at this moment, and RefreshScrollList draws its
        // rows from record_list.
        record_list = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;

        RefreshScrollList();

        SetMenu(true);
        SetCheckRevenge(false);
        // The NPC prefab is instantiated only when the container has no child yet, so reopening
        // the popup reuses the existing instance instead of adding a second one.
        if (this._npcGameObject.transform.childCount == 0)
        {
            GameObject gameObject = GameObject.Instantiate(this._npcPrefab);
            // Assigning transform.parent keeps the world transform, so the local position, scale
            // and rotation are reset afterwards to place the NPC at the container's origin.
            gameObject.transform.parent = this._npcGameObject.transform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localEulerAngles = Vector3.zero;
            ShowCharacter();
        }
        else
        {
            ShowCharacter();
        }
    }

    public void OnCL()
    {
        SetMenu(true);
    }

    public void OnFM()
    {
        SetMenu(false);
    }

    /// <summary>
    /// Polls IsRequestMatchLog once per frame. When it turns false, the fresh DefenseLog is stored
    /// in the intent under "RECORD_LIST" and OnCreate is re-entered, where the pending check now
    /// passes.
    /// </summary>
    IEnumerator WaitMatchLogRefresRequest(Intent it)
    {

        while (true)
        {
            if(MonoSingleton<RevengeMatchManager>.instance.IsRequestMatchLog == false)
                break;

            yield return null;
        }
        it.ChangeValue("RECORD_LIST", MonoSingleton<RevengeMatchManager>.instance.DefenseLog);

        OnCreate(it);
    }

    /// <summary>
    /// true selects the Champion League tab and false the Friendly Match tab. Each tab's On and Off
    /// objects are always opposite, and its description is shown only while that tab is selected.
    /// Each title is built by inserting the tab name into the selected-color or unselected-color
    /// format string from the string table.
    /// </summary>
    public void SetMenu(bool league)
    {
        _clOn.SetActive(league);
        _clOff.SetActive(league == false);

        string s1 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_SelectedColor"), StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_ChampionLeague"));
        string s2 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_UnSelectedColor"), StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_ChampionLeague"));

        _clTitle.text = league ? s1 : s2;
        _clDecs.SetActive(league);

        _fmOn.SetActive(league == false);
        _fmOff.SetActive(league);

        s1 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_SelectedColor"), StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_FriendlyMatch"));
        s2 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_UnSelectedColor"), StringTable.Instance.GetItem("Popup_DefenseRecord_TapButton_FriendlyMatch"));
        _fmTitle.text = league ? s2 : s1;
        _fmDecs.SetActive(league == false); 
    }

    /// <summary>
    /// Shows the check mark only when onlyRevenge is true and picks the checked or unchecked guide
    /// text to match.
    /// </summary>
    public void SetCheckRevenge(bool onlyRevenge)
    {
        _checkRevengeObj.SetActive(onlyRevenge);
        string s1 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_RecordFilterGuideCheck"));
        string s2 = string.Format(StringTable.Instance.GetItem("Popup_DefenseRecord_RecordFilterGuideUnCheck"));
        _checkRevengeLabel.text = onlyRevenge ? s1 : s2;
    }

    public override void OnClose()
    {
        if (_curCoroutine != null)
        {
            StopCoroutine(_curCoroutine);
        }


        // The manager is used only when it is available, so closing the popup never touches a
        // manager that is not available.
        if (MonoSingleton<RevengeMatchManager>.available)
            MonoSingleton<RevengeMatchManager>.instance.OnCheckNewestMatch(false);

        HideCharacter();
    }

    /// <summary>
    /// Hides the NPC after the base cancel handling has run.
    /// </summary>
    public override void OnCancel()
    {
        base.OnCancel();
        HideCharacter();
    }

    private bool IsOverflow(int index)
    {
        return _maxItemCount <= index;
    }

    private IEnumerator PlayAnimation()
    {
        if (_character == null || string.IsNullOrEmpty(_playAnimation))
        {
            yield break;
        }

        _character.Idle(_playAnimation);

        AnimationState currentState = _character.GetComponent<Animation>()[_playAnimation];
        if (currentState != null)
        {
            yield return new WaitForSeconds(currentState.length);
        }

        _character.Idle(_defaultIdle);
        yield return new WaitForSeconds(3.0f);
        StartPlayAnimation();
    }

    private void StartPlayAnimation()
    {
        if (_curCoroutine != null)
        {
            StopCoroutine(_curCoroutine);
            _curCoroutine = null;
        }

        _curCoroutine = StartCoroutine("PlayAnimation");
    }

    private int LogItemSort(MatchLogItem o1, MatchLogItem o2)
    {
        bool bSameGold = o1.LOOTED_GOLD == o2.LOOTED_GOLD;
        bool bSameScore = o1.LEADER_SCORE == o2.LEADER_SCORE;
        if (bSameGold)
        {
            return o1.LEADER_SCORE.CompareTo(o2.LEADER_SCORE);
        }

        if (bSameGold && bSameScore)
        {
            return o1.PLAYED_ROUND_TIME.CompareTo(o2.PLAYED_ROUND_TIME);
        }

        return o1.LOOTED_GOLD.CompareTo(o2.LOOTED_GOLD);
    }

    private int LogItemDataSort(MatchLogItem o1, MatchLogItem o2)
    {
        return o1.MATCH_DATE.CompareTo(o2.MATCH_DATE);
    }

    /// <summary>
    /// Closes the current popup before opening the rank info popup, so the two are not shown at the
    /// same time.
    /// </summary>
    public void OnReportBtnClick()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        UIPopupShortcut.ShowRankInfoPopup(3);
    }

    /// <summary>
    /// The skill button only hides the NPC; the popup stays open.
    /// </summary>
    public void OnSkillBtnClick()
    {
        HideCharacter();
    }

    public void ShowCharacter()
    {

        CharacterActive(true);
    }

    public void HideCharacter()
    {
        CharacterActive(false);
    }

    private void CharacterActive(bool active)
    {
        _npcGameObject.SetActive(active);
    }

    /// <summary>
    /// An empty or null list hides the scroll view and returns before initialization. Otherwise the
    /// view is sized to list.Count, and the callback binds each recycled row to the record at its
    /// data index.
    /// </summary>
    public void RefreshScrollList()
    {
        List<MatchLogItem> list = GetMatchLogList();
        _scrollView.gameObject.SetActive(list != null && list.Count > 0);
        if (_scrollView == null || list == null || list.Count == 0)
        {
            return;
        }

        _scrollView.Initialization(list.Count,
            delegate (UIRecyclingListItem item, int index)
            {
                // Rows without a UIDefenseRecordListItem component are left unbound.
                UIDefenseRecordListItem component = item.GetComponent<UIDefenseRecordListItem>();
                if (component != null)
                {
                    component.Init(list[index], null);
                }
            }
        );

        // When the auto-scroll completes, the callback clamps the view back inside its bounds.
        _scrollView.AutoScroll(0, float.MaxValue, () =>
        {
            _scrollView.RestrictWithinBounds(true);
        });
    }

    private List<MatchLogItem> GetMatchLogList()
    {
        return record_list;
    }

    /// <summary>
    /// Flips only the check mark's visibility; the label text and the listed records stay the same.
    /// </summary>
    public void OnClickRevengeListCheck()
    {
        _checkRevengeObj.SetActive(!_checkRevengeObj.activeInHierarchy);
    }

}
