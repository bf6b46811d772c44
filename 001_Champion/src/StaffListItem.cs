/*
 * Shows one staff entry in a list. Init fills the name, icon and new-badge and keeps the click
 * callback. Refresh then reads the player's staff record from StaffManager to set the lock, bonus,
 * unlock effect and remaining-time display. While a hire is live, UpdateTime redraws the countdown
 * every second and calls Refresh again on expiry, which hides the timer. The hire and extend
 * sounds come from comparing the previous record with the new one, so Refresh should be called
 * again each time the staff state changes.
 */
using System;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Shop;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex.Util;
using System.Collections;

public class StaffListItem : MonoBehaviour
{
    public delegate void OnClickItem(StaffProductItem item);

    [SerializeField]
    UILabelHelper nameLabel;
    [SerializeField]
    GameObject selectObject;
    [SerializeField]
    GameObject lockObject;
    [SerializeField]
    GameObject bonusObject;
    [SerializeField]
    GameObject remainTimeObject;
    [SerializeField]
    UILabelHelper remainTimeLabel;
    [SerializeField]
    UITexture iconTexture;
    [SerializeField]
    UINotificationIcon newIcon;
    [SerializeField]
    GameObject unlockFx;

    [SerializeField]
    string hireAudioId;
    [SerializeField]
    float hireAudioDelay;

    [SerializeField]
    string extendAudioId;
    [SerializeField]
    float extendAudioDelay;

    StaffProductItem item;
    StaffInfo info;

    OnClickItem onClick;

    public void Init(StaffProductItem item, OnClickItem onClick)
    {
        this.item = item;

        nameLabel.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.StaffName));

        iconTexture.SetTexture(item.IconImg);

        newIcon.Format(item.StaffID);
        this.onClick = onClick;

        // Marking the timer visible before the first Refresh stops an already hired staff from
        // playing the hire sound when the list is built.
        remainTimeObject.SetActive(true);

        Refresh();
    }


    public void Refresh()
    {
        // Stops the running countdown so repeated refreshes never leave two timers updating the
        // label.
        StopAllCoroutines();

        // MaxValue makes the extend check below false when there was no earlier record, so a first
        // hire can only trigger the hire sound.
        DateTime oldExpireTime = DateTime.MaxValue;

        if (info != null)
        {
            oldExpireTime = info.expired_datetime;
        }

        info = MonoSingleton<StaffManager>.instance.GetPlayerStaffOfType(item.StaffOptionType);
        
        lockObject.SetActive(!MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeUnlocked(item.StaffOptionType));
        bonusObject.SetActive(MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeBonus(item.StaffOptionType));

        newIcon.Refresh();
        
        // The effect shows once per staff ID: it is marked checked here, so later refreshes turn
        // it off.
        if (!MonoSingleton<StaffManager>.instance.IsStaffChecked(item.StaffID) && MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeUnlocked(item.StaffOptionType))
        {
            unlockFx.SetActive(true);
            MonoSingleton<StaffManager>.instance.SetStaffAsChecked(item.StaffID);
        }
        else
        {
            unlockFx.SetActive(false);
        }
                        
        if ( info == null || CommonUtil.IsExpired(info.expired_datetime) )
        {
            remainTimeObject.SetActive(false);
            return;
        }
        
        // A hidden timer means there was no live hire before, so a live one now counts as a new
        // hire. Otherwise a later expiry, for example 10:00 before and 12:00 now, counts as an
        // extension.
        if (!remainTimeObject.activeSelf)
        {
            AudioListener audioListener = AudioController.GetCurrentAudioListener();

            AudioController.Play(hireAudioId, audioListener.transform, 1.0f, hireAudioDelay);
        }
        else if (oldExpireTime < info.expired_datetime)
        {
            AudioListener audioListener = AudioController.GetCurrentAudioListener();

            AudioController.Play(extendAudioId, audioListener.transform, 1.0f, extendAudioDelay);
        }

        remainTimeObject.SetActive(true);
        StartCoroutine(UpdateTime());        
    }

    public void SetSelectOverlay(StaffProductItem item)
    {
        selectObject.SetActive(this.item.StaffID == item.StaffID);
    }

    IEnumerator UpdateTime()
    {
        while (!CommonUtil.IsExpired(info.expired_datetime))
        {
            remainTimeLabel.DoRefresh(StringTableExtension.ToString(info.expired_datetime - CommonUtil.UTCNow, 2));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
        // Reached once the hire has expired; Refresh then hides the timer and starts no new
        // countdown.
        Refresh();
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(item);
        }
    }
    
}
