/*
 * Sub-match menu panel. On entry it clears the group-match selection, sets up the group-match and
 * tournament buttons, and logs the visit. A locked group match only gets the locked string id. An
 * unlocked one is first enabled according to Active, then refreshed from a server request while
 * the panel is registered with UIWaitResponse.
 */
using System.Collections.Generic;
using Champion.Game;
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using UnityEngine;
using UnityEngine.SceneManagement;
using Champion.UI;
using Evdebex.Xml;

namespace Champion.UI
{
	public class UISubMatchPanel : UIPanelActivity, IResponse
	{
		[SerializeField]
		private UICustomButton buttonGroupMatch;

		[SerializeField]
		private UIButton buttonTournament;

		[SerializeField]
		private string stringIdGroupMatchLocked;

		[SerializeField]
		private string stringIdGroupMatchUnavailable;

		public UISubMatchPanel() : base()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();

			GroupMatchSelectMode selectMode = GameManager.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
			if (selectMode != null)
			{
				selectMode.ResetSelection();
			}

			UpdateGroupMatchButtonState();
			UpdateTournamentButtonState();

			LogManager.instance.UserAction(LogBase.ActionName.SUBMATCH_BUTTON_USE);
		}

		private void UpdateGroupMatchButtonState()
		{
			if (buttonGroupMatch == null)
			{
				return;
			}

			if (!GroupMatchManager.instance.Unlocked)
			{
				buttonGroupMatch.SetDisableStringID(stringIdGroupMatchLocked);
			}
			else
			{
				buttonGroupMatch.isEnabled = GroupMatchManager.instance.Active;
				UIWaitResponse.instance.Add(this);
				// Success enables the button; failure disables it with the localized unavailable
				// text. In both cases the panel is removed from UIWaitResponse, which ends the
				// wait that started before the request.
				GroupMatchManager.instance.RequestMatchInfo((success) =>
				{
					if (success)
					{
						buttonGroupMatch.isEnabled = true;
					}
					else
					{
						string text = StringTable.Instance.GetItem(stringIdGroupMatchUnavailable);
						buttonGroupMatch.SetDisable(text);
					}
					UIWaitResponse.instance.Remove(this);
				});
			}
		}

		private void UpdateTournamentButtonState()
		{
			if (buttonTournament == null)
			{
				return;
			}

			// The button is hidden whenever tournaments are off. When shown, it is enabled only if
			// the manager is available and Use is set.
			buttonTournament.gameObject.SetActive(TournamentManager.IsTournamentOn);
			if (!TournamentManager.IsTournamentOn)
			{
				return;
			}

			buttonTournament.isEnabled = (TournamentManager.available && TournamentManager.instance.Use);
		}

		public void OnClickRecord()
		{
			GameManager.instance.Goto("DefenseRecordMode");
		}
	}
}
