/*
 * Popup showing the current unexpected mission. OnCreate reads the mission status from
 * MatchService, looks up the matching mission rows and fills the description, reward-bonus and
 * summary labels. It then spawns an NPC 2D animation under parentObj. OnGameStart closes the popup
 * through OnOK and then runs the ON_GAME_START callback taken from the intent. GetMissionDesc is
 * static so other code can build the same text.
 */
using System.Collections.Generic;
using Evdebex;
using UnityEngine;

using Evdebex.UnexpectedMission;
using Evdebex.NpcMission;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Npc;

/// <summary>
/// 돌발 미션 정보 팝업
/// </summary>
public class UIUnexpectedMissionPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _missionDescLabel;

	[SerializeField]
	private UILabel _rewardDescLabel;

	[SerializeField]
	private UILabel _summaryLabel;

	[SerializeField]
	private GameObject parentObj;

	private OnClickAction _onGameStart = null;

	public override void OnCreate(Intent it)
	{
		// The callback is stored so OnGameStart can run it after the popup closes.
		this._onGameStart = (OnClickAction)it["ON_GAME_START"];

		UnexpectedMissionStatus unexpectedMissionStatus = MatchService.GetUnexpectedMissionStatus();
		if (unexpectedMissionStatus != null)
		{
			// The unexpected mission row is keyed by the pair (difficulty group, NPC mission
			// index), while the NPC mission row uses the index alone.
			UnexpectedMissionData unexpectedMissionData = UnexpectedMissionTable.Items[new KeyValuePair<byte, int>(unexpectedMissionStatus.DifficultGroup, unexpectedMissionStatus.NpcMission_Idx)];
			NpcMissionData npcMissionData = NpcMissionTable.Items[unexpectedMissionStatus.NpcMission_Idx];

			this._missionDescLabel.text = UIUnexpectedMissionPopup.GetMissionDesc(npcMissionData, false);

			string rewardDesc = string.Empty;
			if (unexpectedMissionData.RewardLootRate > 0f)
			{
				// Rates are bonuses over the base value and are shown as a total percentage. For
				// example, a RewardLootRate of 0.5 gives (1 + 0.5) × 100 = 150.
				rewardDesc += StringTable.Instance.Format("Popup_UnexpectedMission_RewardLoot", (int)((1f + unexpectedMissionData.RewardLootRate) * 100f));
			}
			if (unexpectedMissionData.RewardTrophyRate > 0f)
			{
				// A newline goes in only when a loot line is already present.
				if (0 < rewardDesc.Length)
				{
					rewardDesc = string.Format("{0}{1}", rewardDesc, "\n");
				}
				rewardDesc += StringTable.Instance.Format("Popup_UnexpectedMission_RewardTrophy", (int)((1f + unexpectedMissionData.RewardTrophyRate) * 100f));
			}
			this._rewardDescLabel.text = rewardDesc;

			this._summaryLabel.text = StringTable.Instance.GetItem(npcMissionData.SummaryStringID);
		}

		if (parentObj != null)
		{
			var mesh = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
			if (mesh != null)
			{
				// Mirrors the animation horizontally and enlarges it in the popup's plane.
				mesh.transform.localScale = new Vector3(10, 10, 1);
				mesh.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				var meshAni = mesh.GetComponent<Mesh2DAnimation>();
				if (meshAni != null)
				{
					meshAni.SetActiveMouth(false);
				}
			}
		} 
	}

	public void OnGameStart()
	{
		OnOK();

		if (_onGameStart != null)
		{
			_onGameStart();
		}
	}

	public override void OnClose() { }

	public override void OnCancel() { }

	public static string GetMissionDesc(NpcMissionData npcMissionData, bool isInGameString)
	{
		string descStringID = npcMissionData.DescStringID;
		if (isInGameString)
		{
			descStringID = npcMissionData.MissionInGameStringID;
		}

		NpcMissionType missionType = npcMissionData.MissionType;

		switch (missionType)
		{
			// Only MotionCoverTotalCount missions format MissionValue into the text; every other
			// type returns the string unchanged.
			case NpcMissionType.MotionCoverTotalCount:
				{
					return StringTable.Instance.Format(descStringID, npcMissionData.MissionValue);
				}
		}
		return StringTable.Instance.GetItem(descStringID);
	}
}
