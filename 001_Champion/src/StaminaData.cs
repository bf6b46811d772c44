/*
 * Gives one character's stamina costs and gains from values in ConstantTable. The costs are looked
 * up for each command or attack result, and a positive cost is scaled by the equipped
 * StaminaConsumpOption costume option. The gains are looked up for each landed attack type. The
 * recovery amount, recovery time and attack penalty are read once when the object is created,
 * while activeTimeDelta is reloaded from the table by ResetActiveTimeData.
 */
using UnityEngine;


using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Security;
using Evdebex.GameItem;

public class StaminaData
{
    Character target;

    ev_float _recoveryValue  = (float)ConstantTable.Instance[ConstantsType.STAMINA_RECOVERY];
    ev_float _activeTimeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_RECOVERY_TIME];

    ev_float _penaltyAttack = (float)ConstantTable.Instance[ConstantsType.STAMINA_PENALTY_ATTACK];
    public float activeTimeDelta = 0;

    public StaminaData(Character target)
    {
        this.target = target;
    }

    public float recoveryValue
    {
        get { return _recoveryValue; }
        private set { _recoveryValue = value; }
    }

    public float activeTimeData
    {
        get { return _activeTimeData; }
        private set { _activeTimeData = value; }
    }

    public float penaltyAttack
    {
        get { return _penaltyAttack; }
        private set { _penaltyAttack = value; }
    }

    public void ResetActiveTimeData()
    {
        // Re-reads the table instead of copying _activeTimeData, so it picks up the current
        // constant value.
        activeTimeDelta = (float)ConstantTable.Instance[ConstantsType.STAMINA_RECOVERY_TIME];
    }

    //커맨드 명령어를 수행시 지불할 스테미나.
    public float GetStaminaConsumeValue(CommandID command)
    {
        //기본 공격 중일때만.
        if (command == CommandID.None)
            return 0;

        float consumeData = 0;

        switch (command)
        {
            case CommandID.Jab_L:
            case CommandID.Jab_R:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_COMMAND_ATTACK_JAB];
                break;

            case CommandID.Hook_L:
            case CommandID.Hook_R:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_COMMAND_ATTACK_HOOK];
                break;

            case CommandID.Uppercut_L:
            case CommandID.Uppercut_R:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_COMMAND_ATTACK_UPPERCUT];
                break;

            case CommandID.Evade_L:
            case CommandID.Evade_R:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_COMMAND_ATTACK_EVADE];
                break;

            default:
                consumeData = 0;
                break;
        }

        ApplyCostumeOption(ref consumeData);

        return consumeData;
    }

    //공격 결과당 지불할 스테미나.
    public float GetStaminaConsumeValue(AttackResult result)
    {
        // Only Miss, Block and PerfectBlock cost stamina; Invalid and every other result type cost
        // 0.
        if (result.type == AttackResultType.Invalid)
            return 0;

        float consumeData = 0;

        switch (result.type)
        {
            case AttackResultType.Miss:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_ATTACK_MISS];
                break;

            case AttackResultType.Block:
            case AttackResultType.PerfectBlock:
                consumeData = (float)ConstantTable.Instance[ConstantsType.STAMINA_ATTACK_BLOCK];
                break;

            default:
                consumeData = 0;
                break;
        }

        ApplyCostumeOption(ref consumeData);

        return consumeData;
    }

    //공격 결과당 회복할 스테미나.
    public float GetStaminaRecoveryValue(AttackResult result)
    {
        // Stamina is regained only for a hit, or for a damaged result from a jab; an Invalid
        // result returns 0 before the attacker is checked.
        if (result.type == AttackResultType.Invalid)
            return 0;

        AttackType type = AttackType.Invalid;

        if (result.hitter.curAttack != null)
            type = result.hitter.curAttack.type;

        bool isUnlimitedHitting = (result.isHit) || (result.isDamaged && type == AttackType.Jab);

        if (!isUnlimitedHitting)
            return 0;

        float recoveryData = 0;

        switch (type)
        {
            case AttackType.Jab:
                recoveryData = (float)ConstantTable.Instance[ConstantsType.STAMINA_ATTACK_HIT_JAB];
                break;

            case AttackType.Hook:
                recoveryData = (float)ConstantTable.Instance[ConstantsType.STAMINA_ATTACK_HIT_HOOK];
                break;

            case AttackType.Uppercut:
                recoveryData = (float)ConstantTable.Instance[ConstantsType.STAMINA_ATTACK_HIT_UPPERCUT];
                break;

            default:
                // A qualifying result whose attacker has no current attack leaves the type as
                // Invalid and reaches this throw.
                throw new System.NotSupportedException("invalid attack type");
        }

        return recoveryData;
    }

    void ApplyCostumeOption(ref float consumeData)
    {
        // Zero or negative costs are returned unchanged; a positive option multiplies the cost, so
        // 10 with an option of 0.8 becomes 8.
        if (consumeData <= 0)
            return;

        float staminaConsumpOption = target.GetEquipCostumeOptionValue(CostumeItemOption.StaminaConsumpOption);

        if (staminaConsumpOption > 0)
        {
            consumeData = consumeData * staminaConsumpOption;
        }
    }
}
