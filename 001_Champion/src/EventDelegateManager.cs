/*
 * Keeps two registries of event listeners keyed by EventExecuteID, one of GameObjects and one of
 * handler objects, and dispatches an event to both. Execute first sends the event through Unity's
 * ExecuteEvents to each registered GameObject that can handle T. It then casts each registered
 * handler to T and calls the functor directly, skipping handlers of other types and discarding
 * exceptions the functor throws. GameObject lists accept duplicates while handler lists reject
 * them. Keys stay registered after their lists empty, so Contains stays true for an ID once any
 * listener was added.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;


public class EventDelegateManager : MonoSingleton<EventDelegateManager>
{
    private Dictionary<EventExecuteID, List<GameObject>> eventDelegateMgr = new Dictionary<EventExecuteID, List<GameObject>>();
    /// <summary>
    /// Maps EventExecuteID to a List&lt;IEventSystemHandler&gt;; kept apart from the GameObject
    /// registry.
    /// </summary>
    private Hashtable listenerTable = new Hashtable();

    #region GameObject Listener
    public bool AddListener(EventExecuteID executeId, GameObject listener)
    {
        if(listener == null)
        {
            return false;
        }

        if (!eventDelegateMgr.ContainsKey(executeId))
        {
            eventDelegateMgr.Add(executeId, new List<GameObject>());
        }
        // Duplicates are not checked, so a GameObject added twice receives the event twice.
        eventDelegateMgr[executeId].Add(listener);
        return true;
    }

    #endregion

    #region IEventSystemHandler Listener
    public bool AddListener(EventExecuteID executeId, IEventSystemHandler listener)
    {
        if (listener == null)
        {
            return false;
        }

        if (!listenerTable.ContainsKey(executeId))
        {
            listenerTable.Add(executeId, new List<IEventSystemHandler>());
        }
        List<IEventSystemHandler> list = listenerTable[executeId] as List<IEventSystemHandler>;
        // A handler already registered for this ID is refused and the method returns false.
        if (list.Contains(listener))
        {
            return false;
        }
        list.Add(listener);
        return true;
    }
    #endregion

    public bool DetachListener(EventExecuteID executeId, GameObject listener)
    {
        if (!eventDelegateMgr.ContainsKey(executeId))
        {
            return false;
        }

        List<GameObject> listeners = eventDelegateMgr[executeId];
        if (listeners == null || !listeners.Contains(listener))
        {
            return false;
        }
        // Remove drops only the first occurrence of a GameObject that was added more than once.
        return listeners.Remove(listener);
    }

    public bool DetachListener(EventExecuteID executeId, IEventSystemHandler listener)
    {
        if (!listenerTable.ContainsKey(executeId))
        {
            return false;
        }

        List<IEventSystemHandler> list = listenerTable[executeId] as List<IEventSystemHandler>;
        if (list == null || !list.Contains(listener))
        {
            return false;
        }
        return list.Remove(listener);
    }

    public bool Contains(EventExecuteID executeId)
    {
        return eventDelegateMgr.ContainsKey(executeId) || listenerTable.ContainsKey(executeId);
    }

    public void Execute<T>(EventExecuteID executeId, BaseEventData eventData, ExecuteEvents.EventFunction<T> functor)
        where T : IEventSystemHandler
    {
        if (eventDelegateMgr.ContainsKey(executeId))
        {
            List<GameObject> listeners = eventDelegateMgr[executeId];
            // An existing but empty GameObject list returns here, so handlers registered for the
            // same ID are not reached either.
            if (listeners == null || listeners.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < listeners.Count; i++)
            {
                if (ExecuteEvents.CanHandleEvent<T>(listeners[i]))
                {
                    ExecuteEvents.Execute(listeners[i], eventData, functor);
                }
            }
        }

        if (listenerTable.ContainsKey(executeId))
        {
            List<IEventSystemHandler> list = listenerTable[executeId] as List<IEventSystemHandler>;
            for (int i = 0; i < list.Count; i++)
            {
                T h;
                try
                {
                    // A handler that is not a T fails the cast and is skipped.
                    h = (T)list[i];
                }
                catch (Exception)
                {
                    continue;
                }
                
                try
                {
                    // Exceptions from the functor are swallowed, so the remaining handlers still
                    // run.
                    functor(h, eventData);
                }
                catch(Exception)
                {

                }
            }
        }
    }

    /// <summary>
    /// Both registries are left as they are on reset.
    /// </summary>
    public override void OnReset()
    {
    }
}
