/*
 * Reads the InviteReward stored under REWARD_ITEM in the intent and shows its invite count in the
 * label.
 */
using TelteRex.Channel;
using UnityEngine;

public class UIInviteReward : MonoBehaviour
{
	[SerializeField]
	private UISprite _rewardSprite;

	[SerializeField]
	private UILabel _inviteCount;

	public void OnCreate(Intent it)
	{
		InviteReward inviteReward = it["REWARD_ITEM"] as InviteReward;
		_inviteCount.text = inviteReward.inviteCount.ToString();
	}
}
