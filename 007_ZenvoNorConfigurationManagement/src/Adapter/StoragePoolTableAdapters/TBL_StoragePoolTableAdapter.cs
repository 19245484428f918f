namespace ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_StoragePool: the element table's rows as ZenvoNor.Model.StoragePool, with the queries
    /// that the StoragePool DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_StoragePoolTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.StoragePool>, IElementTableAdapter<ZenvoNor.Model.StoragePool> {
        private const string Columns = "[Identifier], [DiskArrayId], [PoolId], [Name], [RaidType], [DiskStandardType], [Type], [PhysicalSize], [Size], [Usage], [ConsumedSize], [ExclusionStatus], [IOPSGuide], [LimitEnable], [ReservationEnable], [TotalLimit], [TotalReservation], [ReservationControlThreshold], [LimitDefault], [ReservationDefault], [HardwareStatus]"
            // a pool's volumes, which StoragePool.DiskVolumeCount shows (REST, the console's pool list and detail)
            + ", (SELECT COUNT(*) FROM TBL_DiskVolume AS dv WHERE dv.StoragePoolId = TBL_StoragePool.Identifier) AS DiskVolumeCount";

        internal TBL_StoragePoolTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_StoragePool";
        }

        private IEnumerable<ZenvoNor.Model.StoragePool> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.StoragePool>(Utility.EnumerateModel(ModelReader.StoragePool, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.StoragePool model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_StoragePool] ([Identifier], [DiskArrayId], [PoolId], [Name], [RaidType], [DiskStandardType], [Type], [PhysicalSize], [Size], [Usage], [ConsumedSize], [ExclusionStatus], [IOPSGuide], [LimitEnable], [ReservationEnable], [TotalLimit], [TotalReservation], [ReservationControlThreshold], [LimitDefault], [ReservationDefault], [HardwareStatus], [ManagedStatus]) VALUES (@Identifier, @DiskArrayId, @PoolId, @Name, @RaidType, @DiskStandardType, @Type, @PhysicalSize, @Size, @Usage, @ConsumedSize, @ExclusionStatus, @IOPSGuide, @LimitEnable, @ReservationEnable, @TotalLimit, @TotalReservation, @ReservationControlThreshold, @LimitDefault, @ReservationDefault, @HardwareStatus, @ManagedStatus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.DiskArrayId);
            AddParameter(command, "@PoolId", SqlDbType.NVarChar, model.PoolId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RaidType", SqlDbType.NVarChar, model.RaidType);
            AddParameter(command, "@DiskStandardType", SqlDbType.NVarChar, model.DiskStandardType);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PhysicalSize", SqlDbType.BigInt, model.PhysicalSize);
            AddParameter(command, "@Size", SqlDbType.BigInt, model.Size);
            AddParameter(command, "@Usage", SqlDbType.BigInt, model.Usage);
            AddParameter(command, "@ConsumedSize", SqlDbType.BigInt, model.ConsumedSize);
            AddParameter(command, "@ExclusionStatus", SqlDbType.Bit, model.ExclusionStatus);
            AddParameter(command, "@IOPSGuide", SqlDbType.BigInt, model.IOPSGuide);
            AddParameter(command, "@LimitEnable", SqlDbType.Bit, model.LimitEnable);
            AddParameter(command, "@ReservationEnable", SqlDbType.Bit, model.ReservationEnable);
            AddParameter(command, "@TotalLimit", SqlDbType.BigInt, model.TotalLimit);
            AddParameter(command, "@TotalReservation", SqlDbType.BigInt, model.TotalReservation);
            AddParameter(command, "@ReservationControlThreshold", SqlDbType.Int, model.ReservationControlThreshold);
            AddParameter(command, "@LimitDefault", SqlDbType.BigInt, model.LimitDefault);
            AddParameter(command, "@ReservationDefault", SqlDbType.BigInt, model.ReservationDefault);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            // The model carries no managed status: a pool the CMDB is given is a managed one (this tree's own; the DAO's readers list Managed pools)
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, ZenvoNor.ManagedStatus.Managed);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.StoragePool model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_StoragePool] SET [DiskArrayId] = @DiskArrayId, [PoolId] = @PoolId, [Name] = @Name, [RaidType] = @RaidType, [DiskStandardType] = @DiskStandardType, [Type] = @Type, [PhysicalSize] = @PhysicalSize, [Size] = @Size, [Usage] = @Usage, [ConsumedSize] = @ConsumedSize, [ExclusionStatus] = @ExclusionStatus, [IOPSGuide] = @IOPSGuide, [LimitEnable] = @LimitEnable, [ReservationEnable] = @ReservationEnable, [TotalLimit] = @TotalLimit, [TotalReservation] = @TotalReservation, [ReservationControlThreshold] = @ReservationControlThreshold, [LimitDefault] = @LimitDefault, [ReservationDefault] = @ReservationDefault, [HardwareStatus] = @HardwareStatus WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.DiskArrayId);
            AddParameter(command, "@PoolId", SqlDbType.NVarChar, model.PoolId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@RaidType", SqlDbType.NVarChar, model.RaidType);
            AddParameter(command, "@DiskStandardType", SqlDbType.NVarChar, model.DiskStandardType);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PhysicalSize", SqlDbType.BigInt, model.PhysicalSize);
            AddParameter(command, "@Size", SqlDbType.BigInt, model.Size);
            AddParameter(command, "@Usage", SqlDbType.BigInt, model.Usage);
            AddParameter(command, "@ConsumedSize", SqlDbType.BigInt, model.ConsumedSize);
            AddParameter(command, "@ExclusionStatus", SqlDbType.Bit, model.ExclusionStatus);
            AddParameter(command, "@IOPSGuide", SqlDbType.BigInt, model.IOPSGuide);
            AddParameter(command, "@LimitEnable", SqlDbType.Bit, model.LimitEnable);
            AddParameter(command, "@ReservationEnable", SqlDbType.Bit, model.ReservationEnable);
            AddParameter(command, "@TotalLimit", SqlDbType.BigInt, model.TotalLimit);
            AddParameter(command, "@TotalReservation", SqlDbType.BigInt, model.TotalReservation);
            AddParameter(command, "@ReservationControlThreshold", SqlDbType.Int, model.ReservationControlThreshold);
            AddParameter(command, "@LimitDefault", SqlDbType.BigInt, model.LimitDefault);
            AddParameter(command, "@ReservationDefault", SqlDbType.BigInt, model.ReservationDefault);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.StoragePool model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_StoragePool] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.StoragePool> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool"));
        }

        public ZenvoNor.Model.StoragePool Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StoragePool WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.StoragePool model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
