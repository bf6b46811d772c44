/*
 * Shows the rewards of a single achievement whose id comes from the intent's ACHIEVE_ID entry. On
 * creation it fills the reward text and a bubble message from the achievement table, then spawns
 * an NPC animation under parentObj. Closing the popup or pressing its button both try to claim the
 * achievement. The claim stops early if the achievement cannot complete, has no rewards, or the
 * gear check fails. On server success the popup closes and one reward popup is queued for each
 * returned reward.
 */
using System;
using System.Collections.Generic;
using TelteRex;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.GameItem;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// 출석부 이벤트 팝업
/// </summary>
[Obsolete("UI 정리될 때까지 사용하지 않습니다. (jdoe)")]
public class UIPresentGuidePopup : UIPopupActivity
{
    #region UI data
    [SerializeField]
    private UIResourceTexture _itemTexture;
    
    [SerializeField]
    private UILabel _bubbleLabel;

    [SerializeField]
    private UILabel _itemLabel;

    [SerializeField]
    private GameObject parentObj;
    #endregion

    /// <summary>
    /// 보상수령하는 업적 ID
    /// </summary>
    private int achieveId;


    private static AchievementService.OnAchievementComplete ccf;
    
    public override void OnCreate(Intent it)
    {
        // The cast to int throws unless the stored value is a boxed int.
        achieveId = (int)it["ACHIEVE_ID"];
        GuideItemSetting();

        if (parentObj != null)
        {
            GameObject ringGirl = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01",parentObj);
            if (ringGirl != null)
            {
                ringGirl.transform.localScale = new Vector3(9f,9f,1f);
                // A 180-degree turn about Y makes the flat 2D mesh face the other way, and the
                // mouth is then turned off.
                ringGirl.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
                Mesh2DAnimation meshAni = ringGirl.GetComponent<Mesh2DAnimation>();
                if (meshAni != null)
                {
                    meshAni.SetActiveMouth(false);
                }
            }
        }
    }
    
    public override void OnClose()
    {
        // Closing takes the same claim path as the button, so dismissing the popup still tries to
        // collect the reward.
        OnButtonClick();
    }

    public void OnButtonClick()
    {
        Achievement achieve = MonoSingleton<AchievementManager>.instance.GetAchievement(achieveId);

        if (achieve == null || achieve.canComplete == false)
        {
            return;
        }

        var rewardList = achieve.data.Rewards;
        if (rewardList == null || rewardList.Count == 0)
        {
            return;
        }
        
        // 보상 아이템이 기어인지 확인 > 기어일 경우 기어 여유공간 확인
        int totalGear = 0;
        // Counts the rewards that resolve to gear in the GEAR category. For example, two gear
        // rewards and one currency reward give totalGear = 2, which CheckGearInventory then tests;
        // a false result aborts the claim.
        for (int i = 0; i < rewardList.Count; ++i)
        {
            GearItemData gearData = GameItemTable.Instance.GetGear(rewardList[i].ID);
            if (gearData != null && gearData.category == GameItemCategory.GEAR)
            {
                totalGear += 1;
            }
        }
        
        if (UIPopupShortcut.CheckGearInventory(totalGear) == false)
        {
            return;
        }

        MonoSingleton<AchievementManager>.instance.RequestComplete(achieveId,
            delegate(MaldivesResult result, AchievementStatus complete, List<GameItemReward> rewards)
            {
                if (result.isSuccess == false)
                {
                    return;
                }

                // The popup closes first, and then each returned reward gets its own reward popup
                // inserted.
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
                for (int i = 0; i < rewards.Count; i++)
                {
                    UIPopupUtil.InsertRewardPopup(rewards[i], BaseStringTable.Instance.GetItem("Popup_RewardConfrim_Title")/*"보상 수령 완료"*/,
                        BaseStringTable.Instance.GetItem("Popup_LoseGuide_RewardGetTooltip")/*"보상을 수령하였습니다."*/);
                }
            }
        );

    }
    
    private void GuideItemSetting()
    {
        AchievementData data = AchievementTable.Instance.Get(achieveId);

        // With no table entry, both labels keep whatever text they already had.
        if(data == null)
            return;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        var rewards = data.Rewards;

        if (rewards != null && rewards.Count > 0)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                var r = rewards[i];

                string text = r.GetRewardText();

                // Rewards with no text are skipped, so they leave no blank line in the label.
                if (string.IsNullOrEmpty(text))
                    continue;

                sb.Append(text);
                sb.AppendLine();
            }
        }

        if (_itemLabel != null)
            _itemLabel.text = sb.ToString();
        
        int achievementValue = 0;
        // If parsing fails, achievementValue stays 0.
        int.TryParse(data.AchievementValue, out achievementValue);
        
        if (_bubbleLabel != null)
        {
            // The parity of AchievementValue picks the bubble key: 4 gives suffix 01 and 5 gives
            // 02. A negative odd value such as -1 gives 1 + (-1) = 0, or suffix 00, because the C#
            // remainder keeps the sign.
            int bubbleIndex = 1 + (achievementValue % 2);
            _bubbleLabel.text = BaseStringTable.Instance.Format(string.Format("Popup_LoseCheckGuide_Present_Desc_{0:00}", bubbleIndex));
        }
    }
}
