namespace ZenvoNor.ConfigurationManagement.Adapter.LogicalDiskRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LogicalDiskRelation: the relation rows as ZenvoNor.Model.LogicalDiskRelation, keyed by ParentId and DiskPartitionId, with the
    /// queries that the LogicalDiskRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LogicalDiskRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.LogicalDiskRelation>, IRelationTableAdapter<ZenvoNor.Model.LogicalDiskRelation> {
        private const string Columns = "[DiskIndex], [DiskPartitionId], [ParentId], [BootDevice], [HbaNumber], [Lun]";

        internal TBL_LogicalDiskRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LogicalDiskRelation";
        }

        private IEnumerable<ZenvoNor.Model.LogicalDiskRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LogicalDiskRelation>(Utility.EnumerateModel<ZenvoNor.Model.LogicalDiskRelation>(Utility.ReaderToModel<ZenvoNor.Model.LogicalDiskRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.LogicalDiskRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LogicalDiskRelation] ([DiskIndex], [DiskPartitionId], [ParentId], [BootDevice], [HbaNumber], [Lun]) VALUES (@DiskIndex, @DiskPartitionId, @ParentId, @BootDevice, @HbaNumber, @Lun)");
            AddParameter(command, "@DiskIndex", SqlDbType.Int, model.DiskIndex);
            AddParameter(command, "@BootDevice", SqlDbType.Bit, model.BootDevice);
            AddParameter(command, "@HbaNumber", SqlDbType.NVarChar, model.HbaNumber);
            AddParameter(command, "@Lun", SqlDbType.Int, model.Lun);
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LogicalDiskRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_LogicalDiskRelation] SET [DiskIndex] = @DiskIndex, [BootDevice] = @BootDevice, [HbaNumber] = @HbaNumber, [Lun] = @Lun WHERE ([ParentId] = @ParentId) AND ([DiskPartitionId] = @DiskPartitionId)");
            AddParameter(command, "@DiskIndex", SqlDbType.Int, model.DiskIndex);
            AddParameter(command, "@BootDevice", SqlDbType.Bit, model.BootDevice);
            AddParameter(command, "@HbaNumber", SqlDbType.NVarChar, model.HbaNumber);
            AddParameter(command, "@Lun", SqlDbType.Int, model.Lun);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.LogicalDiskRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalDiskRelation] WHERE ([ParentId] = @ParentId) AND ([DiskPartitionId] = @DiskPartitionId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, model.DiskPartitionId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LogicalDiskRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LogicalDiskRelation"));
        }

        public ZenvoNor.Model.LogicalDiskRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LogicalDiskRelation WHERE (ParentId = @PrimaryKey) AND (DiskPartitionId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.LogicalDiskRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByDiskPartitionId(Guid diskPartitionId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalDiskRelation] WHERE ([DiskPartitionId] = @DiskPartitionId)");
            AddParameter(command, "@DiskPartitionId", SqlDbType.UniqueIdentifier, diskPartitionId);
            return Execute(command);
        }

        internal int DeleteByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LogicalDiskRelation] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }
    }
}
