using UnityEngine;
using System;

using Evdebex.Xml;

using TelteRex.LitJson;
using TelteRex.Core;
using MaldivesWWW = TelteRex.Core.MaldivesWWW;

#if UNITY_IOS
using UnityEngine.iOS;
#endif

namespace TelteRex
{
    public class MaldivesCS : MaldivesBase<MaldivesCS>
	{
		public delegate void OnActionResult(MaldivesResult result);
		public delegate void OnReviewResult(MaldivesResult result, Evdebex.UserData.ProfileData profileData, JsonData ack);

		#region 쿠폰
		public void SendCouponCode(string couponCode, OnActionResult result)
		{
			JsonData packet = new JsonData();
			packet["COUPON_CODE"] = couponCode;

			TelteRexController.Instance.SendPacket("Coupon/UseCoupon", packet, new MaldivesWWW.ResultListener((MaldivesResult sendResult, JsonData req, JsonData ack) =>
			{
				if (result != null)
					result.Invoke(sendResult);
			}));
		}
		#endregion 쿠폰

		#region 평점 패킷
		[Obsolete("사용하지 않는 것 같습니다.")]
		public void SendReviewPacket(JsonData extData, OnReviewResult result)
		{
			TelteRexController.Instance.SendPacket("UserData/OpenReview", extData, new MaldivesWWW.ResultListener((MaldivesResult changeResult, JsonData req, JsonData ack) =>
			{
				Evdebex.UserData.ProfileData profile = null;
				if (changeResult.isSuccess && JsonExtension.ContainsKey(ack, "IS_REVIEW"))
					MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);

				if (result != null)
					result.Invoke(changeResult, profile, ack);
			}));
		}
		#endregion
	}
}
