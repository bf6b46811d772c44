/*
 * Replay action kinds, numbered in declaration order from IDLE = 0 to WAKE_UP_COMPLETED = 38. A
 * value kept as a number changes meaning if a member is inserted before it.
 */
namespace Evdebex.Replay
{
	public enum ACTION_TYPE
	{
		IDLE,
		ATTACK,
		CUSTOM_ATTACK,
		SKILL,
		BLOCK,
		EVADE,
		MEGAPUNCH,
		MEGAPUNCH_END,
		BUFF,
		GROGGY,
		GROGGY_END,
		CLINCH,
		DOWN,
		WAKE_UP,
		BREAK_TIME_SELECTION,
		BREAK_TIME_PASS,
		GAME_ROUND_END,
		GAME_RESULT,
		HIT,
		ATTACK_RESULT,
		SYNC_STAT,
		ROUNDEND,
		ATTACK_MEGAPUNCH,
		DOWN_WAKEUP,
		HIT_ATTACK_EVADE,
		BEGIN_COUNT_DOWN,
		BREAK_TIME,
		BREAK_TIME_SELECT,
		GUARD,
		GroggyEnd,
		GroggyStart,
		HALF_BONUS,
		HIT_ATTACK_NORMAL,
		HIT_ATTACK_TWIST,
		MOVING,
		ROUND_END,
		SKILL_ATTACK,
		TARGET_SKILL,
		WAKE_UP_COMPLETED,
	}
}
