/*
 * Shows the knockout match preview. Init does nothing unless the current game mode is
 * KnockoutWaitMode. Otherwise it sets the toggle on, resets the reward counter, fills both
 * character panels and the ranking, shows the group, match and remaining counts from
 * KnockoutManager, and plays the first win reward. Close turns the toggle back off.
 */
using UnityEngine;

using Champion.UI;

using Evdebex.KnockOutGame;
using Evdebex.Xml;

public class KnockoutMatchPreview : MonoBehaviour, IMatchPreview
{
	[SerializeField] private UIToggle toggleDisableObject = null;
	[SerializeField] private UIKnockoutCharacterInfo playerInfo = null;
	[SerializeField] private UIKnockoutCharacterInfo enemyInfo = null;

	[SerializeField] private UIKnockoutMyRankingInfo rankingInfo = null;

	[SerializeField] private UILabelHelper remaining = null;
	[SerializeField] private UILabelHelper match = null;
	[SerializeField] private UILabelHelper group = null;

	[SerializeField] private UITexture rewardIcon = null;
	[SerializeField] private UIScoringNaturalNumber rewardValue = null;

	public void Close()
	{
		toggleDisableObject.value = false;
		gameObject.SetActive(false);
	}

	public void Init()
	{
		if(!(MonoSingleton<GameManager>.instance.curGameMode is KnockoutWaitMode))
			return;

		gameObject.SetActive(true);

		toggleDisableObject.value = true;

		rewardValue.Init(0);

		RefreshCharacterInfo();
		rankingInfo.SetMyRankingInfo(MonoSingleton<KnockoutManager>.instance.myRankingInfo);
		RefreshMatchInfo(MonoSingleton<KnockoutManager>.instance.groupIdx, MonoSingleton<KnockoutManager>.instance.OpIdx);

		RefreshReward();
	}

	private void RefreshCharacterInfo()
	{
		// Sets up GameManager.player from the knockout profile before playerInfo is given that
		// character.
		ReplayService.InitCharacter(GameManager.player, MonoSingleton<KnockoutManager>.instance.playerProfile);

		playerInfo.SetCharacterInfo(MonoSingleton<KnockoutManager>.instance.CurrentCharacterInfo, GameManager.player);

		enemyInfo.SetCharacterInfo(MonoSingleton<KnockoutManager>.instance.CurrentOpponentInfo, GameManager.enemy);
	}

	/// <summary>
	/// weekIdx receives KnockoutManager.groupIdx. Remaining is KnockoutOppoGroupCount - opIdx + 1,
	/// so a count of 5 with opIdx 2 shows 4.
	/// </summary>
	private void RefreshMatchInfo(int weekIdx, int opIdx)
	{
		group.DoRefresh(weekIdx);
		match.DoRefresh(opIdx);
		remaining.DoRefresh(MonoSingleton<Constants>.instance.KnockoutOppoGroupCount - opIdx + 1);
	}

	/// <summary>
	/// Shows only the first win reward for the current opponent index, and does nothing if the data
	/// or its reward list is null.
	/// </summary>
	private void RefreshReward()
	{
		KnockOutGameData data = BaseTable<int, KnockOutGameData, KnockOutGameContainer, KnockOutGameTable>.Instance.GetKoutData(MonoSingleton<KnockoutManager>.instance.OpIdx);
		if (data == null || data.winRewards == null)
			return;

		Evdebex.Rewards.RewardItem reward = data.winRewards[0];
		rewardIcon.Set(reward);
		rewardValue.Play(reward.VALUE, 0.8f);
	}

	public void UpdateUI(OpponentSearchState searchState)
	{
	}
}
