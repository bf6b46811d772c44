/*
 * Shows one event's icon and remaining time in the event popup and reports back when the event
 * expires. Init stores the event and the expiry callback and starts the icon download. The
 * countdown coroutine starts only from the download callback or an explicit OnRemainTimerStart
 * call, and it stops when the object is disabled.
 */
using Evdebex.Event;
using TelteRex;
using System;
using System.Collections;
using UnityEngine;
using StringTable = Evdebex.StringTable.StringTable;

public class UIGameEventSlot : MonoBehaviour
{
    [SerializeField]
    private UITexture _icon;
    [SerializeField]
    private UILabel _time;
    private InGameEventInfo _eventInfo;
    private Coroutine _remainTimer;
    private onCallFunc _finishFunction;
    private float _refreshTime = 1f;

    public InGameEventInfo Data
    {
        get
        {
            return _eventInfo;
        }
    }

    public void Init(InGameEventInfo info, onCallFunc expireAction)
    {
        _eventInfo = info;
        _finishFunction = expireAction;

        _refreshTime = MonoSingleton<Constants>.instance._gameEventRefreshTime;

        SetUIData();
    }

    /// <summary>
    /// The handle check keeps a second countdown from starting; OnDisable clears the handle so a
    /// later start can run.
    /// </summary>
    public void OnRemainTimerStart()
    {
        if(_remainTimer == null)
        {
            _remainTimer = StartCoroutine("OnUpdateTimer");
        }
    }

    private void OnDisable()
    {
        if(_remainTimer != null)
        {
            StopCoroutine("OnUpdateTimer");
            _remainTimer = null;
        }
    }

    private void SetUIData()
    {
        if (_eventInfo == null || _icon == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(_eventInfo.EventImageUrl))
        {
            _icon.DownloadTextureEncrypt(this, _eventInfo.EventImageUrl, OnTextureComplete);
        }
    }

    /// <summary>
    /// Starts the countdown whether or not the download succeeded; only a successful texture gets
    /// clamped wrapping.
    /// </summary>
    public void OnTextureComplete(MaldivesResult result,Texture2D downloadedTexture)
    {
        OnRemainTimerStart();

        if (!result.isSuccess)
        {
            return;
        }
        _icon.mainTexture.wrapMode = TextureWrapMode.Clamp;
    }

    /// <summary>
    /// Shows a tooltip with the event description and the remaining time as measured when the slot
    /// is pressed.
    /// </summary>
    public void OnSlotPress()
    {
        if (_eventInfo == null)
        {
            return;
        }
        TimeSpan time = _eventInfo.GetRemainTime();
        UIEventToolTip.OnTooltipStart(this.gameObject, _eventInfo.EventDesc, time);
    }

    public void OnSlotRelease()
    {
        UIEventToolTip.OnTooltipEnd();
    }

    /// <summary>
    /// Invokes the expiry callback once and then ends.
    /// </summary>
    IEnumerator OnUpdateTimer()
    {
        if (_eventInfo == null)
        {
            yield return null;
        }
        while(true)
        {
            if (Data.IsExpired())
            {
                if(_finishFunction != null)
                {
                    _finishFunction(this.Data);
                }
                yield break;
            }
            TimeSpan time = _eventInfo.GetRemainTime();

            if (_time != null)
            {
                _time.text = StringTable.Instance.GetDoubleRemainTimeString(time);
            }

            // With more than an hour left, waits TotalSeconds % 60 seconds, so 3725.5 remaining
            // gives 5.5; otherwise the label refreshes every second.
            float refreshTime = time.TotalSeconds > 3600 ? (float)(time.TotalSeconds) % 60 : 1f;
            yield return new WaitForSeconds(refreshTime);
        }
    }

    /// <summary>
    /// Callback signature used to hand the expired event back to its owner.
    /// </summary>
    public delegate void onCallFunc(InGameEventInfo eventInfo);
}
