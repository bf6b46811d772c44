using TelteRex.LitJson;

/// <summary>
/// Rewarded-ad requests: the ad unit names of AdTable, and the ad id added to a request that
/// claims an ad's reward.
/// </summary>
public static class AdService
{
	public static class AdType
	{
		public const string InstantRecovery = "InstantRecovery";
		public const string LeagueSearch = "LeagueSearch";
		public const string MissionBonus = "MissionBonus";
	}

	/// <summary>A null adId (no ad watched) adds nothing.</summary>
	public static void Set(JsonData request, int? adId)
	{
		if (request != null && adId.HasValue)
			request["AD_ID"] = adId.Value;
	}
}
