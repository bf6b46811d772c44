    /// <summary>
    /// Quality levels from High at 0 down to Low at 2.
    /// </summary>
    public enum QualityLevel {
        High,
        Medium,
        Low

    }
