namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourcePoolRelation: the relation rows as ZenvoNor.Model.ResourcePoolRelation, keyed by GroupId and ResourceId, with the
    /// queries that the ResourcePoolRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourcePoolRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ResourcePoolRelation>, IRelationTableAdapter<ZenvoNor.Model.ResourcePoolRelation> {
        private const string Columns = "[GroupId], [ResourceId]";

        internal TBL_ResourcePoolRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourcePoolRelation";
        }

        private IEnumerable<ZenvoNor.Model.ResourcePoolRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourcePoolRelation>(Utility.EnumerateModel<ZenvoNor.Model.ResourcePoolRelation>(Utility.ReaderToModel<ZenvoNor.Model.ResourcePoolRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ResourcePoolRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourcePoolRelation] ([GroupId], [ResourceId]) VALUES (@GroupId, @ResourceId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@ResourceId", SqlDbType.UniqueIdentifier, model.ResourceId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourcePoolRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ResourcePoolRelation] WHERE ([GroupId] = @GroupId) AND ([ResourceId] = @ResourceId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@ResourceId", SqlDbType.UniqueIdentifier, model.ResourceId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ResourcePoolRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePoolRelation] WHERE ([GroupId] = @GroupId) AND ([ResourceId] = @ResourceId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@ResourceId", SqlDbType.UniqueIdentifier, model.ResourceId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourcePoolRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolRelation"));
        }

        public ZenvoNor.Model.ResourcePoolRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolRelation WHERE (GroupId = @PrimaryKey) AND (ResourceId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ResourcePoolRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByGroupId(Guid groupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePoolRelation] WHERE ([GroupId] = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, groupId);
            return Execute(command);
        }

        internal int DeleteByResourceId(Guid resourceId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePoolRelation] WHERE ([ResourceId] = @ResourceId)");
            AddParameter(command, "@ResourceId", SqlDbType.UniqueIdentifier, resourceId);
            return Execute(command);
        }
    }
}
