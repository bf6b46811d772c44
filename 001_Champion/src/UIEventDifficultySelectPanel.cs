/*
 * Lists the difficulties of the currently selected event league as items in a scrolling grid. Each
 * OnEnter compares the selected league with the one the items were built for and tears the items
 * down when they differ. It then either rebuilds them with Init or refreshes the existing ones so
 * that missing icons are downloaded again. A coroutine then scrolls to the first item, and OnExit
 * stops it along with any other coroutines.
 */
using TelteRex;
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Evdebex.Xml;
using Evdebex.EventLeague;
using System.Collections;

public class UIEventDifficultySelectPanel : UIPanelActivity
{
    protected bool _init;

    protected Dictionary<byte, UIEventDifficultySelectItem> _items = new Dictionary<byte, UIEventDifficultySelectItem>();

    protected object _initLeagueInfo;

    [SerializeField]
	protected UIScrollView _scrollView;
    [SerializeField]
    protected UIGrid _grid;
    [SerializeField]
    protected GameObject _itemPrefab;

    [SerializeField]
    protected UILabel _titleLabel;
    [SerializeField]
    protected UILabel _reaminingTimeLabel;

    public override void OnEnter()
    {
		base.OnEnter();

        // The item set is rebuilt when a different league is selected than the one it was built for.
        if (_init && !ReferenceEquals(_initLeagueInfo, MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo))
        {
            foreach (var v in _items)
            {
                // Detached first because Destroy takes effect at the end of the frame, and Init
                // adds the new items under the grid in the same frame.
                v.Value.transform.parent = null;
                Destroy(v.Value.gameObject);
            }
            _items.Clear();
            _init = false;
        }

        if (_init)
        {
            foreach (var v in _items)
            {
                v.Value.Refresh();
            }
        }
        else
        {
            Init();
        }

        RefreshContents();

        this.StartCoroutine(ScrollSelectedObject(), exception => 
        {

        });
    }

	public override void OnExit ()
	{
		base.OnExit ();

		StopAllCoroutines ();
	}

    private void Init()
    {
        var info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
        // Remembered by reference so that OnEnter can tell when another league is selected.
        _initLeagueInfo = info;
        foreach (var v in info.DifficultyInfo)
        {
            var itemInstance = GameObjectUtils.AttatchObject(_grid.transform, _itemPrefab);
            var item = itemInstance.GetComponent<UIEventDifficultySelectItem>();
            item.Init(this, v.Key);
            _items.Add(v.Key, item);
        }

		_titleLabel.text = Evdebex.StringTable.StringTable.Instance.Format ("Scene_EventDifficultySelectPanel_Title", MonoSingleton<EventLeagueManager>.instance.eventLeagueName);
        _reaminingTimeLabel.text = Evdebex.StringTable.StringTable.Instance.Format("Scene_EventDifficultySelectPanel_RemainingTime", MonoSingleton<EventLeagueManager>.instance.remainTimeString);

        _init = true;
    }

    void RefreshContents()
    {
        
    }

    IEnumerator ScrollSelectedObject()
    {
        yield return null;

        // Expects at least one item: MoveNext is not checked, and the first entry the dictionary
        // enumerates is the one scrolled to.
        var first = _items.GetEnumerator();
		first.MoveNext();
		_scrollView.NaturalHorizontalMove(first.Current.Value.transform);
    }

    public void OnHelpClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.EventDifficultySelect);
    }
}
