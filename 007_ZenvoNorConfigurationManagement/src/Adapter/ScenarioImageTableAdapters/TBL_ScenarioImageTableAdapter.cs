namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ScenarioImage: the element table's rows as ZenvoNor.Model.ScenarioImage, with the queries
    /// that the ScenarioImage DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ScenarioImageTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ScenarioImage>, IElementTableAdapter<ZenvoNor.Model.ScenarioImage> {
        private const string Columns = "[Identifier], [ScenarioId], [Name], [Size], [Usage], [FormatType], [HostName], [Location], [Path], [GenerationNumber], [MasterMachineName], [SnapshotName], [CreateTime], [Description], [FixedReplicaFlag], [MasterMachinePassword], [VmMode], [UniversalIdentifier], [BackupImageType]";

        internal TBL_ScenarioImageTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ScenarioImage";
        }

        private IEnumerable<ZenvoNor.Model.ScenarioImage> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ScenarioImage>(Utility.EnumerateModel<ZenvoNor.Model.ScenarioImage>(ModelReader.ScenarioImage, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, ZenvoNor.Model.ScenarioImage model) {
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@FormatType", SqlDbType.Int, (int)model.FormatType);
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@Path", SqlDbType.NVarChar, model.Path);
            AddParameter(command, "@GenerationNumber", SqlDbType.Int, model.GenerationNumber);
            AddParameter(command, "@MasterMachineName", SqlDbType.NVarChar, model.MasterMachineName);
            AddParameter(command, "@SnapshotName", SqlDbType.NVarChar, model.SnapshotName);
            AddParameter(command, "@CreateTime", SqlDbType.DateTime, model.CreateTime);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@FixedReplicaFlag", SqlDbType.Bit, model.FixedReplicaFlag);
            AddParameter(command, "@MasterMachinePassword", SqlDbType.NVarChar, model.MasterMachinePassword);
            AddParameter(command, "@VmMode", SqlDbType.Bit, model.VmMode);
            AddParameter(command, "@UniversalIdentifier", SqlDbType.UniqueIdentifier, model.UniversalIdentifier);
            AddParameter(command, "@BackupImageType", SqlDbType.Int, (int)model.BackupImageType);
        }

        public int Create(ZenvoNor.Model.ScenarioImage model) {
            if (model.Identifier == Guid.Empty) {
                model.Identifier = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ScenarioImage] (" + Columns + ") VALUES (@Identifier, @ScenarioId, @Name, @Size, @Usage, @FormatType, @HostName, @Location, @Path, @GenerationNumber, @MasterMachineName, @SnapshotName, @CreateTime, @Description, @FixedReplicaFlag, @MasterMachinePassword, @VmMode, @UniversalIdentifier, @BackupImageType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            AddValues(command, model);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ScenarioImage model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ScenarioImage] SET [ScenarioId] = @ScenarioId, [Name] = @Name, [Size] = @Size, [Usage] = @Usage, [FormatType] = @FormatType, [HostName] = @HostName, [Location] = @Location, [Path] = @Path, [GenerationNumber] = @GenerationNumber, [MasterMachineName] = @MasterMachineName, [SnapshotName] = @SnapshotName, [CreateTime] = @CreateTime, [Description] = @Description, [FixedReplicaFlag] = @FixedReplicaFlag, [MasterMachinePassword] = @MasterMachinePassword, [VmMode] = @VmMode, [UniversalIdentifier] = @UniversalIdentifier, [BackupImageType] = @BackupImageType WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ScenarioImage model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioImage] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ScenarioImage> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioImage"));
        }

        public ZenvoNor.Model.ScenarioImage Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioImage WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ScenarioImage row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
