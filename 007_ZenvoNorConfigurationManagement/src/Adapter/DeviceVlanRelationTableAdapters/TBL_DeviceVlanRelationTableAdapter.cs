namespace ZenvoNor.ConfigurationManagement.Adapter.DeviceVlanRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeviceVlanRelation: the relation rows as ZenvoNor.Model.DeviceVlanRelation, keyed by DeviceVlanId and TargetId, with the
    /// queries that the DeviceVlanRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeviceVlanRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.DeviceVlanRelation>, IRelationTableAdapter<ZenvoNor.Model.DeviceVlanRelation> {
        private const string Columns = "[DeviceVlanId], [TargetId]";

        internal TBL_DeviceVlanRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeviceVlanRelation";
        }

        private IEnumerable<ZenvoNor.Model.DeviceVlanRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeviceVlanRelation>(Utility.EnumerateModel<ZenvoNor.Model.DeviceVlanRelation>(Utility.ReaderToModel<ZenvoNor.Model.DeviceVlanRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.DeviceVlanRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeviceVlanRelation] ([DeviceVlanId], [TargetId]) VALUES (@DeviceVlanId, @TargetId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.DeviceVlanId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeviceVlanRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_DeviceVlanRelation] WHERE ([DeviceVlanId] = @DeviceVlanId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.DeviceVlanId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.DeviceVlanRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeviceVlanRelation] WHERE ([DeviceVlanId] = @DeviceVlanId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.DeviceVlanId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeviceVlanRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeviceVlanRelation"));
        }

        public ZenvoNor.Model.DeviceVlanRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeviceVlanRelation WHERE (DeviceVlanId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.DeviceVlanRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByDeviceVlanId(Guid deviceVlanId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeviceVlanRelation] WHERE ([DeviceVlanId] = @DeviceVlanId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, deviceVlanId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeviceVlanRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
