namespace ZenvoNor.ConfigurationManagement.Adapter.FirstLogonCommandTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_FirstLogonCommand: the element table's rows as ZenvoNor.Model.FirstLogonCommand, with the queries
    /// that the FirstLogonCommand DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_FirstLogonCommandTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.FirstLogonCommand>, IElementTableAdapter<ZenvoNor.Model.FirstLogonCommand> {
        private const string Columns = "[Identifier], [SourceName], [ParentId], [OrderNumber], [CommandLine]";

        internal TBL_FirstLogonCommandTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_FirstLogonCommand";
        }

        private IEnumerable<ZenvoNor.Model.FirstLogonCommand> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.FirstLogonCommand>(Utility.EnumerateModel<ZenvoNor.Model.FirstLogonCommand>(Utility.ReaderToModel<ZenvoNor.Model.FirstLogonCommand>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.FirstLogonCommand model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_FirstLogonCommand] ([Identifier], [SourceName], [ParentId], [OrderNumber], [CommandLine]) VALUES (@Identifier, @SourceName, @ParentId, @OrderNumber, @CommandLine)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@SourceName", SqlDbType.NVarChar, model.SourceName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@OrderNumber", SqlDbType.Int, model.OrderNumber);
            AddParameter(command, "@CommandLine", SqlDbType.NVarChar, model.CommandLine);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.FirstLogonCommand model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_FirstLogonCommand] SET [SourceName] = @SourceName, [ParentId] = @ParentId, [OrderNumber] = @OrderNumber, [CommandLine] = @CommandLine WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@SourceName", SqlDbType.NVarChar, model.SourceName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@OrderNumber", SqlDbType.Int, model.OrderNumber);
            AddParameter(command, "@CommandLine", SqlDbType.NVarChar, model.CommandLine);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.FirstLogonCommand model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirstLogonCommand] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.FirstLogonCommand> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_FirstLogonCommand"));
        }

        public ZenvoNor.Model.FirstLogonCommand Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirstLogonCommand WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.FirstLogonCommand model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
