/*
 * Supplies column name strings: the constructor walks every public property by reflection and
 * stores each property's own name in it, so new ColumnKey().CpuUsageMHz is "CpuUsageMHz". The
 * private setters stop callers from changing a key after construction, while reflection can still
 * write them inside the constructor. The key text is the property name, so renaming a property
 * changes the string callers receive. The keys are instance properties, so a caller needs an
 * instance to read them.
 */
using System;
using System.Reflection;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// With no access modifier this class is internal to its assembly. The property named DateTime
    /// hides the System.DateTime type for simple-name lookups inside this class, so any code added
    /// here that needs the type must write System.DateTime. Every property must stay a string with
    /// a setter, or the constructor fails.
    /// </summary>
    class ColumnKey
    {
        // Common
        public string CreateTime { get; private set; }
        /// <summary>
        /// TargetGroup, TargetMachine and TargetResourcePool are separate from GroupName,
        /// MachineName and ResourcePoolName further down. Each resolves to its own property name,
        /// not to a shared string.
        /// </summary>
        public string TargetGroup { get; private set; }
        public string TargetMachine { get; private set; }
        public string TargetResourcePool { get; private set; }
        public string MachineName { get; private set; }
        public string Uuid { get; private set; }
        public string Tag { get; private set; }
        public string Location { get; private set; }
        public string Description { get; private set; }
        public string GroupName { get; private set; }
        public string HostName { get; private set; }
        public string ProductName { get; private set; }
        public string OSName { get; private set; }
        public string OSVersion { get; private set; }
        public string PowerStatus { get; private set; }
        public string OSStatus { get; private set; }
        public string LastUpTime { get; private set; }
        /// <summary>
        /// Each Minutes key has a Format partner: UptimeMinutes/UptimeFormat,
        /// DowntimeMinutes/DowntimeFormat and TotalUptimeMinutes/TotalUptimeFormat. The two are
        /// separate properties and therefore separate key strings.
        /// </summary>
        public string UptimeMinutes { get; private set; }
        public string UptimeFormat { get; private set; }
        public string LastDownTime { get; private set; }
        public string DowntimeMinutes { get; private set; }
        public string DowntimeFormat { get; private set; }
        public string TotalUptimeMinutes { get; private set; }
        public string TotalUptimeFormat { get; private set; }
        public string HardwareStatus { get; private set; }
        public string ExecutionStatus { get; private set; }
        public string LastJobTime { get; private set; }
        public string LastJobMessage { get; private set; }
        public string LastJobStatus { get; private set; }
        public string LastLogTime { get; private set; }
        public string LastLogMessage { get; private set; }
        public string Manager { get; private set; }
        public string Datacenter { get; private set; }
        public string VMServer { get; private set; }
        public string MachineSpec { get; private set; }
        /// <summary>
        /// Key strings keep the exact casing of the property names. For example, the value is
        /// "CpuClockMHz" with capital M and H, so an ordinal comparison with text spelled
        /// "CpuClockMhz" does not match.
        /// </summary>
        public string CpuProduct { get; private set; }
        public string LogicalCpuCount { get; private set; }
        public string CpuCount { get; private set; }
        public string CpuSocketCount { get; private set; }
        public string CpuCoreCount { get; private set; }
        public string CpuClockMHz { get; private set; }
        public string CpuResourceMHz { get; private set; }
        public string CpuShare { get; private set; }
        public string CpuReservationMHz { get; private set; }
        public string CpuLimitMHz { get; private set; }
        public string CpuUsageMHz { get; private set; }
        public string CpuUsagePercent { get; private set; }
        public string MemorySizeMB { get; private set; }
        public string MemoryShare { get; private set; }
        public string MemoryReservationMB { get; private set; }
        public string MemoryLimitMB { get; private set; }
        public string MemoryUsageMB { get; private set; }
        public string MemoryUsagePercent { get; private set; }
        public string NicCount { get; private set; }
        public string DiskCount { get; private set; }
        public string DiskSizeGB { get; private set; }
        public string DiskUsageGB { get; private set; }
        public string DiskUsagePercent { get; private set; }
        public string DatastoreCount { get; private set; }
        public string DatastoreSizeGB { get; private set; }
        public string DatastoreUsageGB { get; private set; }
        public string DatastoreUsagePercent { get; private set; }
        public string GuestDiskUsageGB { get; private set; }
        public string GuestDiskUsagePercent { get; private set; }
        public string CurrentPowerW { get; private set; }
        /// <summary>
        /// Avg/Max pairs start here and run through MaxCurrentPowerW. Each pair differs only by
        /// prefix, e.g. "AvgCpuUsageMHz" and "MaxCpuUsageMHz". Several share their remainder with
        /// an unprefixed key above, such as CpuUsageMHz.
        /// </summary>
        public string AvgCpuUsageMHz { get; private set; }
        public string MaxCpuUsageMHz { get; private set; }
        public string AvgCpuUsagePercent { get; private set; }
        public string MaxCpuUsagePercent { get; private set; }
        public string AvgCpuSystemUsagePercent { get; private set; }
        public string MaxCpuSystemUsagePercent { get; private set; }
        public string AvgCpuUserUsagePercent { get; private set; }
        public string MaxCpuUserUsagePercent { get; private set; }
        /// <summary>
        /// Guest and Host variants put an infix after the prefix, so AvgGuestCpuUsageMHz and
        /// AvgHostCpuUsageMHz are keys distinct from AvgCpuUsageMHz.
        /// </summary>
        public string AvgGuestCpuUsageMHz { get; private set; }
        public string MaxGuestCpuUsageMHz { get; private set; }
        public string AvgGuestCpuUsagePercent { get; private set; }
        public string MaxGuestCpuUsagePercent { get; private set; }
        public string AvgHostCpuUsageMHz { get; private set; }
        public string MaxHostCpuUsageMHz { get; private set; }
        public string AvgHostCpuUsagePercent { get; private set; }
        public string MaxHostCpuUsagePercent { get; private set; }
        public string AvgMemoryUsageMB { get; private set; }
        public string MaxMemoryUsageMB { get; private set; }
        public string AvgMemoryUsagePercent { get; private set; }
        public string MaxMemoryUsagePercent { get; private set; }
        public string AvgGuestMemoryUsageMB { get; private set; }
        public string MaxGuestMemoryUsageMB { get; private set; }
        public string AvgGuestMemoryUsagePercent { get; private set; }
        public string MaxGuestMemoryUsagePercent { get; private set; }
        public string AvgHostMemoryUsageMB { get; private set; }
        public string MaxHostMemoryUsageMB { get; private set; }
        public string AvgHostMemoryUsagePercent { get; private set; }
        public string MaxHostMemoryUsagePercent { get; private set; }
        /// <summary>
        /// Network keys separate Transfer, Reception and Transmission. Only Transfer has a Guest
        /// form (AvgGuestNetworkTransferMBps); there is no guest reception or transmission key.
        /// </summary>
        public string AvgNetworkTransferMBps { get; private set; }
        public string MaxNetworkTransferMBps { get; private set; }
        public string AvgNetworkReceptionMBps { get; private set; }
        public string MaxNetworkReceptionMBps { get; private set; }
        public string AvgNetworkTransmissionMBps { get; private set; }
        public string MaxNetworkTransmissionMBps { get; private set; }
        public string AvgGuestNetworkTransferMBps { get; private set; }
        public string MaxGuestNetworkTransferMBps { get; private set; }
        public string AvgDiskTransferMBps { get; private set; }
        public string MaxDiskTransferMBps { get; private set; }
        public string AvgDiskIOPS { get; private set; }
        public string MaxDiskIOPS { get; private set; }
        public string AvgDiskReadMBps { get; private set; }
        public string MaxDiskReadMBps { get; private set; }
        public string AvgDiskWriteMBps { get; private set; }
        public string MaxDiskWriteMBps { get; private set; }
        public string AvgDiskReadIOPS { get; private set; }
        public string MaxDiskReadIOPS { get; private set; }
        public string AvgDiskWriteIOPS { get; private set; }
        public string MaxDiskWriteIOPS { get; private set; }
        /// <summary>
        /// The Guest disk keys mirror the six disk measures just above: TransferMBps, IOPS,
        /// ReadMBps, WriteMBps, ReadIOPS and WriteIOPS, each as an Avg/Max pair.
        /// </summary>
        public string AvgGuestDiskTransferMBps { get; private set; }
        public string MaxGuestDiskTransferMBps { get; private set; }
        public string AvgGuestDiskIOPS { get; private set; }
        public string MaxGuestDiskIOPS { get; private set; }
        public string AvgGuestDiskReadMBps { get; private set; }
        public string MaxGuestDiskReadMBps { get; private set; }
        public string AvgGuestDiskWriteMBps { get; private set; }
        public string MaxGuestDiskWriteMBps { get; private set; }
        public string AvgGuestDiskReadIOPS { get; private set; }
        public string MaxGuestDiskReadIOPS { get; private set; }
        public string AvgGuestDiskWriteIOPS { get; private set; }
        public string MaxGuestDiskWriteIOPS { get; private set; }
        /// <summary>
        /// AvgCurrentPowerW and MaxCurrentPowerW sit beside the plain CurrentPowerW declared
        /// earlier; all three are independent strings.
        /// </summary>
        public string AvgCurrentPowerW { get; private set; }
        public string MaxCurrentPowerW { get; private set; }
        public string DiskVolumeName { get; private set; }
        public string DiskVolumeNumber { get; private set; }
        /// <summary>
        /// UniqueId is unrelated to the Uuid key above; the values are simply "UniqueId" and
        /// "Uuid".
        /// </summary>
        public string UniqueId { get; private set; }
        public string DiskArray { get; private set; }
        public string StoragePool { get; private set; }
        public string DatastoreName { get; private set; }
        public string DatastoreVMCount { get; private set; }
        public string DatastoreLimitGB { get; private set; }
        public string DatastoreLimitPercent { get; private set; }
        public string DatastoreLimitVMCount { get; private set; }
        public string VMCreationCandidate { get; private set; }
        public string RdmStatus { get; private set; }
        public string ConsumedGB { get; private set; }
        public string LunReservationIOPS { get; private set; }
        public string LunLimitIOPS { get; private set; }
        /// <summary>
        /// The LUN Avg/Max keys keep the unit in the name, e.g. "AvgLunAverageResponseMicrosec", so
        /// the unit is part of the key string.
        /// </summary>
        public string AvgLunTransferMBps { get; private set; }
        public string MaxLunTransferMBps { get; private set; }
        public string AvgLunIOPS { get; private set; }
        public string MaxLunIOPS { get; private set; }
        public string AvgLunAverageTransferLengthKB { get; private set; }
        public string MaxLunAverageTransferLengthKB { get; private set; }
        public string AvgLunAverageResponseMicrosec { get; private set; }
        public string MaxLunAverageResponseMicrosec { get; private set; }
        public string ResourcePoolName { get; private set; }
        public string ResourceType { get; private set; }
        /// <summary>
        /// Capacity through NotActuallyConsumedPercent form groups: a base key and a Format key,
        /// plus a Percent key for all but Capacity. An example is Reserved, ReservedFormat,
        /// ReservedPercent.
        /// </summary>
        public string Capacity { get; private set; }
        public string CapacityFormat { get; private set; }
        public string Reserved { get; private set; }
        public string ReservedFormat { get; private set; }
        public string ReservedPercent { get; private set; }
        public string NotReserved { get; private set; }
        public string NotReservedFormat { get; private set; }
        public string NotReservedPercent { get; private set; }
        public string Consumed { get; private set; }
        public string ConsumedFormat { get; private set; }
        public string ConsumedPercent { get; private set; }
        public string NotConsumed { get; private set; }
        public string NotConsumedFormat { get; private set; }
        public string NotConsumedPercent { get; private set; }
        public string ActuallyConsumed { get; private set; }
        public string ActuallyConsumedFormat { get; private set; }
        public string ActuallyConsumedPercent { get; private set; }
        public string NotActuallyConsumed { get; private set; }
        public string NotActuallyConsumedFormat { get; private set; }
        public string NotActuallyConsumedPercent { get; private set; }
        public string AssignedGroup { get; private set; }
        public string ParentResourcePool { get; private set; }
        public string MachineProfileName { get; private set; }
        public string VMCount { get; private set; }
        // Job & Event & Log & Performance
        public string DateTime { get; private set; }
        public string StartTime { get; private set; }
        public string EndTime { get; private set; }
        public string SourceName { get; private set; }
        public string TargetName { get; private set; }
        /// <summary>
        /// JobId, EventId and the other keys here are only text. CellData.New picks a cell's type
        /// from the value passed, never from the key.
        /// </summary>
        public string JobId { get; private set; }
        public string JobStatus { get; private set; }
        public string EventId { get; private set; }
        public string EventStatus { get; private set; }
        public string LogLevel { get; private set; }
        public string Message { get; private set; }
        public string RequestAddress { get; private set; }
        public string Period { get; private set; }
        // Performance
        public string Interval { get; private set; }
        /// <summary>
        /// Interval, MaxTime, MinTime, MaxValue, MinValue and AvgValue do not name a measure,
        /// unlike the Avg/Max keys above that embed one.
        /// </summary>
        public string MaxTime { get; private set; }
        public string MinTime { get; private set; }
        public string MaxValue { get; private set; }
        public string MinValue { get; private set; }
        public string AvgValue { get; private set; }

        /// <summary>
        /// GetProperties() with no flags returns the public properties, and all of them here are
        /// public instance strings, so each gets its name. Reflection can call a private setter,
        /// which is why private set does not block the assignment. A property of another type, or a
        /// getter-only one, would make SetValue throw every time a ColumnKey is created.
        /// </summary>
        public ColumnKey()
        {
            var type = typeof(ColumnKey);
            // GetProperties does not guarantee an order. That is harmless here because each
            // assignment is independent.
            foreach (var info in type.GetProperties())
            {
                // Writes a name into the property of that name, e.g. "MemorySizeMB" into
                // MemorySizeMB. The reflection runs on every construction, so a caller making many
                // lookups can keep one instance.
                info.SetValue(this, info.Name);
            }
        }
    }
}
