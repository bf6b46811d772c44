    /// <summary>
    /// The Serial task priority.
    /// </summary>
    public enum SerialTaskPriority {
        /// <summary>
        /// Every member has an explicit value from 0 to 10 in steps of one, so reordering these
        /// lines leaves each number unchanged.
        /// </summary>
        ShowToast = 0,
        ClosedLeague = 1,
        Default = 2,
        ArcadeSequence = 3,
        SubscriptionPopup = 4,
        CRMPopup = 5,
        CommonGuidePopup = 6,
        DefenseRecordPopup = 7,
        IAPLoginRestorePopup = 8,
        EventNotice = 9,
        StampPopup = 10,
    }
