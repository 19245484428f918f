/*
 * Supplies table name strings in the same way as the column keys. The constructor reflects over
 * every public property and stores each property's own name in it, so new TableKey().VMList is
 * "VMList". The properties form families: list and history tables, partition summaries,
 * per-measure graph tables with VMServer, VM and PM prefixes, a Summary partner for each graph
 * table, resource pool breakdowns and LUN tables. The key text is the property name, so renaming a
 * property changes the string every caller gets.
 */
using System.Reflection;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// With no access modifier this class is internal to its assembly, like ColumnKey. Each
    /// property must remain a string with a setter for the constructor to succeed.
    /// </summary>
    class TableKey
    {
        /// <summary>
        /// ReportSummary comes first, but declaration order has no effect on any key; only the name
        /// matters.
        /// </summary>
        public string ReportSummary { get; private set; }
        // Job & Event & Log
        public string VMServerList { get; private set; }
        /// <summary>
        /// VMServerList, VMList, PMList and StorageList, like the three history tables after them,
        /// are single keys with no Summary partner.
        /// </summary>
        public string VMList { get; private set; }        
        public string PMList { get; private set; }        
        public string StorageList { get; private set; }
        public string JobHistory { get; private set; }
        public string EventHistory { get; private set; }
        public string LogHistory { get; private set; }
        // Partition
        public string ResourcePoolSummary { get; private set; }
        /// <summary>
        /// ResourcePoolSummary and SubResourcePoolSummary end in "Summary" but pair with no graph
        /// key; the suffix is only part of their names.
        /// </summary>
        public string SubResourcePoolSummary { get; private set; }
        /// <summary>
        /// The VMCreatableCount pair follows the same shape as the summary pair: one ResourcePool
        /// key and one SubResourcePool key.
        /// </summary>
        public string ResourcePoolVMCreatableCount { get; private set; }
        public string SubResourcePoolVMCreatableCount { get; private set; }
        // Graph
        public string VMServerCpuUsageMHz { get; private set; }
        /// <summary>
        /// Eighteen VMServer graph keys run from VMServerCpuUsageMHz to VMServerCurrentPowerW. Each
        /// has a partner in the next block with "Summary" appended, e.g. VMServerCpuUsageMHz and
        /// VMServerCpuUsageMHzSummary.
        /// </summary>
        public string VMServerCpuUsagePercent { get; private set; }
        public string VMServerCpuSystemUsagePercent { get; private set; }
        public string VMServerCpuUserUsagePercent { get; private set; }
        public string VMServerMemoryUsageMB { get; private set; }
        public string VMServerMemoryUsagePercent { get; private set; }
        public string VMServerNetworkTransferMBps { get; private set; }
        public string VMServerNetworkReceptionMBps { get; private set; }
        public string VMServerNetworkTransmissionMBps { get; private set; }
        public string VMServerDiskTransferMBps { get; private set; }
        public string VMServerDiskIOPS { get; private set; }
        public string VMServerDiskReadMBps { get; private set; }
        public string VMServerDiskWriteMBps { get; private set; }
        public string VMServerDiskReadIOPS { get; private set; }
        public string VMServerDiskWriteIOPS { get; private set; }
        /// <summary>
        /// The column keys have DiskUsageGB and DiskUsagePercent only without Avg/Max prefixes,
        /// unlike most other measures in these graph blocks.
        /// </summary>
        public string VMServerDiskUsageGB { get; private set; }
        public string VMServerDiskUsagePercent { get; private set; }
        public string VMServerCurrentPowerW { get; private set; }
        // Graph(summary)
        public string VMServerCpuUsageMHzSummary { get; private set; }
        /// <summary>
        /// Each summary key differs from its graph key only by the suffix. A check such as
        /// EndsWith("Summary") separates the two sets in this section, but it would also match
        /// ResourcePoolSummary and SubResourcePoolSummary above.
        /// </summary>
        public string VMServerCpuUsagePercentSummary { get; private set; }
        public string VMServerCpuSystemUsagePercentSummary { get; private set; }
        public string VMServerCpuUserUsagePercentSummary { get; private set; }
        public string VMServerMemoryUsageMBSummary { get; private set; }
        public string VMServerMemoryUsagePercentSummary { get; private set; }
        public string VMServerNetworkTransferMBpsSummary { get; private set; }
        public string VMServerNetworkReceptionMBpsSummary { get; private set; }
        public string VMServerNetworkTransmissionMBpsSummary { get; private set; }
        public string VMServerDiskTransferMBpsSummary { get; private set; }
        public string VMServerDiskIOPSSummary { get; private set; }
        public string VMServerDiskReadMBpsSummary { get; private set; }
        public string VMServerDiskWriteMBpsSummary { get; private set; }
        public string VMServerDiskReadIOPSSummary { get; private set; }
        public string VMServerDiskWriteIOPSSummary { get; private set; }
        public string VMServerDiskUsageGBSummary { get; private set; }
        public string VMServerDiskUsagePercentSummary { get; private set; }
        public string VMServerCurrentPowerWSummary { get; private set; }
        // Graph
        public string VMCpuUsageMHz { get; private set; }
        /// <summary>
        /// There are 34 VM graph keys from VMCpuUsageMHz to VMGuestDiskUsagePercent, each with a
        /// Summary partner below. Unlike VMServer and PM, VM has Guest and Host variants and no
        /// CurrentPowerW key.
        /// </summary>
        public string VMCpuUsagePercent { get; private set; }
        public string VMCpuSystemUsagePercent { get; private set; }
        public string VMCpuUserUsagePercent { get; private set; }
        /// <summary>
        /// The Guest and Host infix follows the VM prefix, e.g. VMGuestCpuUsageMHz. This matches
        /// the AvgGuest/AvgHost pattern of the column keys.
        /// </summary>
        public string VMGuestCpuUsageMHz { get; private set; }
        public string VMGuestCpuUsagePercent { get; private set; }
        public string VMHostCpuUsageMHz { get; private set; }
        public string VMHostCpuUsagePercent { get; private set; }
        public string VMMemoryUsageMB { get; private set; }
        public string VMMemoryUsagePercent { get; private set; }
        public string VMGuestMemoryUsageMB { get; private set; }
        public string VMGuestMemoryUsagePercent { get; private set; }
        public string VMHostMemoryUsageMB { get; private set; }
        public string VMHostMemoryUsagePercent { get; private set; }
        public string VMNetworkTransferMBps { get; private set; }
        public string VMNetworkReceptionMBps { get; private set; }
        public string VMNetworkTransmissionMBps { get; private set; }
        /// <summary>
        /// Only the Transfer network measure has a Guest form here, just as in the column keys.
        /// </summary>
        public string VMGuestNetworkTransferMBps { get; private set; }
        public string VMDiskTransferMBps { get; private set; }
        public string VMDiskIOPS { get; private set; }
        public string VMDiskReadMBps { get; private set; }
        public string VMDiskWriteMBps { get; private set; }
        public string VMDiskReadIOPS { get; private set; }
        public string VMDiskWriteIOPS { get; private set; }
        public string VMDiskUsageGB { get; private set; }
        public string VMDiskUsagePercent { get; private set; }
        public string VMGuestDiskTransferMBps { get; private set; }
        public string VMGuestDiskIOPS { get; private set; }
        public string VMGuestDiskReadMBps { get; private set; }
        public string VMGuestDiskWriteMBps { get; private set; }
        public string VMGuestDiskReadIOPS { get; private set; }
        public string VMGuestDiskWriteIOPS { get; private set; }
        /// <summary>
        /// VMGuestDiskUsageGB and VMGuestDiskUsagePercent have no counterpart in the VMServer or PM
        /// blocks.
        /// </summary>
        public string VMGuestDiskUsageGB { get; private set; }
        public string VMGuestDiskUsagePercent { get; private set; }
        // Graph(summary)
        public string VMCpuUsageMHzSummary { get; private set; }
        /// <summary>
        /// The VM summary block follows the order of the graph block above. That order is for
        /// reading only, since each key is set on its own.
        /// </summary>
        public string VMCpuUsagePercentSummary { get; private set; }
        public string VMCpuSystemUsagePercentSummary { get; private set; }
        public string VMCpuUserUsagePercentSummary { get; private set; }
        public string VMGuestCpuUsageMHzSummary { get; private set; }
        public string VMGuestCpuUsagePercentSummary { get; private set; }
        public string VMHostCpuUsageMHzSummary { get; private set; }
        public string VMHostCpuUsagePercentSummary { get; private set; }
        public string VMMemoryUsageMBSummary { get; private set; }
        public string VMMemoryUsagePercentSummary { get; private set; }
        public string VMGuestMemoryUsageMBSummary { get; private set; }
        public string VMGuestMemoryUsagePercentSummary { get; private set; }
        public string VMHostMemoryUsageMBSummary { get; private set; }
        public string VMHostMemoryUsagePercentSummary { get; private set; }
        public string VMNetworkTransferMBpsSummary { get; private set; }
        public string VMNetworkReceptionMBpsSummary { get; private set; }
        public string VMNetworkTransmissionMBpsSummary { get; private set; }
        public string VMGuestNetworkTransferMBpsSummary { get; private set; }
        public string VMDiskTransferMBpsSummary { get; private set; }
        public string VMDiskIOPSSummary { get; private set; }
        public string VMDiskReadMBpsSummary { get; private set; }
        public string VMDiskWriteMBpsSummary { get; private set; }
        public string VMDiskReadIOPSSummary { get; private set; }
        public string VMDiskWriteIOPSSummary { get; private set; }
        public string VMDiskUsageGBSummary { get; private set; }
        public string VMDiskUsagePercentSummary { get; private set; }
        public string VMGuestDiskTransferMBpsSummary { get; private set; }
        public string VMGuestDiskIOPSSummary { get; private set; }
        public string VMGuestDiskReadMBpsSummary { get; private set; }
        public string VMGuestDiskWriteMBpsSummary { get; private set; }
        public string VMGuestDiskReadIOPSSummary { get; private set; }
        public string VMGuestDiskWriteIOPSSummary { get; private set; }
        public string VMGuestDiskUsageGBSummary { get; private set; }
        public string VMGuestDiskUsagePercentSummary { get; private set; }
        // Graph
        public string PMCpuUsageMHz { get; private set; }
        /// <summary>
        /// The PM graph keys repeat the eighteen VMServer measures with the PM prefix, ending with
        /// PMCurrentPowerW.
        /// </summary>
        public string PMCpuUsagePercent { get; private set; }
        public string PMCpuSystemUsagePercent { get; private set; }
        public string PMCpuUserUsagePercent { get; private set; }
        public string PMMemoryUsageMB { get; private set; }
        public string PMMemoryUsagePercent { get; private set; }
        public string PMNetworkTransferMBps { get; private set; }
        public string PMNetworkReceptionMBps { get; private set; }
        public string PMNetworkTransmissionMBps { get; private set; }
        public string PMDiskTransferMBps { get; private set; }
        public string PMDiskIOPS { get; private set; }
        public string PMDiskReadMBps { get; private set; }
        public string PMDiskWriteMBps { get; private set; }
        public string PMDiskReadIOPS { get; private set; }
        public string PMDiskWriteIOPS { get; private set; }
        public string PMDiskUsageGB { get; private set; }
        public string PMDiskUsagePercent { get; private set; }
        public string PMCurrentPowerW { get; private set; }
        // Graph(summary)
        public string PMCpuUsageMHzSummary { get; private set; }
        /// <summary>
        /// One PM Summary partner per PM graph key, in the same order.
        /// </summary>
        public string PMCpuUsagePercentSummary { get; private set; }
        public string PMCpuSystemUsagePercentSummary { get; private set; }
        public string PMCpuUserUsagePercentSummary { get; private set; }
        public string PMMemoryUsageMBSummary { get; private set; }
        public string PMMemoryUsagePercentSummary { get; private set; }
        public string PMNetworkTransferMBpsSummary { get; private set; }
        public string PMNetworkReceptionMBpsSummary { get; private set; }
        public string PMNetworkTransmissionMBpsSummary { get; private set; }
        public string PMDiskTransferMBpsSummary { get; private set; }
        public string PMDiskIOPSSummary { get; private set; }
        public string PMDiskReadMBpsSummary { get; private set; }
        public string PMDiskWriteMBpsSummary { get; private set; }
        public string PMDiskReadIOPSSummary { get; private set; }
        public string PMDiskWriteIOPSSummary { get; private set; }
        public string PMDiskUsageGBSummary { get; private set; }
        public string PMDiskUsagePercentSummary { get; private set; }
        public string PMCurrentPowerWSummary { get; private set; }
        // Resource Pool
        public string ResourcePoolVM { get; private set; }
        /// <summary>
        /// ResourcePoolVM, ResourcePoolCpu, ResourcePoolVcpu, ResourcePoolMemory and
        /// ResourcePoolDatastore name five resources. Each resource then gets a nine-key set:
        /// Capacity, Reserved, Consumed, ActuallyConsumed and NotConsumed, plus a Percent form of
        /// each except Capacity.
        /// </summary>
        public string ResourcePoolCpu { get; private set; }
        public string ResourcePoolVcpu { get; private set; }
        public string ResourcePoolMemory { get; private set; }
        public string ResourcePoolDatastore { get; private set; }
        public string ResourcePoolVMCapacity { get; private set; }
        /// <summary>
        /// Unlike the column keys, these table keys have no NotReserved or NotActuallyConsumed
        /// form; only NotConsumed appears.
        /// </summary>
        public string ResourcePoolVMReserved { get; private set; }
        public string ResourcePoolVMReservedPercent { get; private set; }
        public string ResourcePoolVMConsumed { get; private set; }
        public string ResourcePoolVMConsumedPercent { get; private set; }
        public string ResourcePoolVMActuallyConsumed { get; private set; }
        public string ResourcePoolVMActuallyConsumedPercent { get; private set; }
        public string ResourcePoolVMNotConsumed { get; private set; }
        public string ResourcePoolVMNotConsumedPercent { get; private set; }
        /// <summary>
        /// The Cpu set follows the same nine-key pattern as the VM set above.
        /// </summary>
        public string ResourcePoolCpuCapacity { get; private set; }
        public string ResourcePoolCpuReserved { get; private set; }
        public string ResourcePoolCpuReservedPercent { get; private set; }
        public string ResourcePoolCpuConsumed { get; private set; }
        public string ResourcePoolCpuConsumedPercent { get; private set; }
        public string ResourcePoolCpuActuallyConsumed { get; private set; }
        public string ResourcePoolCpuActuallyConsumedPercent { get; private set; }
        public string ResourcePoolCpuNotConsumed { get; private set; }
        public string ResourcePoolCpuNotConsumedPercent { get; private set; }
        /// <summary>
        /// The Vcpu set follows that pattern as well; Vcpu and Cpu are separate prefixes, so
        /// "ResourcePoolVcpuCapacity" never equals "ResourcePoolCpuCapacity".
        /// </summary>
        public string ResourcePoolVcpuCapacity { get; private set; }
        public string ResourcePoolVcpuReserved { get; private set; }
        public string ResourcePoolVcpuReservedPercent { get; private set; }
        public string ResourcePoolVcpuConsumed { get; private set; }
        public string ResourcePoolVcpuConsumedPercent { get; private set; }
        public string ResourcePoolVcpuActuallyConsumed { get; private set; }
        public string ResourcePoolVcpuActuallyConsumedPercent { get; private set; }
        public string ResourcePoolVcpuNotConsumed { get; private set; }
        public string ResourcePoolVcpuNotConsumedPercent { get; private set; }
        /// <summary>
        /// The Memory set follows the same nine-key pattern.
        /// </summary>
        public string ResourcePoolMemoryCapacity { get; private set; }
        public string ResourcePoolMemoryReserved { get; private set; }
        public string ResourcePoolMemoryReservedPercent { get; private set; }
        public string ResourcePoolMemoryConsumed { get; private set; }
        public string ResourcePoolMemoryConsumedPercent { get; private set; }
        public string ResourcePoolMemoryActuallyConsumed { get; private set; }
        public string ResourcePoolMemoryActuallyConsumedPercent { get; private set; }
        public string ResourcePoolMemoryNotConsumed { get; private set; }
        public string ResourcePoolMemoryNotConsumedPercent { get; private set; }
        /// <summary>
        /// The Datastore set is the last of the five and follows the same nine-key pattern.
        /// </summary>
        public string ResourcePoolDatastoreCapacity { get; private set; }
        public string ResourcePoolDatastoreReserved { get; private set; }
        public string ResourcePoolDatastoreReservedPercent { get; private set; }
        public string ResourcePoolDatastoreConsumed { get; private set; }
        public string ResourcePoolDatastoreConsumedPercent { get; private set; }
        public string ResourcePoolDatastoreActuallyConsumed { get; private set; }
        public string ResourcePoolDatastoreActuallyConsumedPercent { get; private set; }
        public string ResourcePoolDatastoreNotConsumed { get; private set; }
        public string ResourcePoolDatastoreNotConsumedPercent { get; private set; }
        // LUN
        public string LunTransferMBps { get; private set; }
        /// <summary>
        /// Four LUN keys, each with a Summary partner in the next block, e.g. LunIOPS and
        /// LunIOPSSummary. The column keys carry the same measures as Avg/Max pairs such as
        /// AvgLunIOPS.
        /// </summary>
        public string LunIOPS { get; private set; }
        public string LunAverageTransferLengthKB { get; private set; }
        public string LunAverageResponseMicrosec { get; private set; }
        // LUN(Summary)
        public string LunTransferMBpsSummary { get; private set; }
        /// <summary>
        /// These LUN Summary keys follow the same suffix rule as the graph summaries above.
        /// </summary>
        public string LunIOPSSummary { get; private set; }
        public string LunAverageTransferLengthKBSummary { get; private set; }
        public string LunAverageResponseMicrosecSummary { get; private set; }
        /// <summary>
        /// Uses the same reflection loop as ColumnKey: GetProperties returns the public properties,
        /// and SetValue reaches each private setter. A property of a non-string type, or one with
        /// no setter, would make construction throw for every caller.
        /// </summary>
        public TableKey()
        {
            var type = typeof(TableKey);
            // Enumeration order is unspecified, which is harmless because no assignment depends on
            // another.
            foreach (var info in type.GetProperties())
            {
                // Stores a name such as "LunIOPSSummary" into LunIOPSSummary. More than two
                // hundred properties are reflected on every new TableKey.
                info.SetValue(this, info.Name);
            }
        }
    }
}
