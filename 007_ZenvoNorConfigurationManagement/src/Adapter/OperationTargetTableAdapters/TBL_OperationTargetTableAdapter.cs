namespace ZenvoNor.ConfigurationManagement.Adapter.OperationTargetTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OperationTarget: the element table's rows as ZenvoNor.Model.OperationTarget, with the queries
    /// that the OperationTarget DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OperationTargetTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OperationTarget>, IElementTableAdapter<ZenvoNor.Model.OperationTarget> {
        private const string Columns = "[Identifier], [EventNumber], [JobNumber], [TargetId], [TargetInformation], [TargetType], [ExecuteStatus], [HardwareStatus], [ChangedStatusType]";

        internal TBL_OperationTargetTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OperationTarget";
        }

        private IEnumerable<ZenvoNor.Model.OperationTarget> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OperationTarget>(Utility.EnumerateModel(ModelReader.OperationTarget, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OperationTarget model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OperationTarget] ([Identifier], [EventNumber], [JobNumber], [TargetId], [TargetInformation], [TargetType], [ExecuteStatus], [HardwareStatus], [ChangedStatusType]) VALUES (@Identifier, @EventNumber, @JobNumber, @TargetId, @TargetInformation, @TargetType, @ExecuteStatus, @HardwareStatus, @ChangedStatusType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, model.TargetInformation);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@ExecuteStatus", SqlDbType.Int, model.ExecuteStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@ChangedStatusType", SqlDbType.Int, model.ChangedStatusType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OperationTarget model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OperationTarget] SET [EventNumber] = @EventNumber, [JobNumber] = @JobNumber, [TargetId] = @TargetId, [TargetInformation] = @TargetInformation, [TargetType] = @TargetType, [ExecuteStatus] = @ExecuteStatus, [HardwareStatus] = @HardwareStatus, [ChangedStatusType] = @ChangedStatusType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, model.TargetInformation);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@ExecuteStatus", SqlDbType.Int, model.ExecuteStatus);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@ChangedStatusType", SqlDbType.Int, model.ChangedStatusType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OperationTarget model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OperationTarget] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OperationTarget> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OperationTarget"));
        }

        public ZenvoNor.Model.OperationTarget Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OperationTarget WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OperationTarget model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
