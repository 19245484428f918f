namespace ZenvoNor.ConfigurationManagement.Adapter.DeployHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeployHistory: the element table's rows as ZenvoNor.Model.DeployHistory, with the queries
    /// that the DeployHistory DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeployHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DeployHistory>, IElementTableAdapter<ZenvoNor.Model.DeployHistory> {
        private const string Columns = "[Identifier], [ScenarioPoint], [DeployDate], [MachineId], [MachineUuid], [MachineName], [ScenarioId], [ScenarioUuid], [ScenarioName], [Location], [ScenarioPath], [ScenarioType], [ManagedName], [ScenarioImageId], [ScenarioImageName], [Size], [Usage], [FormatType], [HostName], [ImageLocation], [ImagePath], [MasterMachineName], [SnapshotName], [ImageUpdateDate], [CurrentNumber], [GenerationNumber], [ServerDefinitionId], [Priority], [Description]";

        internal TBL_DeployHistoryTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeployHistory";
        }

        private IEnumerable<ZenvoNor.Model.DeployHistory> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeployHistory>(Utility.EnumerateModel<ZenvoNor.Model.DeployHistory>(ModelReader.DeployHistory, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, ZenvoNor.Model.DeployHistory model) {
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, (int)model.ScenarioPoint);
            AddParameter(command, "@DeployDate", SqlDbType.DateTime, model.DeployDate);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@MachineUuid", SqlDbType.UniqueIdentifier, model.MachineUuid);
            AddParameter(command, "@MachineName", SqlDbType.NVarChar, model.MachineName);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@ScenarioUuid", SqlDbType.UniqueIdentifier, model.ScenarioUuid);
            AddParameter(command, "@ScenarioName", SqlDbType.NVarChar, model.ScenarioName);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@ScenarioPath", SqlDbType.NVarChar, model.ScenarioPath);
            AddParameter(command, "@ScenarioType", SqlDbType.Int, (int)model.ScenarioType);
            AddParameter(command, "@ManagedName", SqlDbType.NVarChar, model.ManagedName);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@ScenarioImageName", SqlDbType.NVarChar, model.ScenarioImageName);
            AddParameter(command, "@Size", SqlDbType.Int, model.Size);
            AddParameter(command, "@Usage", SqlDbType.Int, model.Usage);
            AddParameter(command, "@FormatType", SqlDbType.Int, (int)model.FormatType);
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@ImageLocation", SqlDbType.NVarChar, model.ImageLocation);
            AddParameter(command, "@ImagePath", SqlDbType.NVarChar, model.ImagePath);
            AddParameter(command, "@MasterMachineName", SqlDbType.NVarChar, model.MasterMachineName);
            AddParameter(command, "@SnapshotName", SqlDbType.NVarChar, model.SnapshotName);
            AddParameter(command, "@ImageUpdateDate", SqlDbType.DateTime, model.ImageUpdateDate);
            AddParameter(command, "@CurrentNumber", SqlDbType.Int, model.CurrentNumber);
            AddParameter(command, "@GenerationNumber", SqlDbType.Int, model.GenerationNumber);
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, model.ServerDefinitionId);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
        }

        public int Create(ZenvoNor.Model.DeployHistory model) {
            if (model.Identifier == Guid.Empty) {
                model.Identifier = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeployHistory] (" + Columns + ") VALUES (@Identifier, @ScenarioPoint, @DeployDate, @MachineId, @MachineUuid, @MachineName, @ScenarioId, @ScenarioUuid, @ScenarioName, @Location, @ScenarioPath, @ScenarioType, @ManagedName, @ScenarioImageId, @ScenarioImageName, @Size, @Usage, @FormatType, @HostName, @ImageLocation, @ImagePath, @MasterMachineName, @SnapshotName, @ImageUpdateDate, @CurrentNumber, @GenerationNumber, @ServerDefinitionId, @Priority, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            AddValues(command, model);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeployHistory model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DeployHistory] SET [ScenarioPoint] = @ScenarioPoint, [DeployDate] = @DeployDate, [MachineId] = @MachineId, [MachineUuid] = @MachineUuid, [MachineName] = @MachineName, [ScenarioId] = @ScenarioId, [ScenarioUuid] = @ScenarioUuid, [ScenarioName] = @ScenarioName, [Location] = @Location, [ScenarioPath] = @ScenarioPath, [ScenarioType] = @ScenarioType, [ManagedName] = @ManagedName, [ScenarioImageId] = @ScenarioImageId, [ScenarioImageName] = @ScenarioImageName, [Size] = @Size, [Usage] = @Usage, [FormatType] = @FormatType, [HostName] = @HostName, [ImageLocation] = @ImageLocation, [ImagePath] = @ImagePath, [MasterMachineName] = @MasterMachineName, [SnapshotName] = @SnapshotName, [ImageUpdateDate] = @ImageUpdateDate, [CurrentNumber] = @CurrentNumber, [GenerationNumber] = @GenerationNumber, [ServerDefinitionId] = @ServerDefinitionId, [Priority] = @Priority, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DeployHistory model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployHistory] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeployHistory> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeployHistory"));
        }

        public ZenvoNor.Model.DeployHistory Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeployHistory WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DeployHistory row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
