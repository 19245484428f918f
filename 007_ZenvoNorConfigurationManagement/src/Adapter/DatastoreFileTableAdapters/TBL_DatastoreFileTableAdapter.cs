namespace ZenvoNor.ConfigurationManagement.Adapter.DatastoreFileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DatastoreFile: the element table's rows as ZenvoNor.Model.DatastoreFile, with the queries
    /// that the DatastoreFile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DatastoreFileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DatastoreFile>, IElementTableAdapter<ZenvoNor.Model.DatastoreFile> {
        private const string Columns = "[Identifier], [Name], [Type], [Size], [CreationTime], [LastAccessTime], [LastUpdateTime], [ActualSize], [Description], [RelatedName], [SnapshotFlag], [VirtualDiskType]";

        internal TBL_DatastoreFileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DatastoreFile";
        }

        private IEnumerable<ZenvoNor.Model.DatastoreFile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DatastoreFile>(Utility.EnumerateModel(ModelReader.DatastoreFile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DatastoreFile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DatastoreFile] ([Identifier], [Name], [Type], [Size], [CreationTime], [LastAccessTime], [LastUpdateTime], [ActualSize], [Description], [RelatedName], [SnapshotFlag], [VirtualDiskType]) VALUES (@Identifier, @Name, @Type, @Size, @CreationTime, @LastAccessTime, @LastUpdateTime, @ActualSize, @Description, @RelatedName, @SnapshotFlag, @VirtualDiskType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Size", SqlDbType.BigInt, model.Size);
            AddParameter(command, "@CreationTime", SqlDbType.DateTime, model.CreationTime);
            AddParameter(command, "@LastAccessTime", SqlDbType.DateTime, model.LastAccessTime);
            AddParameter(command, "@LastUpdateTime", SqlDbType.DateTime, model.LastUpdateTime);
            AddParameter(command, "@ActualSize", SqlDbType.BigInt, model.ActualSize);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@RelatedName", SqlDbType.NVarChar, model.RelatedName);
            AddParameter(command, "@SnapshotFlag", SqlDbType.Bit, model.SnapshotFlag);
            AddParameter(command, "@VirtualDiskType", SqlDbType.Int, model.VirtualDiskType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DatastoreFile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DatastoreFile] SET [Name] = @Name, [Type] = @Type, [Size] = @Size, [CreationTime] = @CreationTime, [LastAccessTime] = @LastAccessTime, [LastUpdateTime] = @LastUpdateTime, [ActualSize] = @ActualSize, [Description] = @Description, [RelatedName] = @RelatedName, [SnapshotFlag] = @SnapshotFlag, [VirtualDiskType] = @VirtualDiskType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Size", SqlDbType.BigInt, model.Size);
            AddParameter(command, "@CreationTime", SqlDbType.DateTime, model.CreationTime);
            AddParameter(command, "@LastAccessTime", SqlDbType.DateTime, model.LastAccessTime);
            AddParameter(command, "@LastUpdateTime", SqlDbType.DateTime, model.LastUpdateTime);
            AddParameter(command, "@ActualSize", SqlDbType.BigInt, model.ActualSize);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@RelatedName", SqlDbType.NVarChar, model.RelatedName);
            AddParameter(command, "@SnapshotFlag", SqlDbType.Bit, model.SnapshotFlag);
            AddParameter(command, "@VirtualDiskType", SqlDbType.Int, model.VirtualDiskType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DatastoreFile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DatastoreFile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DatastoreFile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreFile"));
        }

        public ZenvoNor.Model.DatastoreFile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreFile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DatastoreFile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
