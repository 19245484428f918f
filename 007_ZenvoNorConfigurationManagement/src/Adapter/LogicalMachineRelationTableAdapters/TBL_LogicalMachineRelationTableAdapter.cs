namespace ZenvoNor.ConfigurationManagement.Adapter.LogicalMachineRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LogicalMachineRelation: the relation rows as ZenvoNor.Model.LogicalMachineRelation, keyed by LogicalMachineId and PhysicalMachineId, with the
    /// queries that the LogicalMachineRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LogicalMachineRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.LogicalMachineRelation>, IRelationTableAdapter<ZenvoNor.Model.LogicalMachineRelation> {
        private const string Columns = "[PhysicalMachineId], [LogicalMachineId]";

        internal TBL_LogicalMachineRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LogicalMachineRelation";
        }

        private IEnumerable<ZenvoNor.Model.LogicalMachineRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LogicalMachineRelation>(Utility.EnumerateModel<ZenvoNor.Model.LogicalMachineRelation>(Utility.ReaderToModel<ZenvoNor.Model.LogicalMachineRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.LogicalMachineRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LogicalMachineRelation] ([PhysicalMachineId], [LogicalMachineId]) VALUES (@PhysicalMachineId, @LogicalMachineId)");
            AddParameter(command, "@PhysicalMachineId", SqlDbType.UniqueIdentifier, model.PhysicalMachineId);
            AddParameter(command, "@LogicalMachineId", SqlDbType.UniqueIdentifier, model.LogicalMachineId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LogicalMachineRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_LogicalMachineRelation] WHERE ([LogicalMachineId] = @LogicalMachineId) AND ([PhysicalMachineId] = @PhysicalMachineId)");
            AddParameter(command, "@LogicalMachineId", SqlDbType.UniqueIdentifier, model.LogicalMachineId);
            AddParameter(command, "@PhysicalMachineId", SqlDbType.UniqueIdentifier, model.PhysicalMachineId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.LogicalMachineRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalMachineRelation] WHERE ([LogicalMachineId] = @LogicalMachineId) AND ([PhysicalMachineId] = @PhysicalMachineId)");
            AddParameter(command, "@LogicalMachineId", SqlDbType.UniqueIdentifier, model.LogicalMachineId);
            AddParameter(command, "@PhysicalMachineId", SqlDbType.UniqueIdentifier, model.PhysicalMachineId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LogicalMachineRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LogicalMachineRelation"));
        }

        public ZenvoNor.Model.LogicalMachineRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LogicalMachineRelation WHERE (LogicalMachineId = @PrimaryKey) AND (PhysicalMachineId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.LogicalMachineRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByLogicalMachineId(Guid logicalMachineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalMachineRelation] WHERE ([LogicalMachineId] = @LogicalMachineId)");
            AddParameter(command, "@LogicalMachineId", SqlDbType.UniqueIdentifier, logicalMachineId);
            return Execute(command);
        }

        internal int DeleteByPhysicalMachineId(Guid physicalMachineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalMachineRelation] WHERE ([PhysicalMachineId] = @PhysicalMachineId)");
            AddParameter(command, "@PhysicalMachineId", SqlDbType.UniqueIdentifier, physicalMachineId);
            return Execute(command);
        }
    }
}
