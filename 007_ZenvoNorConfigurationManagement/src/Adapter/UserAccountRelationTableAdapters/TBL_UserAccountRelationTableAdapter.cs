namespace ZenvoNor.ConfigurationManagement.Adapter.UserAccountRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_UserAccountRelation: the relation rows as ZenvoNor.Model.UserAccountRelation, keyed by UserGroupId and TargetId, with the
    /// queries that the UserAccountRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_UserAccountRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.UserAccountRelation>, IRelationTableAdapter<ZenvoNor.Model.UserAccountRelation> {
        private const string Columns = "[Identifier], [UserGroupId], [TargetId]";

        internal TBL_UserAccountRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_UserAccountRelation";
        }

        private IEnumerable<ZenvoNor.Model.UserAccountRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.UserAccountRelation>(Utility.EnumerateModel<ZenvoNor.Model.UserAccountRelation>(Utility.ReaderToModel<ZenvoNor.Model.UserAccountRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.UserAccountRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_UserAccountRelation] ([UserGroupId], [TargetId]) VALUES (@UserGroupId, @TargetId)");
            AddParameter(command, "@UserGroupId", SqlDbType.UniqueIdentifier, model.UserGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.UserAccountRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_UserAccountRelation] WHERE ([UserGroupId] = @UserGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@UserGroupId", SqlDbType.UniqueIdentifier, model.UserGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.UserAccountRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_UserAccountRelation] WHERE ([UserGroupId] = @UserGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@UserGroupId", SqlDbType.UniqueIdentifier, model.UserGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.UserAccountRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_UserAccountRelation"));
        }

        public ZenvoNor.Model.UserAccountRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_UserAccountRelation WHERE (UserGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.UserAccountRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
