namespace ZenvoNor.ConfigurationManagement.Adapter.GroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_GroupRelation: the relation rows as ZenvoNor.Model.GroupRelation, keyed by GroupId and TargetId, with the
    /// queries that the GroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_GroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.GroupRelation>, IRelationTableAdapter<ZenvoNor.Model.GroupRelation> {
        private const string Columns = "[TargetId], [GroupId], [NicNumber], [TagType]";

        internal TBL_GroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_GroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.GroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.GroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.GroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.GroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.GroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_GroupRelation] ([TargetId], [GroupId], [NicNumber], [TagType]) VALUES (@TargetId, @GroupId, @NicNumber, @TagType)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.GroupRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_GroupRelation] SET [NicNumber] = @NicNumber, [TagType] = @TagType WHERE ([GroupId] = @GroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.GroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_GroupRelation] WHERE ([GroupId] = @GroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.GroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_GroupRelation"));
        }

        public ZenvoNor.Model.GroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_GroupRelation WHERE (GroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.GroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByGroupId(Guid groupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_GroupRelation] WHERE ([GroupId] = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, groupId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_GroupRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
