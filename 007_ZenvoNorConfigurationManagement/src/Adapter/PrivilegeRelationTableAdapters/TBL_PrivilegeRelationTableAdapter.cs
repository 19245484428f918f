namespace ZenvoNor.ConfigurationManagement.Adapter.PrivilegeRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PrivilegeRelation: the relation rows as ZenvoNor.Model.PrivilegeRelation, keyed by PrivilegeId and RoleId, with the
    /// queries that the PrivilegeRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PrivilegeRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.PrivilegeRelation>, IRelationTableAdapter<ZenvoNor.Model.PrivilegeRelation> {
        private const string Columns = "[Identifier], [PrivilegeId], [RoleId]";

        internal TBL_PrivilegeRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PrivilegeRelation";
        }

        private IEnumerable<ZenvoNor.Model.PrivilegeRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PrivilegeRelation>(Utility.EnumerateModel<ZenvoNor.Model.PrivilegeRelation>(Utility.ReaderToModel<ZenvoNor.Model.PrivilegeRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.PrivilegeRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PrivilegeRelation] ([PrivilegeId], [RoleId]) VALUES (@PrivilegeId, @RoleId)");
            AddParameter(command, "@PrivilegeId", SqlDbType.UniqueIdentifier, model.PrivilegeId);
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, model.RoleId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PrivilegeRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_PrivilegeRelation] WHERE ([PrivilegeId] = @PrivilegeId) AND ([RoleId] = @RoleId)");
            AddParameter(command, "@PrivilegeId", SqlDbType.UniqueIdentifier, model.PrivilegeId);
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, model.RoleId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.PrivilegeRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PrivilegeRelation] WHERE ([PrivilegeId] = @PrivilegeId) AND ([RoleId] = @RoleId)");
            AddParameter(command, "@PrivilegeId", SqlDbType.UniqueIdentifier, model.PrivilegeId);
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, model.RoleId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PrivilegeRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PrivilegeRelation"));
        }

        public ZenvoNor.Model.PrivilegeRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PrivilegeRelation WHERE (PrivilegeId = @PrimaryKey) AND (RoleId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.PrivilegeRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
