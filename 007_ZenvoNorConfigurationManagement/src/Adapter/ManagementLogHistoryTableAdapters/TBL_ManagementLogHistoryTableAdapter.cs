namespace ZenvoNor.ConfigurationManagement.Adapter.ManagementLogHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ManagementLogHistory: the element table's rows as ZenvoNor.Model.ManagementLogHistory, with the queries
    /// that the ManagementLogHistory DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ManagementLogHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ManagementLogHistory>, IElementTableAdapter<ZenvoNor.Model.ManagementLogHistory> {
        private const string Columns = "[Identifier], [EntryDate], [LogLevel], [EventIndividualNumber], [EventType], [EventIndex], [EventReferenceNumber], [TargetId], [TargetInformation], [Uuid], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [RoleKey], [CertificationNumber], [Message], [TargetIPAddress]";

        internal TBL_ManagementLogHistoryTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ManagementLogHistory";
        }

        private IEnumerable<ZenvoNor.Model.ManagementLogHistory> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ManagementLogHistory>(Utility.EnumerateModel(ModelReader.ManagementLogHistory, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ManagementLogHistory model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ManagementLogHistory] ([Identifier], [EntryDate], [LogLevel], [EventIndividualNumber], [EventType], [EventIndex], [EventReferenceNumber], [TargetId], [TargetInformation], [Uuid], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [RoleKey], [CertificationNumber], [Message], [TargetIPAddress]) VALUES (@Identifier, @EntryDate, @LogLevel, @EventIndividualNumber, @EventType, @EventIndex, @EventReferenceNumber, @TargetId, @TargetInformation, @Uuid, @JobNumber, @JobIndexNumber, @JobSubIndexNumber, @RoleKey, @CertificationNumber, @Message, @TargetIPAddress)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@EntryDate", SqlDbType.DateTime, model.EntryDate);
            AddParameter(command, "@LogLevel", SqlDbType.NVarChar, model.LogLevel);
            AddParameter(command, "@EventIndividualNumber", SqlDbType.NVarChar, model.EventIndividualNumber);
            AddParameter(command, "@EventType", SqlDbType.Int, model.EventType);
            AddParameter(command, "@EventIndex", SqlDbType.Int, model.EventIndex);
            AddParameter(command, "@EventReferenceNumber", SqlDbType.Int, model.EventReferenceNumber);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, model.TargetInformation);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, model.JobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, model.JobSubIndexNumber);
            AddParameter(command, "@RoleKey", SqlDbType.NVarChar, model.RoleKey);
            AddParameter(command, "@CertificationNumber", SqlDbType.NVarChar, model.CertificationNumber);
            AddParameter(command, "@Message", SqlDbType.NVarChar, model.Message);
            AddParameter(command, "@TargetIPAddress", SqlDbType.NVarChar, model.TargetIPAddress);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ManagementLogHistory model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ManagementLogHistory] SET [EntryDate] = @EntryDate, [LogLevel] = @LogLevel, [EventIndividualNumber] = @EventIndividualNumber, [EventType] = @EventType, [EventIndex] = @EventIndex, [EventReferenceNumber] = @EventReferenceNumber, [TargetId] = @TargetId, [TargetInformation] = @TargetInformation, [Uuid] = @Uuid, [JobNumber] = @JobNumber, [JobIndexNumber] = @JobIndexNumber, [JobSubIndexNumber] = @JobSubIndexNumber, [RoleKey] = @RoleKey, [CertificationNumber] = @CertificationNumber, [Message] = @Message, [TargetIPAddress] = @TargetIPAddress WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@EntryDate", SqlDbType.DateTime, model.EntryDate);
            AddParameter(command, "@LogLevel", SqlDbType.NVarChar, model.LogLevel);
            AddParameter(command, "@EventIndividualNumber", SqlDbType.NVarChar, model.EventIndividualNumber);
            AddParameter(command, "@EventType", SqlDbType.Int, model.EventType);
            AddParameter(command, "@EventIndex", SqlDbType.Int, model.EventIndex);
            AddParameter(command, "@EventReferenceNumber", SqlDbType.Int, model.EventReferenceNumber);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, model.TargetInformation);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, model.JobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, model.JobSubIndexNumber);
            AddParameter(command, "@RoleKey", SqlDbType.NVarChar, model.RoleKey);
            AddParameter(command, "@CertificationNumber", SqlDbType.NVarChar, model.CertificationNumber);
            AddParameter(command, "@Message", SqlDbType.NVarChar, model.Message);
            AddParameter(command, "@TargetIPAddress", SqlDbType.NVarChar, model.TargetIPAddress);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ManagementLogHistory model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ManagementLogHistory] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ManagementLogHistory> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ManagementLogHistory"));
        }

        public ZenvoNor.Model.ManagementLogHistory Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ManagementLogHistory model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.ManagementLogHistory> EnumerateByEventIndex(int eventIndex) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE (EventIndex = @EventIndex)");
            AddParameter(command, "@EventIndex", SqlDbType.Int, eventIndex);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ManagementLogHistory> EnumerateByJobIndexNumber(int jobIndexNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ManagementLogHistory WHERE (JobIndexNumber = @JobIndexNumber)");
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, jobIndexNumber);
            return Select(command);
        }
    }
}
