/*
 * Base for a groggy state bound to one character. It holds a meter clamped to 0–1 and an active
 * timer that Update counts down by game time, stopping at zero. The meter counts as full only when
 * groggy is enabled and the value reaches the maximum. Derived states supply the state value and
 * may override the hooks, which do nothing or return false here.
 */
using Evdebex.Security;
using UnityEngine;

public abstract class GroggyStateBase : BuffObject
{
	protected static float MeterValueMin = 0f;

	protected static float MeterValueMax = 1f;

	protected Character _target;

	private ev_float _meterValue;

	public abstract GroggyState state { get; }

	protected float meterValue
	{
		get
		{
			return _meterValue;
		}
		set
		{
			_meterValue = Mathf.Clamp01(value);
		}
	}

	protected virtual ev_float stateActiveTime { get; set; }

	protected bool isActiveTime
	{
		get
		{
			return stateActiveTime > 0f;
		}
	}

	protected bool isMeterFull
	{
		get
		{
			if (!bGroggyEnable)
			{
				return false;
			}
			return meterValue >= MeterValueMax;
		}
	}

	protected ev_bool bGroggyEnable = true;

	public GroggyStateBase(Character c)
	{
		_target = c;
	}

	protected virtual GroggyState CheckState()
	{
		return GroggyState.Invalid;
	}

	public virtual void OnEnter()
	{
	}

	public virtual void OnLeave()
	{
	}

	public virtual void OnReset()
	{
	}

	public virtual void OnAttackResult(AttackResult result)
	{
	}

	public virtual void Update(GroggyStateSystem groggySystem)
	{
		if (stateActiveTime > 0f)
		{
			// Snaps to zero so isActiveTime turns false without the timer going negative.
			stateActiveTime -= GameTime.deltaTime;
			if (stateActiveTime <= 0f)
			{
				stateActiveTime = 0f;
			}
		}
	}

	public virtual bool ShouldGroggyOnDamage(AttackType attack)
	{
		return false;
	}
}
