namespace ZenvoNor.ConfigurationManagement.Adapter.StorageTopologyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Reflection;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// The storage topology (no table of its own): each disk array with its storage pools, their
    /// disk volumes, the datastores (disk partitions) on them, the machines the volumes are
    /// connected to and the virtual machines that use the datastores, one row per path.
    /// </summary>
    internal partial class TBL_StorageTopologyTableAdapter : TableAdapterBase {
        private const string Query =
            "SELECT da.Identifier AS ArrayIdentifier, da.Name AS ArrayName, " +
            "sp.Identifier AS PoolIdentifier, sp.PoolId AS PoolId, sp.Name AS PoolName, " +
            "dv.Identifier AS VolumeIdentifier, dv.Name AS VolumeName, dv.Number AS VolumeNumber, dv.Type AS VolumeType, dv.ManagedStatus AS VolumeManagedStatus, dv.ManagedSubStatus AS VolumeManagedSubStatus, " +
            "dp.Identifier AS DatastoreIdentifier, dp.Name AS DatastoreName, dp.Type AS PartitionType, " +
            "m.Identifier AS MachineIdentifier, m.Name AS MachineName, m.Type AS MachineType, m.MachineSubType AS MachineSubType, m.ManagedStatus AS MachineManagedStatus, m.ManagedSubStatus AS MachineManagedSubStatus, " +
            "vm.Identifier AS VmIdentifier, vm.Name AS VmName, vm.Type AS VmMachineType, vm.MachineSubType AS VmMachineSubType, vm.ManagedStatus AS VmManagedStatus, vm.ManagedSubStatus AS VmManagedSubStatus " +
            "FROM TBL_DiskArray AS da " +
            "LEFT OUTER JOIN TBL_StoragePool AS sp ON sp.DiskArrayId = da.Identifier " +
            "LEFT OUTER JOIN TBL_DiskVolume AS dv ON dv.StoragePoolId = sp.Identifier " +
            "LEFT OUTER JOIN TBL_DiskPartition AS dp ON dp.DiskVolumeId = dv.Identifier " +
            "LEFT OUTER JOIN TBL_DiskVolumeRelation AS dvr ON dvr.DiskVolumeId = dv.Identifier " +
            "LEFT OUTER JOIN TBL_Machine AS m ON m.Identifier = dvr.TargetId " +
            "LEFT OUTER JOIN TBL_DiskPartitionRelation AS dpr ON dpr.DiskPartitionId = dp.Identifier " +
            "LEFT OUTER JOIN TBL_Machine AS vm ON vm.Identifier = dpr.TargetId";
        private const string Order = " ORDER BY da.Name, sp.Name, dv.Name";

        internal TBL_StorageTopologyTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskArray";
        }

        /// <summary>
        /// Builds a model from the columns of the current row that carry the names of its
        /// properties; enum properties take the integer of their column.
        /// </summary>
        internal static T Read<T>(SqlDataReader reader) where T : new() {
            T model = Utility.ReaderToModel<T>(reader);
            for (int i = 0; i < reader.FieldCount; i++) {
                PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.PropertyType.IsEnum && property.CanWrite && !reader.IsDBNull(i)) {
                    property.SetValue(model, Enum.ToObject(property.PropertyType, Convert.ToInt64(reader.GetValue(i))), null);
                }
            }
            return model;
        }

        private IEnumerable<Model.StorageTopology> Select(string where, params object[] parameters) {
            SqlCommand command = Utility.CreateCommand(Session, Query + where + Order);
            for (int i = 0; i < parameters.Length; i += 3) {
                command.Parameters.Add((string)parameters[i], (SqlDbType)parameters[i + 1]).Value = parameters[i + 2];
            }
            List<Model.StorageTopology> list = new List<Model.StorageTopology>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    list.Add(Read<Model.StorageTopology>(reader));
                }
            }
            return list;
        }

        internal IEnumerable<Model.StorageTopology> Enumerate() {
            return Select("");
        }

        internal IEnumerable<Model.StorageTopology> Enumerate(Model.DiskArray model) {
            return Select(" WHERE (da.Identifier = @Id)", "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
        }

        internal IEnumerable<Model.StorageTopology> Enumerate(Model.DiskArray model, string poolId) {
            return Select(" WHERE (da.Identifier = @Id) AND (sp.PoolId = @PoolId)", "@Id", SqlDbType.UniqueIdentifier, model.Identifier, "@PoolId", SqlDbType.NVarChar, poolId);
        }

        internal IEnumerable<Model.StorageTopology> Enumerate(Model.DiskVolume model) {
            return Select(" WHERE (dv.Identifier = @Id)", "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
        }

        internal IEnumerable<Model.StorageTopology> EnumerateByServerMachine(Model.Machine model) {
            return Select(" WHERE (m.Identifier = @Id)", "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
        }

        internal IEnumerable<Model.StorageTopology> EnumerateByVirtualMachine(Model.Machine model) {
            return Select(" WHERE (vm.Identifier = @Id)", "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
        }
    }
}
