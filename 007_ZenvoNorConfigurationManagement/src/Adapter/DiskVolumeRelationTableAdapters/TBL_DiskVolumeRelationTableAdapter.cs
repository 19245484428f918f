namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskVolumeRelation: the relation rows as ZenvoNor.Model.DiskVolumeRelation, keyed by DiskVolumeId and TargetId, with the
    /// queries that the DiskVolumeRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskVolumeRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.DiskVolumeRelation>, IRelationTableAdapter<ZenvoNor.Model.DiskVolumeRelation> {
        private const string Columns = "[DiskVolumeId], [TargetId], [Lun]";

        internal TBL_DiskVolumeRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskVolumeRelation";
        }

        private IEnumerable<ZenvoNor.Model.DiskVolumeRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskVolumeRelation>(Utility.EnumerateModel<ZenvoNor.Model.DiskVolumeRelation>(Utility.ReaderToModel<ZenvoNor.Model.DiskVolumeRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.DiskVolumeRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskVolumeRelation] ([DiskVolumeId], [TargetId], [Lun]) VALUES (@DiskVolumeId, @TargetId, @Lun)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.DiskVolumeId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Lun", SqlDbType.Int, model.Lun);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskVolumeRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DiskVolumeRelation] SET [Lun] = @Lun WHERE ([DiskVolumeId] = @DiskVolumeId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@Lun", SqlDbType.Int, model.Lun);
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.DiskVolumeId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DiskVolumeRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskVolumeRelation] WHERE ([DiskVolumeId] = @DiskVolumeId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.DiskVolumeId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskVolumeRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskVolumeRelation"));
        }

        public ZenvoNor.Model.DiskVolumeRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskVolumeRelation WHERE (DiskVolumeId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.DiskVolumeRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
