/*
 * Spawns a UICommonRewardIcon from spawnPrefab under spawnTarget and forwards a reward to it. Set
 * runs Init itself when it is called before Awake. The null check in Init keeps the icon from
 * being spawned twice.
 */
using UnityEngine;
using Evdebex.Rewards;

namespace Champion.UI
{
    public class UIArcadeRewardIcon : MonoBehaviour
    {
        [SerializeField]
        private Transform spawnTarget;
        [SerializeField]
        private GameObject spawnPrefab;

        private UICommonRewardIcon rewardItem;
        private bool initialized;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            if (rewardItem == null)
            {
                rewardItem = GameObjectUtils.AttatchObject<UICommonRewardIcon>(spawnTarget, spawnPrefab);
            }

            initialized = true;
        }

        public void Set(RewardItem reward)
        {
            if (!initialized)
            {
                Init();
            }

            if (rewardItem != null)
            {
                rewardItem.Set(reward);
            }
        }
    }
}
