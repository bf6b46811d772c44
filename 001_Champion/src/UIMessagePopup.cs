/*
 * Popup with two recycling scroll views, one for system messages and one for game messages, each
 * backed by a lazily made copy of MessageManager's list. When a row is taller than one cell, nulls
 * are inserted after it so it spans several cells, and the view is re-initialized with the larger
 * count. Null entries are shown as hidden cells. OnCreate subscribes to MessageManager's receive
 * events and OnClose unsubscribes. A new system message drops the cache, scrolls to the top and
 * marks messages read. A new game message drops the cache and scrolls to the end only if the view
 * was already there.
 */
using System.Collections.Generic;

using Evdebex;
using Evdebex.SystemMessage;

using UnityEngine;

public class UIMessagePopup : UIPopupActivity
{
    [SerializeField] private UIRecyclingScrollView _systemMessageScrollView;
    [SerializeField] private UIRecyclingScrollView _gameMessageScrollView;

    /// <summary>
    /// Copies, since padding nulls are inserted into them; null means rebuild from MessageManager
    /// on next access.
    /// </summary>
    private List<SysMessage> _cachedSystemMessage;
    private List<GameMessage> _cachedGameMessage;

    private List<SysMessage> systemMessage
    {
        get
        {
            if (_cachedSystemMessage == null)
                _cachedSystemMessage = new List<SysMessage>(MessageManager.instance.systemMessage);

            return _cachedSystemMessage;
        }
    }

    private List<GameMessage> gameMessage
    {
        get
        {
            if (_cachedGameMessage == null)
                _cachedGameMessage = new List<GameMessage>(MessageManager.instance.gameMessage);

            return _cachedGameMessage;
        }
    }

    private int systemMessageCount { get { return systemMessage.Count; } }

    private int gameMessageCount { get { return gameMessage.Count; } }

    public override void OnClose()
    {
        MessageManager.instance.onSystemMessageReceived -= OnSystemMessageReceived;
        MessageManager.instance.onGameMesageReceived -= OnGameMessageReceived;
    }

    public override void OnCreate(Intent it)
    {
        // Clears the caches so copies from an earlier opening, with their padding, are not reused.
        this._cachedSystemMessage = null;
        this._cachedGameMessage = null;

        _systemMessageScrollView.ResetPosition();
        _systemMessageScrollView.Initialization(systemMessageCount, OnScrollingSystemMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.

        _gameMessageScrollView.ResetPosition();
        _gameMessageScrollView.Initialization(gameMessageCount, OnScrollingGameMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.

        InitGameMessage();

        MessageManager.instance.onSystemMessageReceived += OnSystemMessageReceived;
        MessageManager.instance.onGameMesageReceived += OnGameMessageReceived;

        MessageManager.instance.SaveCurrentSystemMesssageAsRead();
    }

    void OnScrollingSystemMessage(UIRecyclingListItem item, int index)
    {
        SystemMessageListItem listItem = item.GetComponent<SystemMessageListItem>();
        
        if (listItem == null)
            return;

        // Indices at or past the count get a hidden one-cell item.
        if (systemMessageCount <= index)
        {
            listItem.HideItem(_systemMessageScrollView.cellHeight);
            return;
        }

        if (systemMessage[index] != null)
        {
            listItem.SetSystemMessage(systemMessage[index]);

            // Cells this row needs; e.g. height 130 with cellHeight 60 gives 3.
            int lineHeight = Mathf.CeilToInt(listItem.GetHeight() / _systemMessageScrollView.cellHeight);

            if (lineHeight > 1)
            {
                // A null right after this row means its padding already exists, so the list is not
                // grown again when the row is shown again.
                if (systemMessageCount > index + 1 && systemMessage[index + 1] == null)
                    return;

                // Adds lineHeight - 1 nulls right after the row, appending when index + i is past
                // the end.
                for (int i = 1; i < lineHeight; i++)
                {
                    if (systemMessageCount >= index + i)
                        systemMessage.Insert(index + i, null);
                    else
                        systemMessage.Add(null);
                }

                // Re-initializing redraws the view and calls back into this method; the check for
                // a following null keeps that from padding the same row twice.
                _systemMessageScrollView.Initialization(systemMessageCount, OnScrollingSystemMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.
            }
        }
        else
            listItem.HideItem(_systemMessageScrollView.cellHeight);
    }

    void OnScrollingGameMessage(UIRecyclingListItem item, int index)
    {
        GameMessageListItem listItem = item.GetComponent<GameMessageListItem>();
        if (listItem == null)
            return;

        if (gameMessageCount <= index)
        {
            listItem.HideItem(_gameMessageScrollView.cellHeight);
            return;
        }

        if (gameMessage[index] != null)
        {
            listItem.SetGameMessage(gameMessage[index]);

            // Same padding rule as the system list, applied to game row heights.
            int lineHeight = Mathf.CeilToInt(listItem.GetHeight() / _gameMessageScrollView.cellHeight);

            if (lineHeight > 1)
            {
                if (gameMessageCount > index + 1 && gameMessage[index + 1] == null)
                    return;

                for (int i = 1; i < lineHeight; i++)
                {
                    if (gameMessageCount >= index + i)
                        gameMessage.Insert(index + i, null);
                    else
                        gameMessage.Add(null);
                }

                _gameMessageScrollView.Initialization(gameMessageCount, OnScrollingGameMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.
            }
        }
        else
            listItem.HideItem(_gameMessageScrollView.cellHeight);
    }

    void OnSystemMessageReceived()
    {
        // The copy with its padding is discarded and rebuilt from the manager's updated list.
        this._cachedSystemMessage = null;
        _systemMessageScrollView.Initialization(systemMessageCount, OnScrollingSystemMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.

        ScrollSystemMessageToTop();

        MessageManager.instance.SaveCurrentSystemMesssageAsRead();
    }

    void OnGameMessageReceived()
    {
        this._cachedGameMessage = null;
        bool did = _gameMessageScrollView.IsAtEnd(); // 이전 스크롤뷰가 끝에있냐? 새롭게 메세지가 올때 끝에 있으면 이동시키기.
        _gameMessageScrollView.Initialization(gameMessageCount, OnScrollingGameMessage); // 해당 라인에서 스크롤뷰 재설정해서 그려줌.

        if (did)
            ScrollGameMessageToEnd();
    }

    /// <summary>
    /// After the scroll ends, it scrolls again if the count changed meanwhile, e.g. because padding
    /// was inserted.
    /// </summary>
    void ScrollSystemMessageToTop(float strength = 2000.0f)
    {
        int currentCount = systemMessageCount;
        _systemMessageScrollView.AutoScroll(0, strength, () =>
        {
            if (currentCount != systemMessageCount)
                ScrollSystemMessageToTop(strength);
        });
    }

    /// <summary>
    /// Targets the last index, which may be padding, and repeats while the count changes during the
    /// scroll.
    /// </summary>
    void ScrollGameMessageToEnd(float strength = 2000.0f)
    {
        int currentCount = gameMessageCount;
        _gameMessageScrollView.AutoScroll(currentCount - 1, strength, () =>
        {
            if (currentCount != gameMessageCount)
                ScrollGameMessageToEnd(strength);
        });
    }

    /// <summary>
    /// gameMessageCount is read again on each pass, so nulls inserted while moving extend the loop.
    /// </summary>
    void InitGameMessage()
    {
        for (int i = 0; i < gameMessageCount; i++)
            _gameMessageScrollView.MoveTo(i);

        _gameMessageScrollView.ResetPosition();

        ScrollGameMessageToEnd();
    }
}
