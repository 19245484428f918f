namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NetworkDeviceRelation: the relation rows as ZenvoNor.Model.NetworkDeviceRelation, keyed by NetworkDeviceId and TargetId, with the
    /// queries that the NetworkDeviceRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NetworkDeviceRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.NetworkDeviceRelation>, IRelationTableAdapter<ZenvoNor.Model.NetworkDeviceRelation> {
        private const string Columns = "[TargetId], [NetworkDeviceId]";

        internal TBL_NetworkDeviceRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NetworkDeviceRelation";
        }

        private IEnumerable<ZenvoNor.Model.NetworkDeviceRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NetworkDeviceRelation>(Utility.EnumerateModel<ZenvoNor.Model.NetworkDeviceRelation>(Utility.ReaderToModel<ZenvoNor.Model.NetworkDeviceRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.NetworkDeviceRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NetworkDeviceRelation] ([TargetId], [NetworkDeviceId]) VALUES (@TargetId, @NetworkDeviceId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.NetworkDeviceId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NetworkDeviceRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_NetworkDeviceRelation] WHERE ([NetworkDeviceId] = @NetworkDeviceId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.NetworkDeviceId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.NetworkDeviceRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NetworkDeviceRelation] WHERE ([NetworkDeviceId] = @NetworkDeviceId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.NetworkDeviceId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NetworkDeviceRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDeviceRelation"));
        }

        public ZenvoNor.Model.NetworkDeviceRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkDeviceRelation WHERE (NetworkDeviceId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.NetworkDeviceRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByNetworkDeviceId(Guid networkDeviceId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NetworkDeviceRelation] WHERE ([NetworkDeviceId] = @NetworkDeviceId)");
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, networkDeviceId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NetworkDeviceRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
