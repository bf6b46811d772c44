/*
 * Shows one number as sprites: the round's remaining time, the round number or the combo count,
 * chosen by _type. Reset sets the starting value each time the component is enabled, and
 * FixedUpdate refreshes the value. oldValue keeps the last number shown, so ProcNumber is called
 * only when the number changes.
 */
using UnityEngine;

public class UINumberSpriteUpdater : MonoBehaviour 
{
	public enum eNumberSpriteType
	{
		ROUND_LEFT_TIME,
		ROUND_NUMBER,
		COUNT_DOWN,
		COMBO_COUNT,
	};
	
	public UINumberSprite _label;
	public eNumberSpriteType _type;
	protected decimal oldValue = 0;
	
	private void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		switch(_type)
		{
		case eNumberSpriteType.COUNT_DOWN: 
			ResetCountDown();
			break;
		case eNumberSpriteType.ROUND_LEFT_TIME: 
			ResetRoundTime();
			break;
		case eNumberSpriteType.ROUND_NUMBER:
			ResetRoundNumber();
			break;
		case eNumberSpriteType.COMBO_COUNT:
			ResetComboCount();
			break;
		}
	}

	private void FixedUpdate()
	{
		switch(_type)
		{
		case eNumberSpriteType.ROUND_LEFT_TIME: RefreshRoundTime();				break;
		case eNumberSpriteType.ROUND_NUMBER:	RefreshRoundNumber();			break;
		case eNumberSpriteType.COUNT_DOWN: 		RefreshCountDown();				break;
		case eNumberSpriteType.COMBO_COUNT:		RefreshComboCount();			break;
		}
	}

	private void RefreshRoundTime()
	{
		if(!GameManager.playing)
			return;

		// During the break between rounds, this label shows the next round number instead of the
		// time. For example, currentRoundCount 2 shows "3".
		if(MonoSingleton<GameManager>.instance.curStateName.Equals("BreakTime"))
		{
			if (oldValue != (MonoSingleton<GameManager>.instance.currentRoundCount + 1))
			{
				_label.ProcNumber (string.Format ("{0}", MonoSingleton<GameManager>.instance.currentRoundCount + 1));
				oldValue = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
			}
		}
		else
		{
			if(!GameManager.rounding)
				return;

			// In practice mode the time always shows as "00".
			if(GameManager.practiceMode)
			{
				oldValue = 0;
				_label.ProcNumber(string.Format("{0:00}", oldValue));
			}
			else
			{
				if (oldValue != ((int)GameTime.leftRoundTime))
				{
					// The remaining time is truncated and padded to two digits, so 7.9 seconds
					// shows "07".
					_label.ProcNumber(string.Format("{0:00}", (int)GameTime.leftRoundTime));
					oldValue = (int)GameTime.leftRoundTime;
				}
			}

		}
	}
	
	private void ResetRoundTime()
	{
		if(GameManager.practiceMode)
		{
			oldValue = 0;
			_label.ProcNumber(string.Format("{0:00}", oldValue));
		}
		else
		{
			if(Constants.instance != null)
			{
				// Before a round starts, the label shows the configured round time, or 60 if no
				// Constants instance exists.
				oldValue = (int)Constants.instance.roundTime;
			}
			else
			{
				oldValue = 60;
			}

			_label.ProcNumber(string.Format("{0:00}", oldValue));
		}
	}

	private void RefreshCountDown()
	{

	}

	private void ResetCountDown()
	{

	}

	private void RefreshRoundNumber()
	{
		if(!MonoSingleton<GameManager>.available || !GameManager.rounding)
			return;

		int testValue = MonoSingleton<GameManager>.instance.currentRoundCount;
		if (oldValue != (testValue))
		{
			_label.ProcNumber(testValue.ToString());
			oldValue = testValue;
		}
	}
	
	private void ResetRoundNumber()
	{
		// The round number starts at 1.
		oldValue = 1;
		_label.ProcNumber(oldValue.ToString());
	}
	
	private void ResetComboCount()
	{
		if(GameManager.player != null && GameManager.player.gameResultAttribute != null)
		{
			oldValue = GameManager.player.gameResultAttribute.curComboCount;
			_label.ProcNumber(oldValue.ToString());
		}
	}
	
	private void RefreshComboCount()
	{
		int testValue = 0;
		// During a replay the combo comes from the replay mode; otherwise it comes from the
		// player's game result, and only while a round is running.
		if (MonoSingleton<GameManager>.instance.isNewReplayPlaying) {
			testValue = (MonoSingleton<GameManager>.instance.curGameMode as NewReplayMode).GetComboCount();
		} else {
			if(!MonoSingleton<GameManager>.available || !GameManager.rounding)
				return;
			testValue = GameManager.player.gameResultAttribute.curComboCount;
		}
		// A combo below 2 is not drawn, so the last shown value stays on screen.
		if(testValue < 2)
			return;

		if(oldValue != (testValue))
		{
			_label.ProcNumber(testValue.ToString());
			oldValue = testValue;
		}
	}
	
}
