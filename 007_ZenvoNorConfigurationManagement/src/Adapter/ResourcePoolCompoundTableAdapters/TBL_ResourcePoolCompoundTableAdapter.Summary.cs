namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolCompoundTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using ZenvoNor.Model;

    /// <summary>
    /// The resource and LUN summaries of the virtual machines that the ResourcePoolCompound DAO
    /// checks and shows. "Vms" methods take server group ids (the machines of the server
    /// definitions running in those groups); the others take machine ids. CPU and memory are the
    /// machines' Processor and Memory parts (TBL_Parts through TBL_MachineRelation), storage their
    /// disk volumes (TBL_DiskVolumeRelation); "Used" counts only powered-on machines.
    /// </summary>
    internal partial class TBL_ResourcePoolCompoundTableAdapter {
        private const string GroupMachines = "SELECT sd.MachineId FROM TBL_ServerDefinition AS sd WHERE sd.RunningGroupId IN ({0})";
        private const string IdMachines = "SELECT m.Identifier FROM TBL_Machine AS m WHERE m.Identifier IN ({0})";
        private const string UsedMachines = "SELECT m.Identifier FROM TBL_Machine AS m WHERE m.Identifier IN ({0}) AND (m.PowerStatus = @PowerOn)";

        internal void SetTotalVmsResourceSummary(ResourceSummary summary, List<Guid> serverGroupIds) {
            SetPartsSummary(summary, GroupMachines, serverGroupIds);
            SetCapacitySummary(summary, GroupMachines, serverGroupIds);
        }

        internal void SetTotalVmsPartitionSummary(ResourceSummary summary, List<Guid> serverGroupIds, List<string> datastoreNames) {
            if (serverGroupIds.Count == 0 || datastoreNames.Count == 0) return;
            SqlCommand command = CreateCommand(string.Empty);
            string names = AddNames(command, datastoreNames);
            command.CommandText = "SELECT COALESCE(SUM(t.Size), 0) FROM (SELECT dp.Name, MAX(dp.Size) AS Size FROM TBL_DiskPartition AS dp WHERE dp.Name IN (" + names + ") GROUP BY dp.Name) AS t";
            summary.StorageSize = ReadLongs(command, 1)[0];
        }

        internal void SetTotalVmResourceSummary(ResourceSummary summary, List<Guid> machineIds) {
            SetPartsSummary(summary, IdMachines, machineIds);
        }

        internal void SetTotalVmStorageSummary(ResourceSummary summary, List<Guid> machineIds) {
            SetStorageSummary(summary, IdMachines, machineIds);
        }

        internal void SetTotalVmCapacitySummary(ResourceSummary summary, List<Guid> machineIds) {
            SetCapacitySummary(summary, IdMachines, machineIds);
        }

        internal void SetTotalUsedVmResourceSummary(ResourceSummary summary, List<Guid> machineIds) {
            SetPartsSummary(summary, UsedMachines, machineIds);
        }

        internal void SetTotalUsedVmCapacitySummary(ResourceSummary summary, List<Guid> machineIds) {
            SetCapacitySummary(summary, UsedMachines, machineIds);
        }

        internal void SetTotalUsedVmStorageSummary(ResourceSummary summary, List<Guid> machineIds) {
            SetStorageSummary(summary, UsedMachines, machineIds);
        }

        /// <summary>One capacity row (Capacity 1) for each LUN of the machines running in the groups.</summary>
        internal void SetTotalVmsLunSummary(List<LunSummary> list, List<Guid> serverGroupIds) {
            foreach (long size in ReadLunSizes(GroupMachines, serverGroupIds)) {
                LunSummary lun = new LunSummary();
                lun.LunSize = size;
                lun.LunCount = 1;
                lun.Capacity = 1;
                list.Add(lun);
            }
        }

        /// <summary>One consumed (or used) row for each LUN given to the machines running in the groups.</summary>
        internal void SetTopTotalVmLunSummary(List<LunSummary> list, List<Guid> serverGroupIds, SummaryType type) {
            AddLunRows(list, type == SummaryType.Used ? "SELECT sd.MachineId FROM TBL_ServerDefinition AS sd INNER JOIN TBL_Machine AS m ON m.Identifier = sd.MachineId WHERE sd.RunningGroupId IN ({0}) AND (m.PowerStatus = @PowerOn)" : GroupMachines, serverGroupIds, type);
        }

        /// <summary>One consumed (or used) row for each LUN given to the machines.</summary>
        internal void SetSubTotalVmLunSummary(List<LunSummary> list, List<Guid> machineIds, SummaryType type) {
            AddLunRows(list, type == SummaryType.Used ? UsedMachines : IdMachines, machineIds, type);
        }

        private void AddLunRows(List<LunSummary> list, string machines, List<Guid> ids, SummaryType type) {
            foreach (long size in ReadLunSizes(machines, ids)) {
                LunSummary lun = new LunSummary();
                lun.LunSize = size;
                lun.LunCount = 1;
                if (type == SummaryType.Used) {
                    lun.Used = 1;
                } else {
                    lun.CurrentlyConsumed = 1;
                }
                list.Add(lun);
            }
        }

        private List<long> ReadLunSizes(string machines, List<Guid> ids) {
            List<long> sizes = new List<long>();
            if (ids.Count == 0) return sizes;
            SqlCommand command = MachineCommand("SELECT dv.Size FROM TBL_DiskVolume AS dv WHERE dv.Identifier IN (SELECT dvr.DiskVolumeId FROM TBL_DiskVolumeRelation AS dvr WHERE dvr.TargetId IN ({1}))", machines, ids);
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    sizes.Add(reader.IsDBNull(0) ? 0 : Convert.ToInt64(reader.GetValue(0)));
                }
            }
            return sizes;
        }

        private void SetPartsSummary(ResourceSummary summary, string machines, List<Guid> ids) {
            if (ids.Count == 0) return;
            SqlCommand command = MachineCommand("SELECT COALESCE(SUM(CASE WHEN p.Type = @Processor THEN p.Quantity ELSE 0 END), 0), COALESCE(SUM(CASE WHEN p.Type = @Processor THEN p.Spec * p.Quantity ELSE 0 END), 0), COALESCE(SUM(CASE WHEN p.Type = @Memory THEN p.Quantity ELSE 0 END), 0), COALESCE(SUM(CASE WHEN p.Type = @Memory THEN p.Spec ELSE 0 END), 0) FROM TBL_Parts AS p INNER JOIN TBL_MachineRelation AS mr ON p.Identifier = mr.TargetId WHERE mr.MachineId IN ({1})", machines, ids);
            AddParameter(command, "@Processor", SqlDbType.Int, (int)PartsType.Processor);
            AddParameter(command, "@Memory", SqlDbType.Int, (int)PartsType.Memory);
            long[] values = ReadLongs(command, 4);
            summary.CpuQuantity = values[0];
            summary.CpuSpec = values[1];
            summary.MemoryQuantity = values[2];
            summary.MemorySpec = values[3];
        }

        private void SetStorageSummary(ResourceSummary summary, string machines, List<Guid> ids) {
            if (ids.Count == 0) return;
            SqlCommand command = MachineCommand("SELECT COALESCE(SUM(dv.Size), 0) FROM TBL_DiskVolume AS dv WHERE dv.Identifier IN (SELECT dvr.DiskVolumeId FROM TBL_DiskVolumeRelation AS dvr WHERE dvr.TargetId IN ({1}))", machines, ids);
            summary.StorageSize = ReadLongs(command, 1)[0];
        }

        private void SetCapacitySummary(ResourceSummary summary, string machines, List<Guid> ids) {
            if (ids.Count == 0) return;
            SqlCommand command = MachineCommand("SELECT COALESCE(SUM(m.Capacity), 0), COUNT(*) FROM TBL_Machine AS m WHERE m.Identifier IN ({1})", machines, ids);
            long[] values = ReadLongs(command, 2);
            summary.MachineCapacity = values[0];
            summary.MachineNumber = values[1];
        }

        /// <summary>The query with {1} replaced by the machine set, whose {0} takes the ids as parameters.</summary>
        private SqlCommand MachineCommand(string sql, string machines, List<Guid> ids) {
            SqlCommand command = CreateCommand(string.Empty);
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < ids.Count; i++) {
                if (i > 0) names.Append(", ");
                names.Append("@Id" + i);
                AddParameter(command, "@Id" + i, SqlDbType.UniqueIdentifier, ids[i]);
            }
            AddParameter(command, "@PowerOn", SqlDbType.Int, (int)PowerStatus.On);
            command.CommandText = sql.Replace("{1}", string.Format(machines, names));
            return command;
        }

        private string AddNames(SqlCommand command, List<string> values) {
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < values.Count; i++) {
                if (i > 0) names.Append(", ");
                names.Append("@Name" + i);
                AddParameter(command, "@Name" + i, SqlDbType.NVarChar, values[i]);
            }
            return names.ToString();
        }

        private long[] ReadLongs(SqlCommand command, int count) {
            long[] values = new long[count];
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                if (reader.Read()) {
                    for (int i = 0; i < count; i++) {
                        values[i] = reader.IsDBNull(i) ? 0 : Convert.ToInt64(reader.GetValue(i));
                    }
                }
            }
            return values;
        }
    }
}
