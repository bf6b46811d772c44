/*
 * Shows the social match preview. Init activates the panel and the opponent comparison, sets the
 * stamina label to SocialMatchRequireAp, and animates the friend-point counter from 0 to
 * SocialMatchFriendPointMaxValue. UpdateUI ignores search states.
 */
using UnityEngine;

using Champion.UI;

public class SocialMatchPreview : MonoBehaviour, IMatchPreview
{
	[SerializeField] private OpponentCompare _opponentCompare = null;

	[SerializeField] private UILabelHelper _staminaCost = null;

	[SerializeField] private UIScoringNaturalNumber _friendPoint = null;

	public void Init()
	{
		gameObject.SetActive(true);

		if (_opponentCompare != null)
		{
			_opponentCompare.Init();
		}

		InitUI();
	}

	public void Close()
	{
		gameObject.SetActive(false);

		if (_opponentCompare != null)
		{
			_opponentCompare.Close();
		}
	}

	public void UpdateUI(OpponentSearchState searchState)
	{
	}

	private void InitUI()
	{
		// _staminaCost has no null check, so it must be assigned.
		_staminaCost.DoRefresh(MonoSingleton<Constants>.instance.SocialMatchRequireAp);

		if (_friendPoint != null)
		{
			_friendPoint.Init(0);
			_friendPoint.Play((long)MonoSingleton<Constants>.instance.SocialMatchFriendPointMaxValue, 0.8f);
		}
	}
}
