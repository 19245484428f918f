namespace ZenvoNor.Core
{
    /// <summary>
    /// Detailed classification of a ResourceEvent: what is watched (SurveillanceType) and what
    /// happened to it (SubType). A ResourceEvent keeps both as their names (INVALID until set).
    /// </summary>
    public static class AdvancedEventCategory
    {
        public enum SurveillanceType
        {
            INVALID,
            NONE,
            None,
            ServerResource,
            VmServerResource,
            VmSpecificResource,
            SharedStorageResource,
            Off_device,
            others,
        }

        public enum SubType
        {
            INVALID,
            NONE,
            None,
            Fault,
            ServerResource_LanConnectionError,
            ServerResource_LanConnectionRecovered,
            ServerResource_NodeDownBMC,
            ServerResource_NodeUpBMC,
            SharedStorageResource_NoticeOnLowFreeSpace,
            SharedStorageResource_LowFreeSpaceNoticeCanceled,
            SharedStorageResource_vmPausedCriticalBecauseNoFreeSpace,
            SharedStorageResource_vmResumeFromPausedCriticalBecauseFreeSpace,
            VmSpecificResource_VmFailure,
            VmSpecificResource_VmOffline,
            VmSpecificResource_vmResumeFromPausedCritical,
            others,
        }
    }
}
