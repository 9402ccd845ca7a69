namespace com.torvinex.wolf.commands {
    /// <summary>
    /// How the server processed a consumed purchase. ACCEPTED is 0, the value RespConsumePurchase
    /// leaves off the wire.
    /// </summary>
    public enum PurchaseResult
    {
        ACCEPTED = 0,
        REJECTED = 1,
    }
    /// <summary>
    /// Zero means no status was set, as with the other reply statuses.
    /// </summary>
    public enum AbdicateStatus
    {
        UnknownAbdicateStatus = 0,
        OkAbdicateStatus = 1,
    }
    /// <summary>
    /// Why a player or an alliance is reported (ReqReportOffence.reason).
    /// </summary>
    public enum ReportReason
    {
        Offensive_Name = 0,
        Offensive_Behaviour = 1,
        OffensiveAllianceName = 2,
    }
}
