/*
 * Shows the betting popup for one tournament match. OnCreate reads the bet target, match info and
 * the player's bet data from the intent. It then fills the player rows, graphs and selections, and
 * switches the render views, in that order. Betting status is read live from TournamentManager.
 * When no status is loaded yet, the popup subscribes UpdateBettingGraphs to OnBettingStatusChange
 * and requests the status, and OnClose removes that handler. Only the graphs are refreshed when
 * the status arrives. Profile clicks are forwarded by method name to the current panel.
 */
using System;

using UnityEngine;

using Champion.Util;
using Champion.Game;
using Champion.UI.Boxer;
using Champion.UI.Tournament;

using Evdebex.MatchRound;
using Evdebex.Tournament;


namespace Champion.UI
{
	public class UITournamentBettingPopup : UIPopupActivity
	{
		[SerializeField]
		private UITournamentBettingPopup.BettingPlayerData[] players;
		
		[SerializeField]
		private UIBettingGraphItem[] bettingGraphs;

		[SerializeField]
		private UIBettingSelectItem[] bettingSelections;


		/// <summary>
		/// The PlayerType the popup was opened for; it is matched against each row's bettingTarget
		/// and each render view's enum name.
		/// </summary>
		private PlayerType bettingTarget;
		private TournamentMatchInfo matchInfo;
		private PlayerBettingData bettingInfo;


		/// <summary>
		/// Read through on every access, so graphs refreshed after a status change see the newly
		/// loaded data.
		/// </summary>
		private TournamentBetData bettingStatus { get { return TournamentManager.instance.BettingStatus; } }


		public override void OnCreate(Intent it)
		{
			// With a null intent all three fields keep their defaults.
			if (it != null)
			{
				bettingTarget	= it.GetValue<PlayerType>("PlayerType");
				matchInfo		= it.GetValue<TournamentMatchInfo>("MatchInfo");
				bettingInfo		= it.GetValue<PlayerBettingData>("BettingInfo");
			}
			
			InitPlayer();
			UpdateBettingGraphs();
			InitBettingSelections();
			SelectRenderCamera();

			// The handler is added only in this case; without a loaded status, the graphs and
			// selections above were given null.
			if (TournamentManager.instance.BettingStatus == null)
			{
				TournamentManager.instance.OnBettingStatusChange += this.UpdateBettingGraphs;
				TournamentManager.instance.RequestBettingStatus();
			}
		}

		

		private void UpdateBettingGraphs()
		{
			foreach (var graph in bettingGraphs)
			{
				// Missing or inactive graphs are skipped, and they are skipped again on later
				// status changes.
				if (graph == null || !graph.gameObject.activeInHierarchy)
				{
					continue;
				}

				graph.Set(bettingStatus);
			}
		}
		private void InitBettingSelections()
		{
			foreach (var selection in bettingSelections)
			{
				if (selection == null || !selection.gameObject.activeInHierarchy)
				{
					continue;
				}

				selection.Set(matchInfo, bettingInfo, bettingStatus);
			}
		}

		private void InitPlayer()
		{
			foreach (var player in players)
			{
				if (player == null)
				{
					continue;
				}

				// Every row's toggle is set, on for the matching row and off for the rest, but
				// only the matching row gets its user data initialised.
				bool isSelected = (player.bettingTarget == bettingTarget);

				if (player.toggleSelect != null)
				{
					player.toggleSelect.value = isSelected;
				}

				if (isSelected == false)
				{
					continue;
				}

				if (player.playerInfo != null)
				{
					player.playerInfo.InitUserData(MatchType.BETTING);
				}
			}
		}

		private void SelectRenderCamera()
		{
			// Every PlayerType except None is visited. If the target is None, every view is
			// switched off.
			var values = EnumUtil<PlayerType>.Instance.EnumValues;
			foreach (var playerType in values)
			{
				if (playerType == PlayerType.None)
				{
					continue;
				}

				bool isSelect = playerType == bettingTarget;

				RenderTextureHelper.SetActive(playerType.ToString(), isSelect);
			}
		}

		
		public void OnClickProfileLeft()
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClickProfileLeft");
		}
		public void OnClickProfileRight()
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClickProfileRight");
		}

		
		public override void OnClose()
		{
			// Removing a handler that was never added, because status already existed at create
			// time, has no effect on the event.
			if (TournamentManager.available)
			{
				TournamentManager.instance.OnBettingStatusChange -= this.UpdateBettingGraphs;
			}
		}


		/// <summary>
		/// One inspector-configured row pairing a PlayerType with its toggle and boxer info view.
		/// </summary>
		[System.Serializable]
		protected class BettingPlayerData
		{
			public PlayerType bettingTarget;
			public UIToggle toggleSelect;
			public UIBoxerInfoBase playerInfo;
		}
	}
}
