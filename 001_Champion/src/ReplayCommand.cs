/*
 * Turns recorded replay events into live game actions: OnCallFunction looks up a handler by the
 * event's ACTION_TYPE and passes it the event. Most handlers resolve the acting boxer through
 * ReplayManager by member index, split the comma-separated ActionParam, and then call into
 * Character, GameManager, SequenceManager or the round panel. The handler table is filled once,
 * either by Initialize or lazily on the first dispatch. CommandAttackResult adjusts damage by
 * peeking at the next event in ReplayManager's current list, so it depends on currentFrame
 * pointing at the event being played.
 */
using System.Collections.Generic;

using UnityEngine;

using Evdebex.Skill;
using Evdebex.Replay;

public class ReplayCommand : MonoBehaviour
{
	private delegate void EventCallFunc(ReplayEvent replayEvent);
	/// <summary>
	/// Offset used by ProcDownPrevention when capping damage to one below the target's current HP
	/// or DP.
	/// </summary>
	private readonly float _dumyDamage = 1f;

	/// <summary>
	/// Set by CommandIdle, CommandEvade and the four-field form of CommandAttack to the command
	/// they issued.
	/// </summary>
	private CommandID _lastCommandID;
	/// <summary>
	/// Maps each action type to its handler; filled by Initialize, and each key is added once.
	/// </summary>
	private Dictionary<ACTION_TYPE, EventCallFunc> _functionContainer = new Dictionary<ACTION_TYPE, EventCallFunc>();

	private ReplayManager replayManager
	{
		get { return MonoSingleton<ReplayManager>.instance; }
	}

	public void Initialize()
	{
		// An already filled table returns early, so repeated calls never hit Dictionary.Add's
		// duplicate-key exception.
		if (_functionContainer.Count > 0)
		{
			return;
		}

		// Any action type without an entry here is dropped by OnCallFunction without error.
		_functionContainer.Add(ACTION_TYPE.IDLE,					CommandIdle);
		_functionContainer.Add(ACTION_TYPE.ATTACK,					CommandAttack);
		_functionContainer.Add(ACTION_TYPE.CUSTOM_ATTACK,			CommandCustomAttack);
		_functionContainer.Add(ACTION_TYPE.SKILL_ATTACK,			CommandSkill);
		_functionContainer.Add(ACTION_TYPE.BLOCK,					CommandBlock);
		_functionContainer.Add(ACTION_TYPE.EVADE,					CommandEvade);
		_functionContainer.Add(ACTION_TYPE.MEGAPUNCH,				CommandMegaPunch);
		_functionContainer.Add(ACTION_TYPE.MEGAPUNCH_END,			CommandMegaPunchEnd);
        _functionContainer.Add(ACTION_TYPE.CLINCH,					CommandClinch);
		_functionContainer.Add(ACTION_TYPE.GROGGY,					CommandGroggy);
		_functionContainer.Add(ACTION_TYPE.GROGGY_END,				CommandGroggyEnd);
        _functionContainer.Add(ACTION_TYPE.BUFF,                    CommandBuff);
		_functionContainer.Add(ACTION_TYPE.DOWN,					CommandDown);
		_functionContainer.Add(ACTION_TYPE.WAKE_UP,					CommandWakeUp);
		_functionContainer.Add(ACTION_TYPE.SYNC_STAT,				CommandSyncStat);
        _functionContainer.Add(ACTION_TYPE.BREAK_TIME_SELECT,       CommandBreakTimeSelection);
        _functionContainer.Add(ACTION_TYPE.BREAK_TIME_PASS,         CommandBreakTimePass);
		_functionContainer.Add(ACTION_TYPE.ROUND_END,				CommandGameRoundEnd);
        _functionContainer.Add(ACTION_TYPE.GAME_RESULT,             CommandGameResult);
		_functionContainer.Add(ACTION_TYPE.ATTACK_RESULT,			CommandAttackResult);
	}

	public void OnReset()
	{
	}

	public void OnCallFunction(ReplayEvent replayEvent)
	{
		// Null events and unmapped action types are ignored rather than reported.
		if (replayEvent == null)
		{
			return;
		}

		EventCallFunc callFunction = GetCallFunction(replayEvent.ActionType);
		if (callFunction == null)
		{
			return;
		}

		callFunction(replayEvent);
	}

