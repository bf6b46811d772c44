    /// <summary>
    /// 해당 스킬이 어떤 공격 타입에 붙는지를 정의
    /// </summary>
    public enum SkillAttackType
    {
        Invalid = 0,
        Jab,            // 잽
        Hook,           // 훅
        Uppercut,       // 어퍼컷
        /// <summary>
        /// All is its own value, 4, not a bit-or of the three punches.
        /// </summary>
        All,            // 모든 공격 타입에 대하여 적용    
        god_hand,
    }
