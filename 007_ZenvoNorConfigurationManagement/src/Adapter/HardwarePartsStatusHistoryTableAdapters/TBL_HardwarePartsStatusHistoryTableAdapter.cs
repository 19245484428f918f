namespace ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_HardwarePartsStatusHistory: the element table's rows as ZenvoNor.Model.HardwarePartsStatusHistory, with the queries
    /// that the HardwarePartsStatusHistory DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_HardwarePartsStatusHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.HardwarePartsStatusHistory>, IElementTableAdapter<ZenvoNor.Model.HardwarePartsStatusHistory> {
        private const string Columns = "[Identifier], [PartsStatusId], [Status], [EventNumber], [Message], [UpdateDate]";

        internal TBL_HardwarePartsStatusHistoryTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_HardwarePartsStatusHistory";
        }

        private IEnumerable<ZenvoNor.Model.HardwarePartsStatusHistory> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.HardwarePartsStatusHistory>(Utility.EnumerateModel(ModelReader.HardwarePartsStatusHistory, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.HardwarePartsStatusHistory model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_HardwarePartsStatusHistory] ([Identifier], [PartsStatusId], [Status], [EventNumber], [Message], [UpdateDate]) VALUES (@Identifier, @PartsStatusId, @Status, @EventNumber, @Message, @UpdateDate)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@PartsStatusId", SqlDbType.UniqueIdentifier, model.PartsStatusId);
            AddParameter(command, "@Status", SqlDbType.NVarChar, model.Status);
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@Message", SqlDbType.NVarChar, model.Message);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.HardwarePartsStatusHistory model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_HardwarePartsStatusHistory] SET [PartsStatusId] = @PartsStatusId, [Status] = @Status, [EventNumber] = @EventNumber, [Message] = @Message, [UpdateDate] = @UpdateDate WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@PartsStatusId", SqlDbType.UniqueIdentifier, model.PartsStatusId);
            AddParameter(command, "@Status", SqlDbType.NVarChar, model.Status);
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@Message", SqlDbType.NVarChar, model.Message);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.HardwarePartsStatusHistory model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_HardwarePartsStatusHistory] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.HardwarePartsStatusHistory> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatusHistory"));
        }

        public ZenvoNor.Model.HardwarePartsStatusHistory Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatusHistory WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.HardwarePartsStatusHistory model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
