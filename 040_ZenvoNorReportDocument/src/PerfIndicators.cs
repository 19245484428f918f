/*
 * Builds fixed lookup tables that tie report columns and tables to named performance indicators,
 * then reduces a performance series to one figure and rescales it. The constructor fills three
 * groups of dictionaries: column key to a setting with an aggregation method (plus a reverse map
 * from indicator to every column setting that uses it), table key to a setting, and table plus
 * column key to a setting (plus a per-table reverse map by indicator). Each getter returns null
 * when a key is absent. Calculate takes a series and one of these settings, applies the setting's
 * method (average, max or latest) and then its unit conversion.
 */
using Caltetix.SystemMonitor.Performance;
using System.Collections.Generic;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// パフォーマンスデータの集計指標を保持するクラスです。
    /// 集計指標を容易に取得するメソッドを備えます。
    /// </summary>
    internal class PerfIndicators
    {
        #region Members
        /// <summary>
        /// Holds the key source passed to the constructor; it is private and only set there, and
        /// the table-building methods read their table key strings through the name TableKey.
        /// </summary>
        private TableKey TableKey { set; get; }
        /// <summary>
        /// Holds the column key source passed to the constructor; the column and table-and-column
        /// map builders read their column key strings through the name ColumnKey.
        /// </summary>
        private ColumnKey ColumnKey { set; get; }

        // キー：ColumnKey
        private Dictionary<string, PerfDataSetting> cpMap =
            new Dictionary<string, PerfDataSetting>();

        // キー：Indicator
        private Dictionary<string, List<PerfDataSetting>> cpReverseMap =
            new Dictionary<string, List<PerfDataSetting>>();

        // キー：TableKey
        private Dictionary<string, PerfDataSetting> tpMap =
            new Dictionary<string, PerfDataSetting>();

        // キー：TableKey
        private Dictionary<string, Dictionary<string, PerfDataSetting>> tcpMap =
            new Dictionary<string, Dictionary<string, PerfDataSetting>>();

        // キー：TableKey
        private Dictionary<string, Dictionary<string, PerfDataSetting>> tcpReverseMap =
            new Dictionary<string, Dictionary<string, PerfDataSetting>>();
        #endregion

        #region Constructor
        /// <summary>
        /// <para>
        /// コンストラクタです。リソース(列や表)に紐づけられた帳票データ単位をマッピングした値を保持します。
        /// </para>
        /// </summary>
        /// <param name="tkey"></param>
        /// <param name="ckey"></param>
        public PerfIndicators(TableKey tkey, ColumnKey ckey)
        {
            // The key sources are stored first, and only then do the three builders run. Every map
            // is therefore filled once, here, and the instance is ready for lookups as soon as
            // construction returns; nothing in this class clears or rebuilds the maps afterwards.
            this.TableKey = tkey;
            this.ColumnKey = ckey;

            // 列→集計指標のマップ
            SetColumnCalculationMap();
            // 表→集計指標のマップ
            SetTableIndicatorMap();
            // 表&列→集計指標のマップ
            SetTableColumnIndicatorMap();
        }
        #endregion

        #region MapSetting
        #region for nested column (same resource context)
        /// <summary>
        /// <para>
        /// 列→集計処理方式のマップを設定します。
        /// </para>
        /// </summary>
        private void SetColumnCalculationMap()
        {
            #region VM
            // VM
            Add(ColumnKey.AvgCpuUsageMHz, "CPU Usage (MHz)", CalculationMethod.Average);
            // Average and Max columns for one measurement share the same indicator string. So the
            // reverse lookup for "CPU Usage (MHz)" yields a list of two settings, Average first
            // and Max second, in the order of these calls, while each column key maps to exactly
            // one setting.
            Add(ColumnKey.MaxCpuUsageMHz, "CPU Usage (MHz)", CalculationMethod.Max);
            Add(ColumnKey.AvgCpuUsagePercent, "CPU Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxCpuUsagePercent, "CPU Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgCpuSystemUsagePercent, "CPU System Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxCpuSystemUsagePercent, "CPU System Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgCpuUserUsagePercent, "CPU User Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxCpuUserUsagePercent, "CPU User Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestCpuUsageMHz, "Guest CPU Usage (MHz)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestCpuUsageMHz, "Guest CPU Usage (MHz)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestCpuUsagePercent, "Guest CPU Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestCpuUsagePercent, "Guest CPU Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgHostCpuUsageMHz, "Host CPU Usage (MHz)", CalculationMethod.Average);
            Add(ColumnKey.MaxHostCpuUsageMHz, "Host CPU Usage (MHz)", CalculationMethod.Max);
            Add(ColumnKey.AvgHostCpuUsagePercent, "Host CPU Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxHostCpuUsagePercent, "Host CPU Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgMemoryUsageMB, "Physical Memory Space (MB)", CalculationMethod.Average);
            Add(ColumnKey.MaxMemoryUsageMB, "Physical Memory Space (MB)", CalculationMethod.Max);
            Add(ColumnKey.AvgMemoryUsagePercent, "Physical Memory Space Ratio (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxMemoryUsagePercent, "Physical Memory Space Ratio (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestMemoryUsageMB, "Guest Memory Usage (MB)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestMemoryUsageMB, "Guest Memory Usage (MB)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestMemoryUsagePercent, "Guest Memory Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestMemoryUsagePercent, "Guest Memory Usage (%)", CalculationMethod.Max);
            Add(ColumnKey.AvgHostMemoryUsageMB, "Host Memory Usage (MB)", CalculationMethod.Average);
            Add(ColumnKey.MaxHostMemoryUsageMB, "Host Memory Usage (MB)", CalculationMethod.Max);
            Add(ColumnKey.AvgHostMemoryUsagePercent, "Host Memory Usage (%)", CalculationMethod.Average);
            Add(ColumnKey.MaxHostMemoryUsagePercent, "Host Memory Usage (%)", CalculationMethod.Max);
            // Entries labelled in Bytes/sec carry BytePrefixUp2, so the aggregated value is
            // divided by 1024 twice before it is reported. For example, an average of 2,097,152
            // bytes/sec becomes 2.0.
            Add(ColumnKey.AvgNetworkTransferMBps, "Network Packet Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxNetworkTransferMBps, "Network Packet Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgNetworkReceptionMBps, "Network Packet Reception Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxNetworkReceptionMBps, "Network Packet Reception Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgNetworkTransmissionMBps, "Network Packet Transmission Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxNetworkTransmissionMBps, "Network Packet Transmission Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgGuestNetworkTransferMBps, "Guest Network Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxGuestNetworkTransferMBps, "Guest Network Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgDiskTransferMBps, "Disk Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxDiskTransferMBps, "Disk Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgDiskIOPS, "Disk IO Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxDiskIOPS, "Disk IO Count (IO/sec)", CalculationMethod.Max);
            Add(ColumnKey.AvgDiskReadMBps, "Disk Read Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxDiskReadMBps, "Disk Read Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgDiskWriteMBps, "Disk Write Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxDiskWriteMBps, "Disk Write Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgDiskReadIOPS, "Disk Read Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxDiskReadIOPS, "Disk Read Count (IO/sec)", CalculationMethod.Max);
            Add(ColumnKey.AvgDiskWriteIOPS, "Disk Write Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxDiskWriteIOPS, "Disk Write Count (IO/sec)", CalculationMethod.Max);
            // Disk space columns use Latest rather than Average or Max, so only the last sample in
            // the series counts. BytePrefixUp then divides that sample once by 1024, so a last
            // value of 10,240 is reported as 10.
            Add(ColumnKey.DiskUsageGB, "Disk Space (MB)", CalculationMethod.Latest, UnitConversion.BytePrefixUp);
            Add(ColumnKey.DiskUsagePercent, "Disk Space Ratio (%)", CalculationMethod.Latest);
            Add(ColumnKey.AvgGuestDiskTransferMBps, "Guest Disk Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxGuestDiskTransferMBps, "Guest Disk Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgGuestDiskIOPS, "Guest Disk IO Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestDiskIOPS, "Guest Disk IO Count (IO/sec)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestDiskReadMBps, "Guest Disk Read Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxGuestDiskReadMBps, "Guest Disk Read Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgGuestDiskWriteMBps, "Guest Disk Write Transfer Rate (Bytes/sec)", CalculationMethod.Average, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.MaxGuestDiskWriteMBps, "Guest Disk Write Transfer Rate (Bytes/sec)", CalculationMethod.Max, UnitConversion.BytePrefixUp2);
            Add(ColumnKey.AvgGuestDiskReadIOPS, "Guest Disk Read Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestDiskReadIOPS, "Guest Disk Read Count (IO/sec)", CalculationMethod.Max);
            Add(ColumnKey.AvgGuestDiskWriteIOPS, "Guest Disk Write Count (IO/sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxGuestDiskWriteIOPS, "Guest Disk Write Count (IO/sec)", CalculationMethod.Max);
            Add(ColumnKey.GuestDiskUsageGB, "Guest Disk Usage (MB)", CalculationMethod.Latest, UnitConversion.BytePrefixUp);
            Add(ColumnKey.GuestDiskUsagePercent, "Guest Disk Usage (%)", CalculationMethod.Latest);
            #endregion

            #region PM
            // PM
            Add(ColumnKey.AvgCurrentPowerW, "Current Power (W)", CalculationMethod.Average);
            Add(ColumnKey.MaxCurrentPowerW, "Current Power (W)", CalculationMethod.Max);
            // Current power is the one indicator here with three column settings (Average, Max and
            // Latest), so its reverse lookup list holds three entries in that order.
            Add(ColumnKey.CurrentPowerW, "Current Power (W)", CalculationMethod.Latest);
            #endregion

            #region LUN
            // LUN
            Add(ColumnKey.AvgLunTransferMBps, "LUN Transfer Rate (MB/sec)", CalculationMethod.Average);
            // LUN entries pass no conversion, so they go through the three-argument overload and
            // get UnitConversion.None; their aggregated values are reported unscaled.
            Add(ColumnKey.MaxLunTransferMBps, "LUN Transfer Rate (MB/sec)", CalculationMethod.Max);
            Add(ColumnKey.AvgLunIOPS, "LUN IOPS", CalculationMethod.Average);
            Add(ColumnKey.MaxLunIOPS, "LUN IOPS", CalculationMethod.Max);
            Add(ColumnKey.AvgLunAverageTransferLengthKB, "LUN Average Transfer Length (KB)", CalculationMethod.Average);
            Add(ColumnKey.MaxLunAverageTransferLengthKB, "LUN Average Transfer Length (KB)", CalculationMethod.Max);
            Add(ColumnKey.AvgLunAverageResponseMicrosec, "LUN Average Response Time (micro sec)", CalculationMethod.Average);
            Add(ColumnKey.MaxLunAverageResponseMicrosec, "LUN Average Response Time (micro sec)", CalculationMethod.Max);
            #endregion
        }
        #endregion

        #region for nested table (between different resource context)
        /// <summary>
        /// <para>
        /// 表→集計指標のマップを設定します。
        /// </para>
        /// </summary>
        private void SetTableIndicatorMap()
        {
            #region VMServer
            // VMServer

            // VMServer_Performance
            Add(TableKey.VMServerCpuUsageMHz, "CPU Usage (MHz)");
            // Table entries use the two- or three-argument table overloads, which take no
            // aggregation method. Each stored setting therefore has CalculationMethod.None, and
            // its ColumnKey is null.
            Add(TableKey.VMServerCpuUsagePercent, "CPU Usage (%)");
            Add(TableKey.VMServerCpuSystemUsagePercent, "CPU System Usage (%)");
            Add(TableKey.VMServerCpuUserUsagePercent, "CPU User Usage (%)");
            Add(TableKey.VMServerMemoryUsageMB, "Physical Memory Space (MB)");
            Add(TableKey.VMServerMemoryUsagePercent, "Physical Memory Space Ratio (%)");
            // The unit conversion is chosen per table exactly as for the matching column entries,
            // so a table and its column counterparts scale values the same way when ConvertUnit is
            // applied.
            Add(TableKey.VMServerNetworkTransferMBps, "Network Packet Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerNetworkReceptionMBps, "Network Packet Reception Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerNetworkTransmissionMBps, "Network Packet Transmission Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerDiskTransferMBps, "Disk Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerDiskIOPS, "Disk IO Count (IO/sec)");
            Add(TableKey.VMServerDiskReadMBps, "Disk Read Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerDiskWriteMBps, "Disk Write Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMServerDiskReadIOPS, "Disk Read Count (IO/sec)");
            Add(TableKey.VMServerDiskWriteIOPS, "Disk Write Count (IO/sec)");
            Add(TableKey.VMServerDiskUsageGB, "Disk Space (MB)", UnitConversion.BytePrefixUp);
            // Each table key occupies one slot in the table map; adding the same key again would
            // replace the earlier setting rather than add a second one.
            Add(TableKey.VMServerDiskUsagePercent, "Disk Space Ratio (%)");

            // VMServer_PhysicalServerInfo
            Add(TableKey.VMServerCurrentPowerW, "Current Power (W)");
            #endregion

            #region VM
            // VM

            // VM_Performance
            Add(TableKey.VMCpuUsageMHz, "CPU Usage (MHz)");
            Add(TableKey.VMCpuUsagePercent, "CPU Usage (%)");
            Add(TableKey.VMCpuSystemUsagePercent, "CPU System Usage (%)");
            Add(TableKey.VMCpuUserUsagePercent, "CPU User Usage (%)");
            Add(TableKey.VMGuestCpuUsageMHz, "Guest CPU Usage (MHz)");
            Add(TableKey.VMGuestCpuUsagePercent, "Guest CPU Usage (%)");
            Add(TableKey.VMHostCpuUsageMHz, "Host CPU Usage (MHz)");
            Add(TableKey.VMHostCpuUsagePercent, "Host CPU Usage (%)");
            Add(TableKey.VMMemoryUsageMB, "Physical Memory Space (MB)");
            Add(TableKey.VMMemoryUsagePercent, "Physical Memory Space Ratio (%)");
            Add(TableKey.VMGuestMemoryUsageMB, "Guest Memory Usage (MB)");
            Add(TableKey.VMGuestMemoryUsagePercent, "Guest Memory Usage (%)");
            Add(TableKey.VMHostMemoryUsageMB, "Host Memory Usage (MB)");
            Add(TableKey.VMHostMemoryUsagePercent, "Host Memory Usage (%)");
            Add(TableKey.VMNetworkTransferMBps, "Network Packet Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMNetworkReceptionMBps, "Network Packet Reception Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMNetworkTransmissionMBps, "Network Packet Transmission Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMGuestNetworkTransferMBps, "Guest Network Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMDiskTransferMBps, "Disk Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMDiskIOPS, "Disk IO Count (IO/sec)");
            Add(TableKey.VMDiskReadMBps, "Disk Read Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMDiskWriteMBps, "Disk Write Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMDiskReadIOPS, "Disk Read Count (IO/sec)");
            Add(TableKey.VMDiskWriteIOPS, "Disk Write Count (IO/sec)");
            Add(TableKey.VMDiskUsageGB, "Disk Space (MB)", UnitConversion.BytePrefixUp);
            Add(TableKey.VMDiskUsagePercent, "Disk Space Ratio (%)");
            Add(TableKey.VMGuestDiskTransferMBps, "Guest Disk Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMGuestDiskIOPS, "Guest Disk IO Count (IO/sec)");
            Add(TableKey.VMGuestDiskReadMBps, "Guest Disk Read Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMGuestDiskWriteMBps, "Guest Disk Write Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.VMGuestDiskReadIOPS, "Guest Disk Read Count (IO/sec)");
            Add(TableKey.VMGuestDiskWriteIOPS, "Guest Disk Write Count (IO/sec)");
            Add(TableKey.VMGuestDiskUsageGB, "Guest Disk Usage (MB)", UnitConversion.BytePrefixUp);
            Add(TableKey.VMGuestDiskUsagePercent, "Guest Disk Usage (%)");
            #endregion

            #region PM
            // PM

            // PM_Performance
            Add(TableKey.PMCpuUsageMHz, "CPU Usage (MHz)");
            Add(TableKey.PMCpuUsagePercent, "CPU Usage (%)");
            Add(TableKey.PMCpuSystemUsagePercent, "CPU System Usage (%)");
            Add(TableKey.PMCpuUserUsagePercent, "CPU User Usage (%)");
            Add(TableKey.PMMemoryUsageMB, "Physical Memory Space (MB)");
            Add(TableKey.PMMemoryUsagePercent, "Physical Memory Space Ratio (%)");
            Add(TableKey.PMNetworkTransferMBps, "Network Packet Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMNetworkReceptionMBps, "Network Packet Reception Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMNetworkTransmissionMBps, "Network Packet Transmission Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMDiskTransferMBps, "Disk Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMDiskIOPS, "Disk IO Count (IO/sec)");
            Add(TableKey.PMDiskReadMBps, "Disk Read Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMDiskWriteMBps, "Disk Write Transfer Rate (Bytes/sec)", UnitConversion.BytePrefixUp2);
            Add(TableKey.PMDiskReadIOPS, "Disk Read Count (IO/sec)");
            Add(TableKey.PMDiskWriteIOPS, "Disk Write Count (IO/sec)");
            Add(TableKey.PMDiskUsageGB, "Disk Space (MB)", UnitConversion.BytePrefixUp);
            Add(TableKey.PMDiskUsagePercent, "Disk Space Ratio (%)");

            // PM_PhysicalServerInfo
            Add(TableKey.PMCurrentPowerW, "Current Power (W)");
            #endregion

            #region ResourcePool
            // ResourcePoolVM
            Add(TableKey.ResourcePoolVMCapacity, "VMNumber.Capacity");
            Add(TableKey.ResourcePoolVMReserved, "VMNumber.Reserved");
            Add(TableKey.ResourcePoolVMReservedPercent, "VMNumber.Reserved (%)");
            Add(TableKey.ResourcePoolVMConsumed, "VMNumber.Consumed");
            Add(TableKey.ResourcePoolVMConsumedPercent, "VMNumber.Consumed (%)");
            Add(TableKey.ResourcePoolVMActuallyConsumed, "VMNumber.ActuallyConsumed");
            Add(TableKey.ResourcePoolVMActuallyConsumedPercent, "VMNumber.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolVMNotConsumed, "VMNumber.Unused");
            Add(TableKey.ResourcePoolVMNotConsumedPercent, "VMNumber.Unused (%)");

            // ResourcePoolCpu
            Add(TableKey.ResourcePoolCpuCapacity, "CPU.Capacity (MHz)");
            Add(TableKey.ResourcePoolCpuReserved, "CPU.Reserved (MHz)");
            Add(TableKey.ResourcePoolCpuReservedPercent, "CPU.Reserved (%)");
            Add(TableKey.ResourcePoolCpuConsumed, "CPU.Consumed (MHz)");
            Add(TableKey.ResourcePoolCpuConsumedPercent, "CPU.Consumed (%)");
            Add(TableKey.ResourcePoolCpuActuallyConsumed, "CPU.ActuallyConsumed (MHz)");
            Add(TableKey.ResourcePoolCpuActuallyConsumedPercent, "CPU.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolCpuNotConsumed, "CPU.Unused (MHz)");
            Add(TableKey.ResourcePoolCpuNotConsumedPercent, "CPU.Unused (%)");

            // ResourcePoolVcpu
            Add(TableKey.ResourcePoolVcpuCapacity, "vCPUNumber.Capacity");
            Add(TableKey.ResourcePoolVcpuReserved, "vCPUNumber.Reserved");
            Add(TableKey.ResourcePoolVcpuReservedPercent, "vCPUNumber.Reserved (%)");
            Add(TableKey.ResourcePoolVcpuConsumed, "vCPUNumber.Consumed");
            Add(TableKey.ResourcePoolVcpuConsumedPercent, "vCPUNumber.Consumed (%)");
            Add(TableKey.ResourcePoolVcpuActuallyConsumed, "vCPUNumber.ActuallyConsumed");
            Add(TableKey.ResourcePoolVcpuActuallyConsumedPercent, "vCPUNumber.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolVcpuNotConsumed, "vCPUNumber.Unused");
            Add(TableKey.ResourcePoolVcpuNotConsumedPercent, "vCPUNumber.Unused (%)");

            // ResourcePoolMemory
            Add(TableKey.ResourcePoolMemoryCapacity, "Memory.Capacity (MB)");
            Add(TableKey.ResourcePoolMemoryReserved, "Memory.Reserved (MB)");
            Add(TableKey.ResourcePoolMemoryReservedPercent, "Memory.Reserved (%)");
            Add(TableKey.ResourcePoolMemoryConsumed, "Memory.Consumed (MB)");
            Add(TableKey.ResourcePoolMemoryConsumedPercent, "Memory.Consumed (%)");
            Add(TableKey.ResourcePoolMemoryActuallyConsumed, "Memory.ActuallyConsumed (MB)");
            Add(TableKey.ResourcePoolMemoryActuallyConsumedPercent, "Memory.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolMemoryNotConsumed, "Memory.Unused (MB)");
            Add(TableKey.ResourcePoolMemoryNotConsumedPercent, "Memory.Unused (%)");

            // ResourcePoolDatastore
            Add(TableKey.ResourcePoolDatastoreCapacity, "Datastore.Capacity (GB)");
            Add(TableKey.ResourcePoolDatastoreReserved, "Datastore.Reserved (GB)");
            Add(TableKey.ResourcePoolDatastoreReservedPercent, "Datastore.Reserved (%)");
            Add(TableKey.ResourcePoolDatastoreConsumed, "Datastore.Consumed (GB)");
            Add(TableKey.ResourcePoolDatastoreConsumedPercent, "Datastore.Consumed (%)");
            Add(TableKey.ResourcePoolDatastoreActuallyConsumed, "Datastore.ActuallyConsumed (GB)");
            Add(TableKey.ResourcePoolDatastoreActuallyConsumedPercent, "Datastore.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolDatastoreNotConsumed, "Datastore.Unused (GB)");
            Add(TableKey.ResourcePoolDatastoreNotConsumedPercent, "Datastore.Unused (%)");
            #endregion

            #region LUN
            // LUN_Information
            Add(TableKey.LunTransferMBps, "LUN Transfer Rate (MB/sec)");
            // LUN tables, like the LUN columns, carry no unit conversion.
            Add(TableKey.LunIOPS, "LUN IOPS");
            Add(TableKey.LunAverageTransferLengthKB, "LUN Average Transfer Length (KB)");
            Add(TableKey.LunAverageResponseMicrosec, "LUN Average Response Time (micro sec)");
            #endregion
        }

        /// <summary>
        /// <para>
        /// 表&列→集計指標のマップを設定します。
        /// ResourcePoolVM以下のテーブルを対象とします。
        /// </para>
        /// </summary>
        private void SetTableColumnIndicatorMap()
        {
            #region ResourcePool
            // ResourcePoolVM
            Add(TableKey.ResourcePoolVM, ColumnKey.Capacity, "VMNumber.Capacity");
            // The same column keys (Capacity, Reserved, and so on) repeat for every resource pool
            // table. The per-table inner dictionary keeps them apart, so ResourcePoolVM with
            // Capacity and ResourcePoolCpu with Capacity resolve to different indicators.
            Add(TableKey.ResourcePoolVM, ColumnKey.Reserved, "VMNumber.Reserved");
            Add(TableKey.ResourcePoolVM, ColumnKey.ReservedPercent, "VMNumber.Reserved (%)");
            Add(TableKey.ResourcePoolVM, ColumnKey.Consumed, "VMNumber.Consumed");
            Add(TableKey.ResourcePoolVM, ColumnKey.ConsumedPercent, "VMNumber.Consumed (%)");
            Add(TableKey.ResourcePoolVM, ColumnKey.ActuallyConsumed, "VMNumber.ActuallyConsumed");
            Add(TableKey.ResourcePoolVM, ColumnKey.ActuallyConsumedPercent, "VMNumber.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolVM, ColumnKey.NotConsumed, "VMNumber.Unused");
            Add(TableKey.ResourcePoolVM, ColumnKey.NotConsumedPercent, "VMNumber.Unused (%)");

            // ResourcePoolCpu
            Add(TableKey.ResourcePoolCpu, ColumnKey.Capacity, "CPU.Capacity (MHz)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.Reserved, "CPU.Reserved (MHz)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.ReservedPercent, "CPU.Reserved (%)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.Consumed, "CPU.Consumed (MHz)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.ConsumedPercent, "CPU.Consumed (%)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.ActuallyConsumed, "CPU.ActuallyConsumed (MHz)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.ActuallyConsumedPercent, "CPU.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.NotConsumed, "CPU.Unused (MHz)");
            Add(TableKey.ResourcePoolCpu, ColumnKey.NotConsumedPercent, "CPU.Unused (%)");

            // ResourcePoolVcpu
            Add(TableKey.ResourcePoolVcpu, ColumnKey.Capacity, "vCPUNumber.Capacity");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.Reserved, "vCPUNumber.Reserved");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.ReservedPercent, "vCPUNumber.Reserved (%)");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.Consumed, "vCPUNumber.Consumed");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.ConsumedPercent, "vCPUNumber.Consumed (%)");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.ActuallyConsumed, "vCPUNumber.ActuallyConsumed");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.ActuallyConsumedPercent, "vCPUNumber.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.NotConsumed, "vCPUNumber.Unused");
            Add(TableKey.ResourcePoolVcpu, ColumnKey.NotConsumedPercent, "vCPUNumber.Unused (%)");

            // ResourcePoolMemory
            Add(TableKey.ResourcePoolMemory, ColumnKey.Capacity, "Memory.Capacity (MB)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.Reserved, "Memory.Reserved (MB)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.ReservedPercent, "Memory.Reserved (%)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.Consumed, "Memory.Consumed (MB)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.ConsumedPercent, "Memory.Consumed (%)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.ActuallyConsumed, "Memory.ActuallyConsumed (MB)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.ActuallyConsumedPercent, "Memory.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.NotConsumed, "Memory.Unused (MB)");
            Add(TableKey.ResourcePoolMemory, ColumnKey.NotConsumedPercent, "Memory.Unused (%)");

            // ResourcePoolDatastore
            Add(TableKey.ResourcePoolDatastore, ColumnKey.Capacity, "Datastore.Capacity (GB)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.Reserved, "Datastore.Reserved (GB)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.ReservedPercent, "Datastore.Reserved (%)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.Consumed, "Datastore.Consumed (GB)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.ConsumedPercent, "Datastore.Consumed (%)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.ActuallyConsumed, "Datastore.ActuallyConsumed (GB)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.ActuallyConsumedPercent, "Datastore.ActuallyConsumed (%)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.NotConsumed, "Datastore.Unused (GB)");
            Add(TableKey.ResourcePoolDatastore, ColumnKey.NotConsumedPercent, "Datastore.Unused (%)");
            #endregion
        }

        #endregion

        #endregion // Map Settting

        #region column
        /// <summary>
        /// <para>
        /// パフォーマンスデータの列に対応する集計項目、処理方式、単位を設定します。
        /// </para>
        /// </summary>
        /// <param name="columnKey"></param>
        /// <param name="indicator"></param>
        /// <param name="calculation"></param>
        public void Add(string columnKey, string indicator, CalculationMethod calculation)
        {
            // Delegates with UnitConversion.None, so a column added through this overload reports
            // its aggregated value unchanged.
            Add(columnKey, indicator, calculation, UnitConversion.None);
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータの列に対応する集計項目、処理方式、単位を設定します。
        /// </para>
        /// </summary>
        /// <param name="columnKey"></param>
        /// <param name="indicator"></param>
        /// <param name="calculation"></param>
        /// <param name="unitConversion"></param>
        public void Add(string columnKey, string indicator, CalculationMethod calculation, UnitConversion unitConversion)
        {
            // A null TableKey marks the setting as a column setting. The aggregation method is
            // stored here and later used by Calculate, unlike table settings whose method is
            // always None.
            var pds = new PerfDataSetting() { TableKey = null, ColumnKey = columnKey, Indicator = indicator, Calculation = calculation, UnitConversion = unitConversion };

            // columnKey は一意でなければならない
            cpMap[columnKey] = pds;

            // indicator は複数設定可能性がある
            List<PerfDataSetting> list;
            // Creates the indicator's list on first use and registers it before appending. Because
            // the list object itself is stored, later adds for the same indicator append to that
            // same list.
            if (!cpReverseMap.TryGetValue(indicator, out list))
            {
                list = new List<PerfDataSetting>();
                cpReverseMap[indicator] = list;
            }
            // Settings are appended in call order, so the reverse list for an indicator reflects
            // the order of the Add calls in the column builder.
            list.Add(pds);
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータのColumnKeyに該当する集計項目を返却します。
        /// </para>
        /// </summary>
        /// <param name="columnKey"></param>
        /// <returns></returns>
        public string GetCalcColumnIndicator(string columnKey)
        {
            PerfDataSetting pds;
            // Returns null for a key that was never added, so callers must test for null rather
            // than expect an exception.
            if (!cpMap.TryGetValue(columnKey, out pds))
            {
                return null;
            }

            return pds.Indicator;
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータの集計項目に対応する要素をリストにして返却します。
        /// </para>
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public List<PerfDataSetting> GetCalcColumnPerfDataSettings(string indicator)
        {
            List<PerfDataSetting> list;
            // Returns null when no column was registered for the indicator; an indicator is never
            // present with an empty list, because a list is only created alongside its first
            // entry.
            if (!cpReverseMap.TryGetValue(indicator, out list))
            {
                return null;
            }

            // The stored list instance is returned, not a copy, so anything a caller adds to or
            // removes from it changes what later lookups return.
            return list;
        }

        #endregion // column

        #region table
        /// <summary>
        /// <para>
        /// テーブルのTableKeyに対応する集計項目を設定します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="indicator"></param>
        public void Add(string tableKey, string indicator)
        {
            // Delegates with UnitConversion.None. The parameter type (UnitConversion versus
            // CalculationMethod) is what separates this table overload from the column overloads
            // that also start with two strings.
            Add(tableKey, indicator, UnitConversion.None);
        }

        /// <summary>
        /// <para>
        /// テーブルのTableKeyに対応する集計項目を設定します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="indicator"></param>
        /// <param name="unitConversion"></param>
        public void Add(string tableKey, string indicator, UnitConversion unitConversion)
        {
            // A null ColumnKey and CalculationMethod.None mark a table setting. If such a setting
            // is passed to Calculate, the aggregation step returns 0, and every conversion maps 0
            // to 0.
            var pds = new PerfDataSetting() { TableKey = tableKey, ColumnKey = null, Indicator = indicator, Calculation = CalculationMethod.None, UnitConversion = unitConversion };

            // Indexer assignment replaces any earlier setting for the same table key, so the last
            // Add for a key wins.
            tpMap[tableKey] = pds;
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータのtableKeyに対応する集計処理方式を返却します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <returns></returns>
        public string GetTableIndicator(string tableKey)
        {
            PerfDataSetting pds;
            // Returns the indicator string of the table setting, or null when the table key is
            // unknown.
            if (!tpMap.TryGetValue(tableKey, out pds))
            {
                return null;
            }

            return pds.Indicator;
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータのtableKeyに対応する集計条件を返却します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <returns></returns>
        public PerfDataSetting GetTablePerfDataSetting(string tableKey)
        {
            PerfDataSetting pds;
            // Returns the whole stored setting, so the caller also gets the unit conversion chosen
            // for that table; null when the key is unknown.
            if (!tpMap.TryGetValue(tableKey, out pds))
            {
                return null;
            }

            return pds;
        }
        #endregion // table

        #region table&column
        /// <summary>
        /// <para>
        /// テーブルのTableKey、Column(を示す表現)に対応する集計項目を設定します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="columnKey"></param>
        /// <param name="indicator"></param>
        private void Add(string tableKey, string columnKey, string indicator)
        {
            // Private overload taking three strings; it delegates with UnitConversion.None and is
            // only used by the table-and-column builder.
            Add(tableKey, columnKey, indicator, UnitConversion.None);
        }

        /// <summary>
        /// <para>
        /// テーブルのTableKey、Column(を示す表現)に対応する集計項目を設定します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="columnKey"></param>
        /// <param name="indicator"></param>
        /// <param name="unitConversion"></param>
        private void Add(string tableKey, string columnKey, string indicator, UnitConversion unitConversion)
        {
            // Both keys are kept on the setting, and its method is None, as for table settings, so
            // aggregation through Calculate yields 0 for it.
            var pds = new PerfDataSetting() { TableKey = tableKey, ColumnKey = columnKey, Indicator = indicator, Calculation = CalculationMethod.None, UnitConversion = unitConversion };

            // tableKey,columnKey は一意でなければならない
            Dictionary<string, PerfDataSetting> row;
            // Gets or creates the inner dictionary for this table, keyed by column key, so each
            // table gets its own independent set of column entries.
            if (!tcpMap.TryGetValue(tableKey, out row))
            {
                row = new Dictionary<string, PerfDataSetting>();
                tcpMap[tableKey] = row;
            }
            // Replaces any earlier setting for the same table and column pair, so only the last
            // one is kept.
            row[columnKey] = pds;


            // tableKey,indicator は一意でなければならない
            Dictionary<string, PerfDataSetting> row2;
            // The reverse dictionary is also per table but keyed by indicator. If two columns of
            // one table were given the same indicator, only the later setting would remain here,
            // while both would stay in the forward map.
            if (!tcpReverseMap.TryGetValue(tableKey, out row2))
            {
                row2 = new Dictionary<string, PerfDataSetting>();
                tcpReverseMap[tableKey] = row2;
            }
            // The same setting object is stored in both maps, so forward and reverse lookups
            // return identical instances.
            row2[indicator] = pds;
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータのtableKeyとcolumnKeyに対応する集計項目を返却します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="columnKey"></param>
        /// <returns></returns>
        public string GetTableColumnIndicator(string tableKey, string columnKey)
        {
            Dictionary<string, PerfDataSetting> row;
            // Two-step lookup: an unknown table key returns null at once, before the column key is
            // checked.
            if (!tcpMap.TryGetValue(tableKey, out row))
            {
                return null;
            }
            PerfDataSetting pds;
            // A known table with an unknown column key also returns null, so callers cannot tell
            // from the result which key was missing.
            if (!row.TryGetValue(columnKey, out pds))
            {
                return null;
            }

            return pds.Indicator;
        }

        /// <summary>
        /// <para>
        /// パフォーマンスデータのtableKeyとindicatorに対応する集計情報(を記述したPerfDataSettingオブジェクト)を返却します。
        /// </para>
        /// </summary>
        /// <param name="tableKey"></param>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public PerfDataSetting GetTableColumnPerfDataSetting(string tableKey, string indicator)
        {
            Dictionary<string, PerfDataSetting> row;
            // Looks up by indicator rather than column key; an unknown table key yields null.
            if (!tcpReverseMap.TryGetValue(tableKey, out row))
            {
                return null;
            }
            PerfDataSetting pds;
            // An indicator not registered for that table yields null, even if the same indicator
            // exists under another table.
            if (!row.TryGetValue(indicator, out pds))
            {
                return null;
            }

            return pds;
        }
        #endregion // table&column

        /// <summary>
        /// 集計してパフォーマンスデータを返します。
        /// </summary>
        /// <param name="pd"></param>
        /// <param name="pds"></param>
        /// <returns></returns>
        public double Calculate(PerformanceDataSeries pd, PerfDataSetting pds)
        {
            // Aggregation runs first and unit conversion second. Example: a series of 1,048,576
            // and 3,145,728 with an Average setting and BytePrefixUp2 averages to 2,097,152 and
            // then converts to 2.0.
            return ConvertUnit(Calculate(pd, pds.Calculation), pds);
        }

        /// <summary>
        /// 計算方法によって集計値を返します。
        /// </summary>
        /// <param name="pd"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private double Calculate(PerformanceDataSeries pd, CalculationMethod method)
        {
            var calculationMethod = method;
            // Only Average, Max and Latest compute anything. None and any other value leave the
            // switch and give 0.
            switch (calculationMethod)
            {
                case CalculationMethod.Average: // 平均値
                    return CalculateAverage(pd);
                case CalculationMethod.Max: // 最大値
                    return CalculateMax(pd);
                case CalculationMethod.Latest: // 最終値
                    return CalculateLatest(pd);
                case CalculationMethod.None:
                default:
                    break;
            }

            // Reached for CalculationMethod.None, which table and table-and-column settings always
            // carry.
            return 0d;
        }

        /// <summary>
        /// 平均値を返します。
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        private double CalculateAverage(PerformanceDataSeries pd)
        {
            // Sums every value in order, then divides once by the element count.
            double average = 0d;
            foreach (var performanceData in pd.DataList)
            {
                average += performanceData.Value;
            }
            // Example: values 10, 20 and 30 sum to 60 and give 60 / 3 = 20. An empty list gives
            // 0.0 / 0, which is NaN.
            return average / pd.DataList.Length;
        }

        /// <summary>
        /// 最大値を返します。
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        private double CalculateMax(PerformanceDataSeries pd)
        {
            // Starts from double.MinValue, so every real sample replaces it; an empty list returns
            // double.MinValue itself.
            double max = double.MinValue;
            foreach (var performanceData in pd.DataList)
            {
                // A NaN sample never passes this comparison, so it never becomes the maximum. For
                // 3, 7 and 5 the result is 7.
                if (max < performanceData.Value)
                {
                    max = performanceData.Value;
                }
            }
            return max;
        }

        /// <summary>
        /// 最終値を返します。
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        private double CalculateLatest(PerformanceDataSeries pd)
        {
            // Takes the last element, assuming the list is ordered so that it holds the newest
            // sample; an empty list gives index -1, which is out of range.
            return pd.DataList[pd.DataList.Length - 1].Value;
        }

        /// <summary>
        /// 単位変更が指定されている場合、単位変更処理を実行する。
        /// データが最大値を超える場合は、最大値を入れる。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="pds"></param>
        /// <returns></returns>
        public double ConvertUnit(double value, PerfDataSetting pds)
        {
            // Cases are chosen by the setting's UnitConversion; None and any unlisted value return
            // the input unchanged.
            switch (pds.UnitConversion)
            {
                // 何の処理もしない
                case UnitConversion.None:
                default:
                    return value;

                // Byte単位で運用されているマネージャ上の単位をKByte単位に変換する。
                case UnitConversion.BytePrefixUp:
                    // One binary step up: 10,240 becomes 10.
                    return value / 1024.0;

                // Byte単位で運用されているマネージャ上の単位をMByte単位に変換する。
                case UnitConversion.BytePrefixUp2:
                    // Two binary steps up: 5,242,880 becomes 5.
                    return value / 1024.0 / 1024.0;

                // 1024倍して一つ下位の単位に変換する。
                case UnitConversion.BytePrefixDown:
                    // Values at or above double.MaxValue / 1024 are clamped to double.MaxValue
                    // instead of overflowing to infinity; only this upper bound is checked. Below
                    // it, 3 becomes 3072.
                    return (value >= double.MaxValue / 1024.0) ? double.MaxValue : (value * 1024.0);

                // 1024*1024倍して二つ下位の単位に変換する。
                case UnitConversion.BytePrefixDown2:
                    // Same clamp with the threshold divided by 1024 twice; below it, 2 becomes
                    // 2,097,152.
                    return (value >= double.MaxValue / 1024.0 / 1024.0) ? double.MaxValue : (value * 1024.0 * 1024.0);

                // 1000で割って一つ上位の単位に変換する。
                case UnitConversion.DecimalPrefixUp:
                    // One decimal step up: 2,500 becomes 2.5.
                    return value / 1000.0;

                // 1000*1000で割って二つ上位の単位に変換する。
                case UnitConversion.DecimalPrefixUp2:
                    // Two decimal steps up: 5,000,000 becomes 5.
                    return value / 1000.0 / 1000.0;

                // 1000倍して一つ下位の単位に変換する。
                case UnitConversion.DecimalPrefixDown:
                    // Clamped to double.MaxValue at or above double.MaxValue / 1000; below it, 4
                    // becomes 4,000.
                    return (value >= double.MaxValue / 1000.0) ? double.MaxValue : (value * 1000.0);

                // 1000*1000倍して二つ下位の単位に変換する。
                case UnitConversion.DecimalPrefixDown2:
                    // Clamped at or above double.MaxValue / 1000 / 1000; below it, 3 becomes
                    // 3,000,000.
                    return (value >= double.MaxValue / 1000.0 / 1000.0) ? double.MaxValue : (value * 1000.0 * 1000.0);
            }
        }

    }
}