	private EventCallFunc GetCallFunction(ACTION_TYPE actionType)
	{
		// Lazy fill means dispatch works even when Initialize was never called explicitly.
		if ((_functionContainer == null) || (_functionContainer.Count == 0))
		{
			Initialize();
		}

		EventCallFunc eventCallFunc = null;
		// TryGetValue leaves the handler null for a missing key, which the caller treats as
		// "ignore".
		_functionContainer.TryGetValue(actionType, out eventCallFunc);

		return eventCallFunc;
	}

	private void CommandIdle(ReplayEvent eventData)
	{
		// ActionParam holds a CommandID name, parsed with Enum.Parse, which throws on an unknown
		// name.
		CommandID commandId = (CommandID)System.Enum.Parse(typeof(CommandID), eventData.ActionParam);
		GetCharacter(eventData.ActionPlayer).Command(commandId, string.Empty);
		_lastCommandID = commandId;
	}

	private void CommandAttack(ReplayEvent eventData)
	{
		Character predator = GetCharacter(eventData.ActionPlayer);
		if (predator == null)
		{
			return;
		}

		// The param is either a bare command name or "command,hp,dp,gauge"; for example
		// "<command>,120,30,5" issues the command and then syncs HP 120, DP 30 and gauge 5.
		string[] attackParam = GetStringParse(eventData.ActionParam);
		if (attackParam.Length < 4)
		{
			CommandID commandId = (CommandID)System.Enum.Parse(typeof(CommandID), eventData.ActionParam);
			predator.Command(commandId, string.Empty);
		}
		else
		{
			CommandID commandId = (CommandID)System.Enum.Parse(typeof(CommandID), attackParam[0]);
			predator.Command(commandId, string.Empty);
			// Values of zero or less are skipped inside SetSyncHealth, so a 0 field leaves that
			// stat unchanged.
			SetSyncHealth(predator, System.Convert.ToSingle(attackParam[1]), System.Convert.ToSingle(attackParam[2]), System.Convert.ToSingle(attackParam[3]));
			_lastCommandID = commandId;
		}
	}

	private void CommandCustomAttack(ReplayEvent eventData)
	{
	}

	private void CommandEvade(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		// Evade is skipped while the boxer is groggy, as is Block below.
		if ((character == null) || (character.isGroggy))
		{
			return;
		}
		CommandID commandId = (CommandID)System.Enum.Parse(typeof(CommandID), eventData.ActionParam);
		character.Command(commandId, string.Empty);
		_lastCommandID = commandId;
	}

	private void CommandBlock(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		if ((character == null) || (character.isGroggy))
		{
			return;
		}

		// Block ignores ActionParam and always issues CommandID.Block.
		character.Block(CommandID.Block);
	}

	private void CommandSkill(ReplayEvent eventData)
	{
		Character predator = GetCharacter(eventData.ActionPlayer);
		if (predator == null)
		{
			return;
		}
		// The param is "skillIndex,side", where side is a SideType name.
		string[] skillParam = GetStringParse(eventData.ActionParam);
		int skillIndex = System.Convert.ToInt32(skillParam[0]);
		SideType side = (SideType)System.Enum.Parse(typeof(SideType), skillParam[1]);
		predator.ExecuteSkillAttack(skillIndex, side);
	}

	private void CommandMegaPunch(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		// A mega punch already in progress is not restarted.
		if ((character == null) || (character.isPlayingMegaPunch))
		{
			return;
		}

		int megaPunchIndex = System.Convert.ToInt32(eventData.ActionParam);
		BaseSkillItem skillItem = character.GetSkillItem(megaPunchIndex);
		if (skillItem == null)
		{
			return;
		}

		// Fighter positions are reset before the skill starts.
		MonoSingleton<GameManager>.instance.ResetPosition();
		character.SkillExecute(skillItem);

		// ReplayManager is told to sync the mega punch only when the super-armor skill is inactive
		// after execution.
		if (character.superArmorSkill.active == false)
		{
			replayManager.OnSyncMegaPunch();
		}
	}

	private void CommandMegaPunchEnd(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		Character opponent = GameManager.GetOpponent(character);
		if ((character == null) || (opponent == null))
		{
			return;
		}

		// The opponent lookup only gates the call; neither character is changed here.
		replayManager.OnSyncMegaPunchEnd();
	}

	private void CommandClinch(ReplayEvent eventData)
	{
		// The param selects the clinch phase; any other string does nothing.
		switch (eventData.ActionParam)
		{
			case "try"	:	CommandClinchTry(eventData);	break;
			case "hit"	:	CommandClinchHit(eventData);	break;
			case "miss"	:	CommandClinchMiss(eventData);	break;
			case "end"	:	CommandClinchEnd(eventData);	break;
		}
	}

