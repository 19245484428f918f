namespace ZenvoNor.ConfigurationManagement.Adapter.RoleRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RoleRelation: the relation rows as ZenvoNor.Model.RoleRelation, each updated and deleted by its Identifier (read into ElementId), with the
    /// queries that the RoleRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RoleRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.RoleRelation>, IRelationTableAdapter<ZenvoNor.Model.RoleRelation> {
        private const string Columns = "[Identifier], [IsTakeOverRole], [RoleId], [TargetResourceId], [TargetType], [UserAccountId]";

        internal TBL_RoleRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RoleRelation";
        }

        private IEnumerable<ZenvoNor.Model.RoleRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RoleRelation>(Utility.EnumerateModel<ZenvoNor.Model.RoleRelation>(ReadRow, command, null));
        }

        // The row's own Identifier goes into ElementId, which Update and Delete key on: role and target alone are shared by
        // every account holding a role for the whole system.
        private static ZenvoNor.Model.RoleRelation ReadRow(SqlDataReader reader, Dao.ExtendedParameter epDao) {
            ZenvoNor.Model.RoleRelation model = Utility.ReaderToModel<ZenvoNor.Model.RoleRelation>(reader, epDao);
            model.ElementId = reader.GetGuid(reader.GetOrdinal("Identifier"));
            return model;
        }

        public int Create(ZenvoNor.Model.RoleRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RoleRelation] ([IsTakeOverRole], [RoleId], [TargetResourceId], [TargetType], [UserAccountId]) VALUES (@IsTakeOverRole, @RoleId, @TargetResourceId, @TargetType, @UserAccountId)");
            AddParameter(command, "@IsTakeOverRole", SqlDbType.Bit, model.IsTakeOverRole);
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, model.RoleId);
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, model.TargetResourceId);
            AddParameter(command, "@TargetType", SqlDbType.NVarChar, model.TargetType);
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, model.UserAccountId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RoleRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_RoleRelation] SET [IsTakeOverRole] = @IsTakeOverRole, [TargetType] = @TargetType, [UserAccountId] = @UserAccountId, [RoleId] = @RoleId, [TargetResourceId] = @TargetResourceId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@IsTakeOverRole", SqlDbType.Bit, model.IsTakeOverRole);
            AddParameter(command, "@TargetType", SqlDbType.NVarChar, model.TargetType);
            AddParameter(command, "@UserAccountId", SqlDbType.UniqueIdentifier, model.UserAccountId);
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, model.RoleId);
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, model.TargetResourceId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.RoleRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoleRelation] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RoleRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation"));
        }

        public ZenvoNor.Model.RoleRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (RoleId = @PrimaryKey) AND (TargetResourceId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.RoleRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByRoleId(Guid roleId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoleRelation] WHERE ([RoleId] = @RoleId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            return Execute(command);
        }

        internal int DeleteByTargetResourceId(Guid targetResourceId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RoleRelation] WHERE ([TargetResourceId] = @TargetResourceId)");
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetResourceId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoleRelation> EnumerateByRoleId(Guid roleId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (RoleId = @RoleId)");
            AddParameter(command, "@RoleId", SqlDbType.UniqueIdentifier, roleId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.RoleRelation> EnumerateByTargetResourceId(Guid targetResourceId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RoleRelation WHERE (TargetResourceId = @TargetResourceId)");
            AddParameter(command, "@TargetResourceId", SqlDbType.UniqueIdentifier, targetResourceId);
            return Select(command);
        }
    }
}
