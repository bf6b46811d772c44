/*
 * Singleton that polls the server for system messages and queues them for display. Once
 * MaldivesCore is available, Update starts the Collect coroutine a single time; each loop requests
 * messages using the normal and emergency check times, puts emergency messages at the front and
 * composable normal messages at the back of one linked list, then moves each check time past the
 * last message received. PopMessage hands out messages from the front unless receiving is paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Maldives_PH2;
using Evdebex.SystemMessage;
using TelteRex;
using Evdebex;

public class SystemMessageManager : MonoSingleton<SystemMessageManager> {
	bool start = false;
    float RefreshSeconds => Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetSystemMessageRefreshSecs();
    /// <summary>
    /// Both check times start three minutes in the past, so the first poll can pick up recent
    /// messages.
    /// </summary>
    DateTime _normalMsgCheckTime = DateTime.UtcNow.AddMinutes(-3);
	DateTime _emergencyMsgCheckTime = DateTime.UtcNow.AddMinutes(-3);

	LinkedList<SystemMessage> _messageList = new LinkedList<SystemMessage>();
	public bool receivePause { get; set; }
	public int messageCount { get => _messageList.Count; }
    /// <summary>
    /// Gives the configured last-expire seconds only when the queue is empty, and 0 while messages
    /// are waiting.
    /// </summary>
    public float lastExpireSecs { get => 0 == messageCount ? MonoSingleton<Constants>.instance.systemMessageLastExpireSecs : 0; }

    public override void Init()
    {
        base.Init();
		receivePause = false;
    }

    void Update()
    {
		if (MaldivesCore.Available && start == false) {
			StartCoroutine(Collect());
			start = true;
		}
    }

    IEnumerator Collect()
    {
        // The delay is read once, so later changes to the refresh setting do not affect a loop
        // that is already running.
        var delay = new WaitForSeconds(RefreshSeconds);
        while (true)
        {
			SystemMessageService.GetSystemMessageList(_normalMsgCheckTime, _emergencyMsgCheckTime, (result, normalList, emergencyList) =>
            {
                if (result.isSuccess)
                {
					if (null != emergencyList && 0 < emergencyList.Count)
					{
						for(int i=0; i<emergencyList.Count; i++)
                        {
							// Adding each one at the front reverses the batch, so the last
							// emergency message in the response is popped first; emergency
							// messages are queued without ComposeMessage.
							_messageList.AddFirst(emergencyList[i]);
                        }
						// The next request starts one second after the last item's sendDate, so
						// list order from the server decides which time is kept.
						_emergencyMsgCheckTime = emergencyList[emergencyList.Count-1].sendDate.AddSeconds(1);
					}

					if(null != normalList && 0 < normalList.Count)
                    {
						for(int i=0; i<normalList.Count; i++)
                        {
							// Normal messages whose text composes to an empty string are not
							// queued, but they still count toward the check time below.
							if(normalList[i].ComposeMessage())
								_messageList.AddLast(normalList[i]);
                        }
						_normalMsgCheckTime = normalList[normalList.Count - 1].sendDate.AddSeconds(1);
                    }
                }
            });

            yield return delay;
        }
    }

	public SystemMessage PopMessage()
    {
		// Returns null both when the queue is empty and while receivePause is set; paused messages
		// stay queued.
		if (_messageList.Count == 0 || receivePause)
			return null;

		var msg = _messageList.First.Value;
		_messageList.RemoveFirst();
		return msg;
    }
    public override void OnReset()
    {
    }

}
