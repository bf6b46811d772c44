namespace TelteRex.Channel
{
    /// <summary>One reward given for inviting friends: its reward type code, amount and game item.</summary>
    public interface IInviteReward
    {
        string rewardType { get; }
        int amount { get; }
        int gameitemId { get; }
    }
}
