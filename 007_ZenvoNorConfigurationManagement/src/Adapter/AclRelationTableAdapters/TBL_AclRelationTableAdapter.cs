namespace ZenvoNor.ConfigurationManagement.Adapter.AclRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AclRelation: the relation rows as ZenvoNor.Model.AclRelation, keyed by AclId and TargetId, with the
    /// queries that the AclRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AclRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.AclRelation>, IRelationTableAdapter<ZenvoNor.Model.AclRelation> {
        private const string Columns = "[Identifier], [AclId], [TargetId], [Bound]";

        internal TBL_AclRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AclRelation";
        }

        private IEnumerable<ZenvoNor.Model.AclRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AclRelation>(Utility.EnumerateModel<ZenvoNor.Model.AclRelation>(Utility.ReaderToModel<ZenvoNor.Model.AclRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.AclRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AclRelation] ([AclId], [TargetId], [Bound]) VALUES (@AclId, @TargetId, @Bound)");
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.AclId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Bound", SqlDbType.Int, model.Bound);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AclRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AclRelation] SET [Bound] = @Bound WHERE ([AclId] = @AclId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@Bound", SqlDbType.Int, model.Bound);
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.AclId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AclRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AclRelation] WHERE ([AclId] = @AclId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.AclId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AclRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AclRelation"));
        }

        public ZenvoNor.Model.AclRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AclRelation WHERE (AclId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.AclRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByAclId(Guid aclId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AclRelation] WHERE ([AclId] = @AclId)");
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, aclId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AclRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
