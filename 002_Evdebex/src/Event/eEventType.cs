/*
 * Lists the event kinds as members with implicit values that count up from zero in declaration
 * order.
 */
namespace Evdebex.Event
{
	public enum eEventType
	{
		/// <summary>
		/// INVALID_EVENT is 0, so an eEventType left unassigned holds it.
		/// </summary>
		INVALID_EVENT,
		ARCADE_GOLD_RATE,
		ARCADE_EXP_RATE,
		SURVIVAL_GOLD_RATE,
		SURVIVAL_EXP_RATE,
		CHAMPION_LEAGUE_GOLD_RATE,
		CHAMPION_LEAGUE_EXP_RATE,
		GLOVE_UPGRADE_RATE_POWER_JAB,
		GLOVE_UPGRADE_RATE_POWER_HOOK,
		GLOVE_UPGRADE_RATE_UPPERCUT,
		GLOVE_UPGRADE_RATE_HP,
		GLOVE_UPGRADE_RATE_MEGAPUNCH,
		STAMINA_FREE_ARCADE_MATCH,
		STAMINA_FREE_CHAMPION_LEAGUE,
		STAMINA_FREE_REVENGE_MATCH,
		STAMINA_FREE_SURVIVAL_MATCH,
		STAMINA_FREE_RANKER_MATCH,
		TRAINING_TIME_RATE,
		COACH_EMPLOY_DISCOUNT_RATE,
		ALBA_GOLD_RATE,
		ALBA_TIME_RATE,
		SKILL_UPGRADE_TIME_RATE,
		DOUBLE_AP_AP,
		FEVER_TIME,
		FORTUNE_COOKIE,
		FRIEND_CHALLENGER,
		LUCKY_MODE,
		/// <summary>
		/// NONE is separate from INVALID_EVENT and has value 27; adding a member above it changes
		/// that value.
		/// </summary>
		NONE,
		PLAY_100,
		PLAY_300,
		TRIPLE_AP_AP,
		WANTED,
		WANTED_NPC_SCORE,
	}
}
