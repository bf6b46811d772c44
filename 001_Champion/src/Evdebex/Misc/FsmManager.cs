namespace Evdebex.Misc
{
	/// <summary>Names of the events the fighters' FSMs are sent.</summary>
	public static class FsmManager
	{
		public static class EventNames
		{
			public const string ClinchStop = "ClinchStop";
		}
	}
}
