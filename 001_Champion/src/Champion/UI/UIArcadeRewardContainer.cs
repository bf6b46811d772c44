/*
 * Shows a list of reward items as icons that appear one by one. Set stores the rewards, sizes the
 * icon array to match, and asks the ListItemHelper for that many items. InitRewardItem fills each
 * item with its reward, records it by index and hides it. Play then schedules each recorded icon
 * to be switched on after a delay that grows by delayTerm per slot.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Evdebex.Rewards;

namespace Champion.UI
{
    public class UIArcadeRewardContainer : MonoBehaviour
    {
        [SerializeField]
        private float delayStart;
        [SerializeField]
        private float delayTerm;
        [SerializeField]
        private ListItemHelper listRewardItem;

        private List<RewardItem> Rewards;

        private int Count
        {
            // A null list counts as empty, so Set(null) asks for no items and Play does nothing.
            get { return Rewards != null ? Rewards.Count : 0;}
        }

        private UIArcadeRewardIcon[] rewardIcons;

        private RewardItem GetReward(int index)
        {
            if (Rewards != null && index < Rewards.Count)
            {
                return Rewards[index];
            }

            return null;
        }

        private UIArcadeRewardIcon GetRewardIcon(int index)
        {
            if (rewardIcons != null && index < rewardIcons.Length)
            {
                return rewardIcons[index];
            }

            return null;
        }
            
        public void Set(List<RewardItem> rewards)
        {
            Rewards = rewards;

            if (listRewardItem != null)
            {
                // The array is rebuilt on every Set so its indexes match the new list. onInit is
                // assigned before SetCount so the callback is in place for the items SetCount
                // prepares.
                rewardIcons = new UIArcadeRewardIcon[Count];
                listRewardItem.onInit = InitRewardItem;
                listRewardItem.SetCount(Count);
            }
        }

        private void InitRewardItem(GameObject go, int index)
        {
            UIArcadeRewardIcon item = go.GetComponent<UIArcadeRewardIcon>();

            // This check keeps an index beyond the current reward count from writing outside the
            // array.
            if (rewardIcons != null && index < rewardIcons.Length)
            {
                rewardIcons[index] = item;
            }

            if (item != null)
            {
                RewardItem reward = GetReward(index);
                if (reward != null)
                {
                    item.Set(reward);
                }

                // Each icon stays hidden until Play switches it on.
                item.gameObject.SetActive(false);
            }
        }

        public void Play()
        {
            float delay = delayStart;

            for (int i = 0; i < Count; i++)
            {
                UIArcadeRewardIcon icon = GetRewardIcon(i);
                if (icon != null)
                {
                    // With delayStart 0.5 and delayTerm 0.2, the icons appear at 0.5, 0.7 and 0.9
                    // seconds. The last argument, false, keeps the timer on scaled time, so time
                    // scale changes affect it.
                    DOVirtual.DelayedCall(delay, () =>
                    {
                        icon.gameObject.SetActive(true);
                    }, false);
                }

                // The delay grows even for a missing icon, so the icons after it keep their slot
                // timing.
                delay += delayTerm;
            }
        }
    }
}
