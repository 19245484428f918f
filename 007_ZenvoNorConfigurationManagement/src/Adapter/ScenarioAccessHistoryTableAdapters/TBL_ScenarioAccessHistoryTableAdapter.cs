namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioAccessHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ScenarioAccessHistory: the element table's rows as ZenvoNor.Model.ScenarioAccessHistory, with the queries
    /// that the ScenarioAccessHistory DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ScenarioAccessHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ScenarioAccessHistory>, IElementTableAdapter<ZenvoNor.Model.ScenarioAccessHistory> {
        private const string Columns = "[Identifier], [ScenarioId], [Entry], [Modify], [Deploy]";

        internal TBL_ScenarioAccessHistoryTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ScenarioAccessHistory";
        }

        private IEnumerable<ZenvoNor.Model.ScenarioAccessHistory> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ScenarioAccessHistory>(Utility.EnumerateModel<ZenvoNor.Model.ScenarioAccessHistory>(Utility.ReaderToModel<ZenvoNor.Model.ScenarioAccessHistory>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ScenarioAccessHistory model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ScenarioAccessHistory] ([Identifier], [ScenarioId], [Entry], [Modify], [Deploy]) VALUES (@Identifier, @ScenarioId, @Entry, @Modify, @Deploy)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@Entry", SqlDbType.DateTime, model.Entry);
            AddParameter(command, "@Modify", SqlDbType.DateTime, model.Modify);
            AddParameter(command, "@Deploy", SqlDbType.DateTime, model.Deploy);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ScenarioAccessHistory model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ScenarioAccessHistory] SET [ScenarioId] = @ScenarioId, [Entry] = @Entry, [Modify] = @Modify, [Deploy] = @Deploy WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ScenarioId", SqlDbType.UniqueIdentifier, model.ScenarioId);
            AddParameter(command, "@Entry", SqlDbType.DateTime, model.Entry);
            AddParameter(command, "@Modify", SqlDbType.DateTime, model.Modify);
            AddParameter(command, "@Deploy", SqlDbType.DateTime, model.Deploy);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ScenarioAccessHistory model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ScenarioAccessHistory] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ScenarioAccessHistory> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioAccessHistory"));
        }

        public ZenvoNor.Model.ScenarioAccessHistory Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ScenarioAccessHistory WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ScenarioAccessHistory model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
