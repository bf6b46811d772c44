namespace Evdebex.Replay
{
	public enum ACTION_TYPE
	{
		/// <summary>
		/// IDLE is 0 and every code follows by position, so appending keeps recorded replays
		/// readable.
		/// </summary>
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
	}
}
