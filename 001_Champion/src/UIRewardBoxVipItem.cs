/*
 * Shows one VIP reward. The VipData for vipid from the VIP table goes to the sponsor panel at
 * Normal grade, and count goes to the count label.
 */
using Champion.UI.Sponsor;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;

public class UIRewardBoxVipItem : MonoBehaviour
{
	[SerializeField]
    UISponsorInfo sponsorInfo;
    [SerializeField]
    UILabelHelper _count;

    public void Init(int vipid, int count)
    {
        VipData data = BaseTable<int, VipData, VipContainer, VipTable>.Items[vipid];
        if (sponsorInfo != null)
        {
            sponsorInfo.Set(data, VipGradeType.Normal);
        }
        if (_count != null)
            _count.DoRefresh(count);
    }
}
