/*
 * Minimal buff base of virtual auto-properties; BaseBuff overrides them with computed values.
 */
using Evdebex.Skill;

public class BuffObject {
    public virtual float RemainTime { get; set; }
    public virtual float RemainTimeNorm { get; set; }

    public virtual float Duration { get; protected set; }

    public virtual BuffItemData buffItemData { get; set; }
    public virtual Character target { get; set; }

}
