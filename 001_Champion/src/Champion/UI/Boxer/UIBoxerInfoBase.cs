/*
 * Base for boxer info views: it holds opponent data that subclasses fill in and passes that data's
 * VIP info to an optional sponsor widget.
 */
using UnityEngine;

namespace Champion.UI.Boxer
{
    public class UIBoxerInfoBase : MonoBehaviour
    {
        [SerializeField] protected UIBoxerInfoSponsor sponsor;

        protected stOpponentData _opponentData;

        protected void Set(Evdebex.Vip.VipInfo sponsorInfo)
        {
            if (sponsor != null)
            {
                // The member index comparison marks whether this boxer is the local player; the
                // sponsor widget keeps that flag for its VIP tooltip.
                var isPlayer = (_opponentData.memberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
                sponsor.Set(sponsorInfo, isPlayer);
            }
        }

        protected virtual void InitPreview()
        {
            Set(_opponentData.vipInfo);
        }
        
        
        public virtual void InitUserData(Evdebex.MatchRound.MatchType matchType)
        {
        }
    }
}
