namespace ZenvoNor.ConfigurationManagement.Adapter.MachineRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MachineRelation: the relation rows as ZenvoNor.Model.MachineRelation, keyed by MachineId and TargetId, with the
    /// queries that the MachineRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MachineRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.MachineRelation>, IRelationTableAdapter<ZenvoNor.Model.MachineRelation> {
        private const string Columns = "[TargetId], [MachineId]";

        internal TBL_MachineRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MachineRelation";
        }

        private IEnumerable<ZenvoNor.Model.MachineRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.MachineRelation>(Utility.EnumerateModel<ZenvoNor.Model.MachineRelation>(Utility.ReaderToModel<ZenvoNor.Model.MachineRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.MachineRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MachineRelation] ([TargetId], [MachineId]) VALUES (@TargetId, @MachineId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MachineRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_MachineRelation] WHERE ([MachineId] = @MachineId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.MachineRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineRelation] WHERE ([MachineId] = @MachineId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MachineRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MachineRelation"));
        }

        public ZenvoNor.Model.MachineRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineRelation WHERE (MachineId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.MachineRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
