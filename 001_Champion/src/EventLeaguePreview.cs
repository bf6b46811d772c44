/*
 * Shows the event-league match preview for the NPC selected in Npc. Init activates the panel and
 * fills the group, stage, stamina and opponent labels from EventLeagueManager and the string
 * table. It then shows each reward icon with a marker for rewards already in the inventory.
 * UpdateUI does nothing, so search states don't change this panel.
 */
using System.Collections.Generic;

using UnityEngine;

using Champion.UI;
using Evdebex.Xml;
using Evdebex.MatchRound;
using Evdebex.StringTable;

using TelteRex;

public class EventLeaguePreview : MonoBehaviour, IMatchPreview
{
	[SerializeField] UILabel _groupName = null;

	[SerializeField] UILabel _stageName = null;

	[SerializeField] UILabelHelper _stamina = null;

	[SerializeField] UILabel _opponentInfo = null;

	[SerializeField] UITexture[] _rewardIcons = null;

	[SerializeField] UISprite[] _existItems = null;

	public void Init()
	{
		gameObject.SetActive(true);
		InitUI();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void UpdateUI(OpponentSearchState searchState)
	{
	}

	private void InitUI()
	{
		// Without a selected NPC, the labels and icons keep whatever they showed before.
		NpcCharacterData npc = MonoSingleton<Npc>.instance.selected;
		if (npc == null)
		{
			return;
		}

		if (_groupName != null)
		{
			_groupName.text = BaseTable<LangId, Dictionary<string, string>,
				StringContainer, StringTable>.Instance.Format("Scene_EventNpcSelect_GroupName",
				MonoSingleton<EventLeagueManager>.instance.difficultyName, MonoSingleton<EventLeagueManager>.instance.eventLeagueName);
		}

		if (_stageName != null)
		{
			_stageName.text = BaseTable<LangId, Dictionary<string, string>,
				StringContainer, StringTable>.Instance.Format("Scene_EventNpcSelect_StageName", MonoSingleton<EventLeagueManager>.instance.remainTimeString);
		}

		if (_stamina != null)
		{
			_stamina.DoRefresh(MonoSingleton<EventLeagueManager>.instance.currRequireAP);
		}

		if (_opponentInfo != null)
		{
			// The opponent text key is built from the NPC id, for example npcID 5 gives
			// "Scene_EventLeagueMatchReady_NpcInfo_5".
			string stringId = string.Format("Scene_EventLeagueMatchReady_NpcInfo_{0}", npc.npcID);
			_opponentInfo.text = BaseTable<LangId, Dictionary<string, string>,
				StringContainer, StringTable>.Instance.GetItem(stringId);
		}

		List<MatchRewardItemGroup> rewards = BaseTable<int, MatchRewardGroup, MatchRewardContainer, MatchRewardTable>.Instance.GetAcquireReward(npc.npcID);
		if (rewards != null)
		{
			for (int i = 0; i < rewards.Count; i++)
			{
				// Rewards beyond the length of either array are skipped, and both arrays must be
				// non-null.
				if (_rewardIcons.Length > i)
				{
					UITextureExtension.Set(_rewardIcons[i], rewards[i].ToRewardItem());
				}

				if (_existItems.Length > i)
				{
					_existItems[i].cachedGameObject.SetActive((MaldivesInventory.Find(rewards[i].RewardID) != null) ? true : false);
				}
			}
		}
	}

	/// <summary>
	/// Returns the 1-based position of npcID in stages, or 1 when it isn't found. For example, {10,
	/// 20, 30} with npcID 20 gives 2, and npcID 40 gives 1.
	/// </summary>
	private int GetStageIndex(int[] stages, int npcID)
	{
		for (int i = 0; i < stages.Length; i++)
		{
			if (stages[i] == npcID)
			{
				return i + 1;
			}
		}
		return 1;
	}

	public void OnHelpBtnClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.EventLeague);
	}
}