	private void CommandClinchTry(ReplayEvent eventData)
	{
		GetCharacter(eventData.ActionPlayer).Command(CommandID.Clinch, string.Empty);
	}

	private void CommandClinchHit(ReplayEvent eventData)
	{
		Character predator = GetCharacter(eventData.ActionPlayer);
		Character target = GameManager.GetOpponent(predator);
		if ((predator == null) || (target == null))
		{
			return;
		}

		// The target's mega punch is stopped before the clinch states are set, with true for the
		// grabber and false for the one grabbed.
		target.skillSystem.StopMegaPunch();
		predator.Clinching(true);
		target.Clinching(false);

		AiManager.OnClinch(predator);
	}

	private void CommandClinchMiss(ReplayEvent eventData)
	{
		Character predator = GetCharacter(eventData.ActionPlayer);
		Character target = GameManager.GetOpponent(predator);
		// The result is computed from current game logic and only used for the miss sequence when
		// SequenceManager is available.
		AttackResult attackResult = GameLogicFunc.CalcClinchResult(predator, target);

		if (MonoSingleton<SequenceManager>.available)
		{
			MonoSingleton<SequenceManager>.instance.PlayToClinchMiss(attackResult);
		}

        predator.ClinchMiss();
		SoundManager.OnEvade(target);
	}

	private void CommandClinchEnd(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		if (character == null)
		{
			return;
		}

		character.ProcClinchEnd();
	}

	private void CommandGroggy(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		// Groggy is not applied again to a boxer who is already groggy or down.
		if ((character == null) || (character.isGroggy) || (character.isDown))
		{
			return;
		}

		character.GroggyForce();
	}

	private void CommandGroggyEnd(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		// A downed boxer keeps its state; only a standing one leaves groggy.
		if ((character == null) || (character.isDown))
		{
			return;
		}

		character.GroggyStop();
	}

	private void CommandBuff(ReplayEvent eventData)
	{
		Character predator = GetCharacter(eventData.ActionPlayer);
		Character target = GameManager.GetOpponent(predator);
		if ((predator == null) || (target == null))
		{
			return;
		}
		int actionValue = System.Convert.ToInt32(eventData.ActionParam);
		// The skill item is looked up in the opponent's skill list by index, but it is executed by
		// the acting boxer.
		BaseSkillItem skillItem = target.GetSkillItem(actionValue);
		if (skillItem == null)
		{
			return;
		}
		predator.ExecuteBuffSkill(skillItem);
	}
    private void CommandBreakTimeSelection(ReplayEvent eventData)
    {
        BreakTimeSelectionEnum selectType = (BreakTimeSelectionEnum)System.Enum.Parse(typeof(BreakTimeSelectionEnum), eventData.ActionParam);
        // The acting member is matched against the player profile: a match sets the player's
        // break-time choice, anything else sets the NPC's.
        if (eventData.ActionPlayer == MonoSingleton<NewReplayManager>.instance.playerProfile.MemberIdx)
        {
            MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = selectType;
        }
        else
        {
            MonoSingleton<GameManager>.instance.breakTimeSystem.npcSelectedIndex = selectType;
        }
    }
    private void CommandBreakTimePass(ReplayEvent eventData)
    {
        UIRoundPanel formRoundPanel = (MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel);
        // Does nothing unless the round panel exists, is in break time and has its break-time
        // object.
        if (formRoundPanel == null || formRoundPanel.isBreakTime == false || formRoundPanel.breakTimeObject == null)
        {
            return;
        }

        // Every boxer's mega punch is stopped before the break-time UI is closed out.
        foreach (var character in GameManager.boxers)
        {
            character.skillSystem.StopMegaPunch();
        }

        formRoundPanel.OnBreakTimeStart();
        formRoundPanel.breakTimeObject.EndCountDown();
        formRoundPanel.breakTimeObject.HideMenuButtons();

         MonoSingleton<GameManager>.instance.breakTimeSystem.OnPlayerChose();
    }

    private void CommandDown(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		if (character == null)
		{
			return;
		}

		// The param is a down count; a positive count restores the stage background.
		int turnDownCount = System.Convert.ToInt32(eventData.ActionParam);
		if (turnDownCount > 0)
		{
			SequenceManager.RestoreBackground();
		}

        // A boxer already down has its recovery time set to 100; otherwise DP is zeroed, Down
        // runs, and GameManager is notified of the knockdown hit.
        if (character.isDown)
        {
            character.downRecoverySystem.recoveryTime = 100;
        }
        else
        {
            character.curDP = 0f;
            character.Down();

            MonoSingleton<GameManager>.instance.OnHitDown();
        }
	}

