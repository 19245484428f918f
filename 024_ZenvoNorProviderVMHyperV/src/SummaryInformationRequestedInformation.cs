namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Msvm_VirtualSystemManagementService.GetSummaryInformation の RequestedInformation の値です。
    /// </summary>
    internal enum SummaryInformationRequestedInformation : uint
    {
        Name = 0,
        ElementName = 1,
        CreationTime = 2,
        Notes = 3,
        NumberOfProcessors = 4,
        EnabledState = HyperVWMIBase.SUMMARY_ENABLED_STATE,
        ProcessorLoad = 101,
        ProcessorLoadHistory = 102,
        MemoryUsage = 103,
        Heartbeat = 104,
        Uptime = 105,
        GuestOperatingSystem = 106,
        Snapshots = 107,
        AsynchronousTasks = 108,
        HealthState = 109,
        OperationalStatus = 110,
        StatusDescriptions = 111,
    }
}
