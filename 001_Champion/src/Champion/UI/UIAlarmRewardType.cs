namespace Champion.UI
{
    /// <summary>An alarm on an asset counter, knowing which asset (reward type) it is about.</summary>
    public class UIAlarmRewardType : UIAlarm
    {
        public string rewardType { get; private set; }

        public void SetRewardType(string type)
        {
            rewardType = type;
        }
    }
}