	/// <summary>
	/// WakeUp 이펙트 타이밍을 직접 처리하지 않고 RoundEnd에서 OnRoundStart 호출시키는 형태로 되돌림 (원래 상태)
	/// 라이브 배틀 낙운 WakeUp 이펙트가 늦게 나오기 때문
	/// 다만 라이브 배틀 낙운 리플레이 재생 시, 리플레이 라운드 전환 및 다음 WakeUp 이벤트 실행으로 이펙트 시간이 모자랄 경우
	/// RoundEnd 이벤트를 지연시켜 WakeUp 이펙트 시간 확보 (NewReplayManager.RoundEnd)
	/// </summary>
	private void CommandWakeUp(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		if (character == null)
		{
			return;
		}

		// A standing boxer has DP zeroed first, so a positive synced DP below replaces it.
		if (character.isDown == false)
		{
			character.curDP = 0f;
		}
		// The param is "hp,dp,gauge,timing,vip": field 4 equal to "vipExecute" is passed to
		// RecoveryCompleted, and field 3 equal to "immediately" fires the wake-up effect right
		// away.
		string[] recoveryParam = GetStringParse(eventData.ActionParam);
		SetSyncHealth(character, System.Convert.ToSingle(recoveryParam[0]), System.Convert.ToSingle(recoveryParam[1]), System.Convert.ToSingle(recoveryParam[2]));
		character.downRecoverySystem.RecoveryCompleted((recoveryParam[4].Equals("vipExecute")));
		character.OnRoundStart();

		if (recoveryParam[3].Equals("immediately"))
		{
			replayManager.OnWakeUpEffect(GameManager.IsPlayer(character));
		}
	}

	private void CommandSyncStat(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		if (character == null)
		{
			return;
		}

		string[] syncParam = GetStringParse(eventData.ActionParam);
		SetSyncHealth(character, System.Convert.ToSingle(syncParam[0]), System.Convert.ToSingle(syncParam[1]), System.Convert.ToSingle(syncParam[2]));
	}

	private void CommandGameRoundEnd(ReplayEvent eventData)
	{
		// The round system is resumed before RoundEnd runs.
		MonoSingleton<GameManager>.instance.roundSystem.Resume();
		MonoSingleton<GameManager>.instance.RoundEnd();

        // Game time jumps to the boundary of the completed rounds; for example, round 2 with a
        // roundTime of 180 gives 360, and then the round clock is reset.
        float time = MonoSingleton<GameManager>.instance.currentRoundCount * MonoSingleton<Constants>.instance.roundTime;
        GameTime.ContorlRoundTime(time);
        GameTime.ResetRound();
	}

	private void CommandGameResult(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		Character opponent = GameManager.GetOpponent(character);
		if ((character == null) || (opponent == null))
		{
			return;
		}

		string[] resultString = GetStringParse(eventData.ActionParam);
		// The param is "outcome,finish": "Lose" means the acting boxer lost, and "Ko" makes the
		// loser take damage equal to its current HP and DP before the KO handler and the game
		// result run.
		bool isLose = resultString[0].Equals("Lose");
		bool isKo = resultString[1].Equals("Ko");
		if (isKo)
		{
			Character targetBoxer = isLose ? character : opponent;
			targetBoxer.ProcDamage(targetBoxer.curHP, targetBoxer.curDP);
			targetBoxer.downRecoverySystem.KOEventHandler();
		}
		MonoSingleton<GameManager>.instance.GameResult();
	}

