/*
 * Popup that fills a UISponsorInfo panel from intent extras. A full "SPONSOR_INFO" takes
 * precedence; otherwise the sponsor is looked up from "SPONSOR_ID" and shown at "SPONSOR_GRADE",
 * which defaults to Platinum.
 */
using Champion.UI.Sponsor;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;

public class UISponsorDetailPopup :UIPopupActivity
{
    [SerializeField] private UISponsorInfo sponsorInfo;

    /// <summary>
    /// Closing needs no cleanup.
    /// </summary>
    public override void OnClose()
    {

    }

    public override void OnCreate(Intent it)
    {
        if(it.Contains("SPONSOR_INFO"))
        {
            VipInfo vip = it.GetValue<VipInfo>("SPONSOR_INFO");
            sponsorInfo.Set(vip);
        }
        else
        {
            VipData sponsor = null;
            VipGradeType grade = VipGradeType.Platinum;

            if(it.Contains("SPONSOR_ID"))
            {
                int id = it.GetValue<int>("SPONSOR_ID");
                // The id is resolved through VipTable's achievement-id lookup; with no id the
                // sponsor stays null and the panel is left empty.
                sponsor = VipTable.Instance.GetVipDataByAchvId(id);
            }

            if(it.Contains("SPONSOR_GRADE"))
            {
                VipGradeType g = it.GetValue<VipGradeType>("SPONSOR_GRADE");
                grade = g;
            }

            sponsorInfo.Set(sponsor, grade);
        }
    }
}
