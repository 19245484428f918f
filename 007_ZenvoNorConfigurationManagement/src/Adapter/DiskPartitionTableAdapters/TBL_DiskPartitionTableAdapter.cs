namespace ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskPartition: the element table's rows as ZenvoNor.Model.DiskPartition, with the queries
    /// that the DiskPartition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskPartitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DiskPartition>, IElementTableAdapter<ZenvoNor.Model.DiskPartition> {
        private const string Columns = "[Identifier], [DiskVolumeId], [Name], [Number], [Size], [FileSystem], [MountPoint], [DeviceFilePath], [Description], [Usage], [Type], [Capacity], [DesiredMax], [LunStatus], [RdmAvailable], [DefaultDirectory], [IsoAvailable], [VmAvailable], [RemoteHostName]";

        internal TBL_DiskPartitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskPartition";
        }

        private IEnumerable<ZenvoNor.Model.DiskPartition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskPartition>(Utility.EnumerateModel(ModelReader.DiskPartition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DiskPartition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskPartition] ([Identifier], [DiskVolumeId], [Name], [Number], [Size], [FileSystem], [MountPoint], [DeviceFilePath], [Description], [Usage], [Type], [Capacity], [DesiredMax], [LunStatus], [RdmAvailable], [DefaultDirectory], [IsoAvailable], [VmAvailable], [RemoteHostName]) VALUES (@Identifier, @DiskVolumeId, @Name, @Number, @Size, @FileSystem, @MountPoint, @DeviceFilePath, @Description, @Usage, @Type, @Capacity, @DesiredMax, @LunStatus, @RdmAvailable, @DefaultDirectory, @IsoAvailable, @VmAvailable, @RemoteHostName)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.DiskVolumeId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@FileSystem", SqlDbType.Int, model.FileSystem);
            AddParameter(command, "@MountPoint", SqlDbType.NVarChar, model.MountPoint);
            AddParameter(command, "@DeviceFilePath", SqlDbType.NVarChar, model.DeviceFilePath);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Capacity", SqlDbType.Int, model.Capacity);
            AddParameter(command, "@DesiredMax", SqlDbType.Int, model.DesiredMax);
            AddParameter(command, "@LunStatus", SqlDbType.Int, model.LunStatus);
            AddParameter(command, "@RdmAvailable", SqlDbType.Bit, model.RdmAvailable);
            AddParameter(command, "@DefaultDirectory", SqlDbType.NVarChar, model.DefaultDirectory);
            AddParameter(command, "@IsoAvailable", SqlDbType.Bit, model.IsoAvailable);
            AddParameter(command, "@VmAvailable", SqlDbType.Bit, model.VmAvailable);
            AddParameter(command, "@RemoteHostName", SqlDbType.NVarChar, model.RemoteHostName);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskPartition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DiskPartition] SET [DiskVolumeId] = @DiskVolumeId, [Name] = @Name, [Number] = @Number, [Size] = @Size, [FileSystem] = @FileSystem, [MountPoint] = @MountPoint, [DeviceFilePath] = @DeviceFilePath, [Description] = @Description, [Usage] = @Usage, [Type] = @Type, [Capacity] = @Capacity, [DesiredMax] = @DesiredMax, [LunStatus] = @LunStatus, [RdmAvailable] = @RdmAvailable, [DefaultDirectory] = @DefaultDirectory, [IsoAvailable] = @IsoAvailable, [VmAvailable] = @VmAvailable, [RemoteHostName] = @RemoteHostName WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@DiskVolumeId", SqlDbType.UniqueIdentifier, model.DiskVolumeId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@FileSystem", SqlDbType.Int, model.FileSystem);
            AddParameter(command, "@MountPoint", SqlDbType.NVarChar, model.MountPoint);
            AddParameter(command, "@DeviceFilePath", SqlDbType.NVarChar, model.DeviceFilePath);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Capacity", SqlDbType.Int, model.Capacity);
            AddParameter(command, "@DesiredMax", SqlDbType.Int, model.DesiredMax);
            AddParameter(command, "@LunStatus", SqlDbType.Int, model.LunStatus);
            AddParameter(command, "@RdmAvailable", SqlDbType.Bit, model.RdmAvailable);
            AddParameter(command, "@DefaultDirectory", SqlDbType.NVarChar, model.DefaultDirectory);
            AddParameter(command, "@IsoAvailable", SqlDbType.Bit, model.IsoAvailable);
            AddParameter(command, "@VmAvailable", SqlDbType.Bit, model.VmAvailable);
            AddParameter(command, "@RemoteHostName", SqlDbType.NVarChar, model.RemoteHostName);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DiskPartition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskPartition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskPartition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartition"));
        }

        public ZenvoNor.Model.DiskPartition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskPartition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DiskPartition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
