namespace ZenvoNor.ConfigurationManagement.Adapter.PortRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PortRelation: the relation rows as ZenvoNor.Model.PortRelation, keyed by PortId and TargetId, with the
    /// queries that the PortRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PortRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PortRelation>, IRelationTableAdapter<ZenvoNor.Model.PortRelation> {
        private const string Columns = "[PortId], [TargetId]";

        internal TBL_PortRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PortRelation";
        }

        private IEnumerable<ZenvoNor.Model.PortRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PortRelation>(Utility.EnumerateModel<ZenvoNor.Model.PortRelation>(Utility.ReaderToModel<ZenvoNor.Model.PortRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PortRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PortRelation] ([PortId], [TargetId]) VALUES (@PortId, @TargetId)");
            AddParameter(command, "@PortId", SqlDbType.UniqueIdentifier, model.PortId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PortRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PortRelation] WHERE ([PortId] = @PortId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PortId", SqlDbType.UniqueIdentifier, model.PortId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PortRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PortRelation] WHERE ([PortId] = @PortId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@PortId", SqlDbType.UniqueIdentifier, model.PortId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PortRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PortRelation"));
        }

        public ZenvoNor.Model.PortRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PortRelation WHERE (PortId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PortRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByPortId(Guid portId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PortRelation] WHERE ([PortId] = @PortId)");
            AddParameter(command, "@PortId", SqlDbType.UniqueIdentifier, portId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PortRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
