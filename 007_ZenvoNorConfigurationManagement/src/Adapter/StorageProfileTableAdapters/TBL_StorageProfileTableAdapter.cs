namespace ZenvoNor.ConfigurationManagement.Adapter.StorageProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_StorageProfile: the element table's rows as ZenvoNor.Model.StorageProfile, with the queries
    /// that the StorageProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_StorageProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.StorageProfile>, IElementTableAdapter<ZenvoNor.Model.StorageProfile> {
        private const string Columns = "[Identifier], [ParentId], [ResourceAllocationBaseId], [Type], [DiskType], [Size], [Usage], [Location], [FileSystemType], [MountPoint], [DevicePath], [IndexId], [Number], [ExtendedAddress], [SerialNumber], [PoolId], [Condition], [Description], [UniqueId], [RemoteHostName], [Position], [BusNumber], [ControllerType], [ControllerId], [CapabilityType]";

        internal TBL_StorageProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_StorageProfile";
        }

        private IEnumerable<ZenvoNor.Model.StorageProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.StorageProfile>(Utility.EnumerateModel(ModelReader.StorageProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.StorageProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_StorageProfile] ([Identifier], [ParentId], [ResourceAllocationBaseId], [Type], [DiskType], [Size], [Usage], [Location], [FileSystemType], [MountPoint], [DevicePath], [IndexId], [Number], [ExtendedAddress], [SerialNumber], [PoolId], [Condition], [Description], [UniqueId], [RemoteHostName], [Position], [BusNumber], [ControllerType], [ControllerId], [CapabilityType]) VALUES (@Identifier, @ParentId, @ResourceAllocationBaseId, @Type, @DiskType, @Size, @Usage, @Location, @FileSystemType, @MountPoint, @DevicePath, @IndexId, @Number, @ExtendedAddress, @SerialNumber, @PoolId, @Condition, @Description, @UniqueId, @RemoteHostName, @Position, @BusNumber, @ControllerType, @ControllerId, @CapabilityType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.ResourceAllocationBaseId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@DiskType", SqlDbType.Int, model.DiskType);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@FileSystemType", SqlDbType.Int, model.FileSystemType);
            AddParameter(command, "@MountPoint", SqlDbType.NVarChar, model.MountPoint);
            AddParameter(command, "@DevicePath", SqlDbType.NVarChar, model.DevicePath);
            AddParameter(command, "@IndexId", SqlDbType.Int, model.IndexId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@ExtendedAddress", SqlDbType.NVarChar, model.ExtendedAddress);
            AddParameter(command, "@SerialNumber", SqlDbType.NVarChar, model.SerialNumber);
            AddParameter(command, "@PoolId", SqlDbType.NVarChar, model.PoolId);
            AddParameter(command, "@Condition", SqlDbType.NVarChar, model.Condition);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@UniqueId", SqlDbType.NVarChar, model.UniqueId);
            AddParameter(command, "@RemoteHostName", SqlDbType.NVarChar, model.RemoteHostName);
            AddParameter(command, "@Position", SqlDbType.Int, model.Position);
            AddParameter(command, "@BusNumber", SqlDbType.Int, model.BusNumber);
            AddParameter(command, "@ControllerType", SqlDbType.Int, model.ControllerType);
            AddParameter(command, "@ControllerId", SqlDbType.UniqueIdentifier, model.ControllerId);
            AddParameter(command, "@CapabilityType", SqlDbType.Int, model.CapabilityType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.StorageProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_StorageProfile] SET [ParentId] = @ParentId, [ResourceAllocationBaseId] = @ResourceAllocationBaseId, [Type] = @Type, [DiskType] = @DiskType, [Size] = @Size, [Usage] = @Usage, [Location] = @Location, [FileSystemType] = @FileSystemType, [MountPoint] = @MountPoint, [DevicePath] = @DevicePath, [IndexId] = @IndexId, [Number] = @Number, [ExtendedAddress] = @ExtendedAddress, [SerialNumber] = @SerialNumber, [PoolId] = @PoolId, [Condition] = @Condition, [Description] = @Description, [UniqueId] = @UniqueId, [RemoteHostName] = @RemoteHostName, [Position] = @Position, [BusNumber] = @BusNumber, [ControllerType] = @ControllerType, [ControllerId] = @ControllerId, [CapabilityType] = @CapabilityType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.ResourceAllocationBaseId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@DiskType", SqlDbType.Int, model.DiskType);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@FileSystemType", SqlDbType.Int, model.FileSystemType);
            AddParameter(command, "@MountPoint", SqlDbType.NVarChar, model.MountPoint);
            AddParameter(command, "@DevicePath", SqlDbType.NVarChar, model.DevicePath);
            AddParameter(command, "@IndexId", SqlDbType.Int, model.IndexId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@ExtendedAddress", SqlDbType.NVarChar, model.ExtendedAddress);
            AddParameter(command, "@SerialNumber", SqlDbType.NVarChar, model.SerialNumber);
            AddParameter(command, "@PoolId", SqlDbType.NVarChar, model.PoolId);
            AddParameter(command, "@Condition", SqlDbType.NVarChar, model.Condition);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@UniqueId", SqlDbType.NVarChar, model.UniqueId);
            AddParameter(command, "@RemoteHostName", SqlDbType.NVarChar, model.RemoteHostName);
            AddParameter(command, "@Position", SqlDbType.Int, model.Position);
            AddParameter(command, "@BusNumber", SqlDbType.Int, model.BusNumber);
            AddParameter(command, "@ControllerType", SqlDbType.Int, model.ControllerType);
            AddParameter(command, "@ControllerId", SqlDbType.UniqueIdentifier, model.ControllerId);
            AddParameter(command, "@CapabilityType", SqlDbType.Int, model.CapabilityType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.StorageProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_StorageProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile"));
        }

        public ZenvoNor.Model.StorageProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.StorageProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
