namespace ZenvoNor.ConfigurationManagement.Adapter.PoolMachineRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PoolMachineRelation: the relation rows as ZenvoNor.Model.PoolMachineRelation, keyed by ServerGroupId and MachineId, with the
    /// queries that the PoolMachineRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PoolMachineRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PoolMachineRelation>, IRelationTableAdapter<ZenvoNor.Model.PoolMachineRelation> {
        private const string Columns = "[MachineId], [ServerGroupId]";

        internal TBL_PoolMachineRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PoolMachineRelation";
        }

        private IEnumerable<ZenvoNor.Model.PoolMachineRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PoolMachineRelation>(Utility.EnumerateModel<ZenvoNor.Model.PoolMachineRelation>(Utility.ReaderToModel<ZenvoNor.Model.PoolMachineRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PoolMachineRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PoolMachineRelation] ([MachineId], [ServerGroupId]) VALUES (@MachineId, @ServerGroupId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@ServerGroupId", SqlDbType.UniqueIdentifier, model.ServerGroupId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PoolMachineRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PoolMachineRelation] WHERE ([ServerGroupId] = @ServerGroupId) AND ([MachineId] = @MachineId)");
            AddParameter(command, "@ServerGroupId", SqlDbType.UniqueIdentifier, model.ServerGroupId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PoolMachineRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PoolMachineRelation] WHERE ([ServerGroupId] = @ServerGroupId) AND ([MachineId] = @MachineId)");
            AddParameter(command, "@ServerGroupId", SqlDbType.UniqueIdentifier, model.ServerGroupId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PoolMachineRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PoolMachineRelation"));
        }

        public ZenvoNor.Model.PoolMachineRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PoolMachineRelation WHERE (ServerGroupId = @PrimaryKey) AND (MachineId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PoolMachineRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PoolMachineRelation] WHERE ([MachineId] = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Execute(command);
        }

        internal int DeleteByServerGroupId(Guid serverGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PoolMachineRelation] WHERE ([ServerGroupId] = @ServerGroupId)");
            AddParameter(command, "@ServerGroupId", SqlDbType.UniqueIdentifier, serverGroupId);
            return Execute(command);
        }
    }
}
