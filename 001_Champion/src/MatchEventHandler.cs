using UnityEngine.EventSystems;

/// <summary>
///  대전과 관련된 이벤트를 통지.
/// </summary>
public interface MatchEventHandler : IEventSystemHandler
{
	/// <summary>
	/// Extends IEventSystemHandler, so ExecuteEvents can notify implementers of match start and
	/// end.
	/// </summary>
	void OnStartGame( Evdebex.MatchRound.MatchType matchType );
	void OnEndGame();
}
