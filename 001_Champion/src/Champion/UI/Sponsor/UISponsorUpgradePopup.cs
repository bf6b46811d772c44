/*
 * Popup shown after a sponsor upgrade. It reads the sponsor id and grade from its intent, fills
 * the sponsor info for that grade, writes the grade's execution chance and brand name into the
 * description label, and can close itself after a delay.
 */
namespace Champion.UI.Sponsor
{
	using Evdebex.Vip;
	using Evdebex;
	using TelteRex;
	using UnityEngine;


	public class UISponsorUpgradePopup : UIPopupActivity
	{
		[SerializeField]
		private UISponsorInfo infoUI;

        [SerializeField]
        private UILabelHelper labelOptionDesc;

		[SerializeField]
		private float autoCloseDelay = 0;

		#region Overrides
		public override void OnCreate(Intent it)
		{
			// With a null intent, the sponsor stays null and the grade stays 0, and both are still
			// passed to the info UI.
			VipInfo sponsorInfo = null;

			VipGradeType grade = 0;
			if (it != null)
			{
				int sponsorId = it.GetValue<int>("SponsorId");
				grade = it.GetValue<VipGradeType>("SponsorGrade");
				sponsorInfo = VipManager.instance.GetVipInfo(sponsorId);
			}

			if (infoUI != null)
			{
				infoUI.Set(sponsorInfo);
				infoUI.SetGrade(grade);
			}

            if(labelOptionDesc != null)
            {
                // Each level of the lookup is null-checked, so any missing piece leaves the chance
                // at 0. A missing sponsor also gives an empty brand name.
                int executionChance = 0;
                if(sponsorInfo != null)
                {
                    if(sponsorInfo.data != null)
                    {
                        VipOptionData voptData = sponsorInfo.data.GetOptionData(grade);
                        if (voptData != null)
                        {
                            executionChance = voptData.executionChance;
                        }
                    }
                }
                string brandName = sponsorInfo != null ? VipManager.instance.GetBrandName(sponsorInfo.Vip_ID) : string.Empty;
                labelOptionDesc.DoRefresh(executionChance, brandName);
            }

			// A delay of 0 or less turns auto-close off. Otherwise OnCancel is invoked by name
			// after that many seconds.
			if (autoCloseDelay > 0)
			{
				Invoke ("OnCancel", autoCloseDelay);
			}
		}

		public override void OnClose()
		{}
		#endregion
	}
}
