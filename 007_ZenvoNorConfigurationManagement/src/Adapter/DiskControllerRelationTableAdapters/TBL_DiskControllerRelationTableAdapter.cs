namespace ZenvoNor.ConfigurationManagement.Adapter.DiskControllerRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskControllerRelation: the relation rows as ZenvoNor.Model.DiskControllerRelation, keyed by DiskControllerId and TargetId, with the
    /// queries that the DiskControllerRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskControllerRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.DiskControllerRelation>, IRelationTableAdapter<ZenvoNor.Model.DiskControllerRelation> {
        private const string Columns = "[DiskControllerId], [TargetId]";

        internal TBL_DiskControllerRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskControllerRelation";
        }

        private IEnumerable<ZenvoNor.Model.DiskControllerRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskControllerRelation>(Utility.EnumerateModel<ZenvoNor.Model.DiskControllerRelation>(Utility.ReaderToModel<ZenvoNor.Model.DiskControllerRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.DiskControllerRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskControllerRelation] ([DiskControllerId], [TargetId]) VALUES (@DiskControllerId, @TargetId)");
            AddParameter(command, "@DiskControllerId", SqlDbType.UniqueIdentifier, model.DiskControllerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskControllerRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_DiskControllerRelation] WHERE ([DiskControllerId] = @DiskControllerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DiskControllerId", SqlDbType.UniqueIdentifier, model.DiskControllerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.DiskControllerRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskControllerRelation] WHERE ([DiskControllerId] = @DiskControllerId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DiskControllerId", SqlDbType.UniqueIdentifier, model.DiskControllerId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskControllerRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskControllerRelation"));
        }

        public ZenvoNor.Model.DiskControllerRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskControllerRelation WHERE (DiskControllerId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.DiskControllerRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
