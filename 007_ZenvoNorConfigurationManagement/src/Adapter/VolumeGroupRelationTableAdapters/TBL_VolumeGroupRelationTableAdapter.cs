namespace ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VolumeGroupRelation: the relation rows as ZenvoNor.Model.VolumeGroupRelation, keyed by VolumeGroupId and TargetId, with the
    /// queries that the VolumeGroupRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VolumeGroupRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.VolumeGroupRelation>, IRelationTableAdapter<ZenvoNor.Model.VolumeGroupRelation> {
        private const string Columns = "[TargetId], [VolumeGroupId]";

        internal TBL_VolumeGroupRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VolumeGroupRelation";
        }

        private IEnumerable<ZenvoNor.Model.VolumeGroupRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VolumeGroupRelation>(Utility.EnumerateModel<ZenvoNor.Model.VolumeGroupRelation>(Utility.ReaderToModel<ZenvoNor.Model.VolumeGroupRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.VolumeGroupRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VolumeGroupRelation] ([TargetId], [VolumeGroupId]) VALUES (@TargetId, @VolumeGroupId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, model.VolumeGroupId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VolumeGroupRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_VolumeGroupRelation] WHERE ([VolumeGroupId] = @VolumeGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, model.VolumeGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.VolumeGroupRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VolumeGroupRelation] WHERE ([VolumeGroupId] = @VolumeGroupId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@VolumeGroupId", SqlDbType.UniqueIdentifier, model.VolumeGroupId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VolumeGroupRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroupRelation"));
        }

        public ZenvoNor.Model.VolumeGroupRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroupRelation WHERE (VolumeGroupId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.VolumeGroupRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
