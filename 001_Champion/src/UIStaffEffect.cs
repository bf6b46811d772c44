/*
 * Shows the remaining time of one staff effect, chosen by the serialized type. Refresh hides the
 * object when that staff is not active; otherwise it captures the expiry and ticks a countdown
 * every second. When the staff stops being active, it refreshes and calls onExpire if one was
 * given.
 */
using System;
using UnityEngine;
using Evdebex;
using Evdebex.Shop;
using Evdebex.Xml;
using TelteRex.Util;
using System.Collections;

public class UIStaffEffect : MonoBehaviour
{
    public delegate void OnExpire();

    [SerializeField]
    StaffOptionType type;
    [SerializeField]
    UILabelHelper labelTime;

    DateTime expireDateTime;

    OnExpire onExpire;

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void Init(OnExpire onExpire)
    {
        this.onExpire = onExpire;

        Refresh();
    }

    public void Refresh()
    {
        StopAllCoroutines();

        if (!MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(type))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        StaffInfo staffInfo = MonoSingleton<StaffManager>.instance.GetPlayerStaffOfType(type);
        // The expiry is copied once, so an extension made later shows only after another Refresh.
        expireDateTime = staffInfo.expired_datetime;

        StartCoroutine(UpdateTime());

    }

    IEnumerator UpdateTime()
    {
        while (MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(type))
        {
            labelTime.DoRefresh(StringTableExtension.ToString(expireDateTime - CommonUtil.UTCNow, 2));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
        Refresh();

        if (onExpire != null)
        {
            onExpire();
        }
    }
}
