using Evdebex;
using UnityEngine;

/// <summary>
/// 리그 1단계 강화 업데이트를 위해 사용된 모드입니다. 원본 filterSearchMode입니다.
/// </summary>
public class LeagueUpdateMode : GameMode
{
	/// <summary>
	/// Shows both fighters and allows pausing. No toast is shown on entry.
	/// </summary>
	public LeagueUpdateMode() : base(GameType.LeagueUpdateMode) { }

	/// <summary>
	///  전투 파트 NPC 플레이어 활성화 여부
	/// </summary>
	public override bool isShowEnemy { get { return true; } }

	/// <summary>
	///  전투 파트 PC 플레이어 활성화 여부
	/// </summary>
	public override bool isShowPlayer
	{
		get
		{
			return true;
		}
	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	public override bool showToastOnEnterMode
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Initialization runs after the base entry, which applies ShowBoxers again and the camera of
	/// this mode.
	/// </summary>
	public override void OnEnterMode()
	{
		base.OnEnterMode();
		Initialization();
	}
}
