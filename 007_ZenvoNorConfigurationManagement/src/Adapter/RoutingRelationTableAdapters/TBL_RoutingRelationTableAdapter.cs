namespace ZenvoNor.ConfigurationManagement.Adapter.RoutingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RoutingRelation: the relation rows as ZenvoNor.Model.RoutingRelation, keyed by DeviceRoutingId and TargetId, with the
    /// queries that the RoutingRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RoutingRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.RoutingRelation>, IRelationTableAdapter<ZenvoNor.Model.RoutingRelation> {
        private const string Columns = "[DeviceRoutingId], [TargetId]";

        internal TBL_RoutingRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RoutingRelation";
        }

        private IEnumerable<ZenvoNor.Model.RoutingRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RoutingRelation>(Utility.EnumerateModel<ZenvoNor.Model.RoutingRelation>(Utility.ReaderToModel<ZenvoNor.Model.RoutingRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.RoutingRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RoutingRelation] ([DeviceRoutingId], [TargetId]) VALUES (@DeviceRoutingId, @TargetId)");
            AddParameter(command, "@DeviceRoutingId", SqlDbType.UniqueIdentifier, model.DeviceRoutingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RoutingRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_RoutingRelation] WHERE ([DeviceRoutingId] = @DeviceRoutingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DeviceRoutingId", SqlDbType.UniqueIdentifier, model.DeviceRoutingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.RoutingRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoutingRelation] WHERE ([DeviceRoutingId] = @DeviceRoutingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DeviceRoutingId", SqlDbType.UniqueIdentifier, model.DeviceRoutingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RoutingRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RoutingRelation"));
        }

        public ZenvoNor.Model.RoutingRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoutingRelation WHERE (DeviceRoutingId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.RoutingRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByRoutingId(Guid deviceRoutingId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoutingRelation] WHERE ([DeviceRoutingId] = @DeviceRoutingId)");
            AddParameter(command, "@DeviceRoutingId", SqlDbType.UniqueIdentifier, deviceRoutingId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoutingRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