	/// <summary>
	/// 재생되야 할 로그 중, 실제 무수정으로 재생되지 않고 일부 수정되어 재생되야 하는 로그 처리
	/// 체력이 0이 되지 않도록 빼주던지 시퀀스가 재생되는 다운 이벤트에 대해서 예외 처리
	/// 책임은 이 곳에만 귀결되도록 해야 함
	/// </summary>
	private void CommandAttackResult(ReplayEvent eventData)
	{
		Character character = GetCharacter(eventData.ActionPlayer);
		Character opponent = GameManager.GetOpponent(character);
		if ((character == null) || (opponent == null) || (character.curAttack == null))
		{
			return;
		}

		// The param is "resultType,damage,safeDP,forceGauge".
		string[] damageParam = GetStringParse(eventData.ActionParam);
		if (damageParam.Length <= 0)
		{
			return;
		}

		AttackResultType attackResultType = (AttackResultType)System.Enum.Parse(typeof(AttackResultType), damageParam[0]);
		float damage = System.Convert.ToSingle(damageParam[1]);
		float safeDP = System.Convert.ToSingle(damageParam[2]);
		float forceGauge = System.Convert.ToSingle(damageParam[3]);

		// Events that ReplayManager flags as exceptions return before any damage or gauge change.
		bool isExceptionalEvent = replayManager.CheckEventException(eventData, attackResultType);
		if (isExceptionalEvent)
		{
			return;
		}

		// Damage is capped here so it does not knock the opponent down unless a DOWN event
		// follows.
		ProcDownPrevention(opponent, ref damage, ref safeDP);

		AttackResult originResult = GameLogicFunc.CalcAttackResult(character, opponent);
		// The adjusted safeDP fills both DP slots, and the flag comes from a freshly computed
		// result.
		AttackResult attackResult = new AttackResult(
			character,
			opponent,
			attackResultType,
			damage,
			safeDP,
			safeDP,
			originResult.Flag
		);

		// The down flag compares the opponent's current DP with the adjusted safeDP; for example,
		// curDP 10 against a recorded 12 is capped to 9, so 10 <= 9 is false and no down is shown.
		attackResult.isDown = opponent.curDP <= safeDP;
		opponent.ProcForceGauge(forceGauge);

		MonoSingleton<GameManager>.instance.FakeAttackResult(
			character,
			opponent,
			attackResult
		);
	}

	/// <summary>
	/// 특정 공격으로 상대를 다운시키지 않도록 처리
	/// (1) 최대 체력보다 높을 경우 대비, 현재 체력 - 1
	/// (2) Damage &gt;= curHP 일 경우, curHP - 1, curHP는 무조건 1 이상으로 보장됨
	/// 상대의 체력이 초과되지 않으므로 다음에 들어오는 로그가 CommandDown일 경우는 예외 처리
	/// </summary>
	private void ProcDownPrevention(Character target, ref float damageHP, ref float damageDP)
	{
		// The lookahead reads the event after ReplayManager's current frame; when it is DOWN, the
		// recorded values pass through unchanged.
		int next = replayManager.currentFrame + 1;
		ReplayEvent nextEvent = replayManager.currentReplayList[next];

		if (nextEvent.ActionType != ACTION_TYPE.DOWN)
		{
			// Capping example: curHP 50 with damage 80 becomes 49, and curHP 1 stays at 1 because
			// the clamp's floor is 1.
			float newHP = Mathf.Clamp(target.curHP - _dumyDamage, 1f, float.MaxValue);
			float newDP = Mathf.Clamp(target.curDP - _dumyDamage, 1f, float.MaxValue);
			damageHP = target.curHP <= damageHP ? newHP : damageHP;
			damageDP = target.curDP <= damageDP ? newDP : damageDP;
		}
	}

	/// <summary>
	/// 캐릭터에게 동기화 값 적용
	/// </summary>
	private void SetSyncHealth(Character character, float hp, float dp, float gauge)
	{
		if (character == null)
		{
			return;
		}

		// Only positive values are applied; HP also becomes the down-recovery roll-up value.
		if (hp > 0F)
		{
			character.curHP = hp;
			character.downRecoverySystem.rollUpValue = hp;
		}

		if (dp > 0F)
		{
			character.curDP = dp;
		}

		if (gauge > 0F)
		{
			character.ProcForceGauge(gauge);
		}

		// UI listeners are notified after each sync so the displayed values can refresh.
		UIRoot.Broadcast("OnResumeForCutscene");
	}

	private string[] GetStringParse(string param)
	{
		// Null or empty input returns null; otherwise the param is split on commas without
		// trimming.
		if (string.IsNullOrEmpty(param))
		{
			return null;
		}

		string[] list = param.Split(',');

		return list;
	}

	private Character GetCharacter(long memberIdx)
	{
		// Character lookup by member index goes through ReplayManager.
		return replayManager.GetCharacter(memberIdx);
	}

	/// <summary>
	/// 현재 참조 에러로 해결이 어려움. 현재 동일 시점에 복수의 배틀이 진행될 경우 문제 발생 요소가 있음
	/// </summary>
	private void CommandVip(ReplayEvent eventData)
	{
		// Looks up the acting boxer and returns when none is found; nothing further is done.
		Character character = GetCharacter(eventData.ActionPlayer);
		if (character == null)
		{
			return;
		}
	}
}
