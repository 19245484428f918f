namespace ZenvoNor.WBEM
{
    /// <summary>
    /// CIM_ManagedSystemElement.OperationalStatus の値（DMTF の ValueMap）
    /// </summary>
    public enum OperationalStatus : ushort
    {
        Unknown = 0,
        Other = 1,
        OK = 2,
        Degraded = 3,
        Stressed = 4,
        PredictiveFailure = 5,
        Error = 6,
        NonRecoverableError = 7,
        Starting = 8,
        Stopping = 9,
        Stopped = 10,
        InService = 11,
        NoContact = 12,
        LostCommunication = 13,
        Aborted = 14,
        Dormant = 15,
        /// <summary>Supporting Entity in Error</summary>
        Supporting = 16,
        Complete = 17,
        PowerMode = 18,
        DMTF_Reserved = 19,
    }
}
