/// <summary>
/// Values are explicit, 0 to 3. Control is the default when unset.
/// </summary>
public enum MegaPunchType
{
	Control		= 0,	// 메가펀치는 선계산이지만 되는 스킬
	NonControl	= 1,	// 도중에 조종되지 않는 메가펀치
	Buff		= 2,	// 버프
	NonControlCombo = 3,	// 도중에 조종되지 않는 콤보 메가펀치
	NONCONTROL_COMBO = 4,
}
