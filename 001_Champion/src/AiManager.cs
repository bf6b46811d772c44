/*
 * Agents are created lazily by GetAgent, which picks their AI from the NPC data's aiUID, or id 0
 * for a boxer whose data is not NpcCharacterData. They live in a dictionary keyed by Character,
 * and nothing here removes them. Update runs every agent each frame while the static active flag
 * is on; each agent then checks its own enabled flag. The static On* hooks reach every agent, or
 * one boxer's agent through Wake, and do nothing when no instance is available.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.AI;
using Evdebex.Skill;
using Evdebex.UserData;
using TelteRex.LitJson;

/// <summary>
/// Holds an AiAgent per boxer and updates the enabled ones each frame; the fight's events reach them through
/// the static hooks. SetActive(false) stops every agent (the tutorial holds the enemy still so).
/// </summary>
public class AiManager : MonoSingleton<AiManager>
{
    private readonly Dictionary<Character, AiAgent> agents = new Dictionary<Character, AiAgent>();
    /// <summary>
    /// Static, so SetActive works without an instance; it defaults to on.
    /// </summary>
    private static bool active = true;

    public static void SetActive(bool on) { active = on; }

    public AiAgent FindAgent(Character boxer)
    {
        AiAgent agent;
        return boxer != null && agents.TryGetValue(boxer, out agent) ? agent : null;
    }

    /// <summary>
    /// Unlike FindAgent, this creates and registers an agent on first use. It returns null only for
    /// a null boxer.
    /// </summary>
    private AiAgent GetAgent(Character boxer)
    {
        AiAgent agent = FindAgent(boxer);
        if (agent == null && boxer != null)
        {
            agent = new AiAgent(boxer);
            agents[boxer] = agent;
            NpcCharacterData npc = boxer.characterData as NpcCharacterData;
            agent.SetAi(AiTable.Instance.GetAI(npc != null ? npc.aiUID : 0));
        }
        return agent;
    }

    public void EnableAgent(Character boxer)
    {
        AiAgent agent = GetAgent(boxer);
        // Resetting on enable makes the agent act on its next update, with no leftover pattern or
        // block.
        if (agent != null) { agent.enabled = true; agent.Reset(); }
    }

    public void DisableAgent(Character boxer)
    {
        AiAgent agent = FindAgent(boxer);
        if (agent != null) agent.enabled = false;
    }

    public void SelectAi(Character boxer, int aiId)
    {
        AiAgent agent = GetAgent(boxer);
        if (agent != null) agent.SetAi(AiTable.Instance.GetAI(aiId));
    }

    /// <summary>An AI id for an online opponent of this score: a random one in the score's grade range.</summary>
    public int GetOnlineAi(int score)
    {
        Evdebex.AI.Grade.AiGradeData grade = null;
        // A score outside every grade makes GetGradeData throw; that exception is swallowed and
        // the method returns AI id 0. Example: a grade of min 10 and max 12 draws 10, 11 or 12,
        // since the int upper bound is exclusive.
        try { grade = AiTable.Instance.GetGradeData(score); }
        catch (System.ArgumentOutOfRangeException) { }
        return grade != null ? Random.Range(grade.min, grade.max + 1) : 0;
    }

    public void SetPlayLog(Character boxer, List<PlayLog> logs) { }

    public void OnMatchResult(JsonData ack) { }

    /// <summary>Punch preferences from a boxer's skills: one for each kind, plus one for each skill of that kind.</summary>
    public static AiAttackData AnalyzeMainAttack(List<BaseSkillItem> skills)
    {
        // Every kind starts at one, so none has zero weight. Example: skills JAB, JAB and HOOK
        // give jab 3, hook 2 and uppercut 1; other control types add nothing.
        var ret = new AiAttackData { jab = 1, hook = 1, uppercut = 1 };
        if (skills != null)
            foreach (BaseSkillItem skill in skills)
            {
                if (skill == null || skill.data == null) continue;
                switch (skill.data.Control)
                {
                    case SkillControlType.JAB: ret.jab++; break;
                    case SkillControlType.HOOK: ret.hook++; break;
                    case SkillControlType.UPPERCUT: ret.uppercut++; break;
                }
            }
        return ret;
    }

    void Update()
    {
        if (!active) return;
        // Iterates a copy of the values, so an agent added during an update does not break the
        // enumeration.
        foreach (AiAgent agent in new List<AiAgent>(agents.Values))
            agent.Update();
    }

    private static void ForEach(System.Action<AiAgent> action)
    {
        if (!available) return;
        foreach (AiAgent agent in instance.agents.Values) action(agent);
    }

    private static void Wake(Character boxer)
    {
        if (!available) return;
        AiAgent agent = instance.FindAgent(boxer);
        if (agent != null) agent.Wake();
    }

    /// <summary>
    /// A round start also resets each agent's penalty handler; a resume only wakes agents, keeping
    /// their pattern and block state.
    /// </summary>
    public static void OnGameStart() { ForEach(a => a.Reset()); }
    public static void OnRoundStart() { ForEach(a => { a.Reset(); a.penalty.OnRoundStart(); }); }
    public static void OnRoundEnd() { ForEach(a => a.penalty.OnRoundEnd()); }
    public static void OnRoundResume() { ForEach(a => a.Wake()); }
    public static void OnRounding() { }
    public static void OnIdle(Character boxer) { }
    public static void OnCommandDone(Character boxer) { }
    /// <summary>
    /// When a boxer goes groggy or its block breaks, the opponent's agent is woken to act at once
    /// instead of waiting out its idle time.
    /// </summary>
    public static void OnGroggy(Character boxer) { Wake(GameManager.GetOpponent(boxer)); }
    public static void OnGroggyEnd(Character boxer) { }
    public static void OnClinch(Character boxer) { }
    public static void OnClinchEnabled(Character boxer) { }
    public static void OnClinchDisabled(Character boxer) { }
    public static void OnBlockBegin(Character boxer) { }
    public static void OnBlockEnd(Character boxer) { }
    public static void OnBlockBroken(Character boxer) { Wake(GameManager.GetOpponent(boxer)); }
    public static void OnEvade(Character boxer) { }
    /// <summary>
    /// A cancelled attack or evade wakes the boxer's own agent, so it picks its next action without
    /// waiting.
    /// </summary>
    public static void OnAttackCancel(Character boxer, CommandID command) { Wake(boxer); }
    public static void OnEvadeCancel(Character boxer, CommandID command) { Wake(boxer); }
}
