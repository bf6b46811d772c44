/*
 * Keeps a static registry of every live clan notification icon, so one static Refresh call updates
 * them all. Each icon shows its sprite only when the clan reward info reports a daily, donation or
 * season reward.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

public class UIClanNotificationIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;

    private static List<UIClanNotificationIcon> list = new List<UIClanNotificationIcon>();

    private void Awake()
    {
        // The sprite starts hidden, and Refresh sets its visibility right after the icon
        // registers.
        sprite = GetComponent<UISprite>();
        sprite.enabled = false;
        list.Add(this);
        Refresh();
    }

    private void OnDestroy()
    {
        // Removal keeps destroyed icons out of the static list.
        list.Remove(this);
    }

    public static void Refresh()
    {
        var cm = ClanManager.instance;
        var info = cm.clanRewardInfo;

        // When the reward info is null, the icons are left as they are.
        foreach (UIClanNotificationIcon icon in list)
        {
            if (cm != null && info != null && icon.sprite != null)
            {
                icon.sprite.enabled = info.HasDailyReward || info.HasDonationReward || info.HasSeasonReward ? true : false;
            }
        }
    }
}
