namespace ZenvoNor.ConfigurationManagement.Adapter.EventActionParameterTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_EventActionParameter: the element table's rows as ZenvoNor.Model.EventActionParameter, with the queries
    /// that the EventActionParameter DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_EventActionParameterTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.EventActionParameter>, IElementTableAdapter<ZenvoNor.Model.EventActionParameter> {
        private const string Columns = "[Identifier], [EventActionId], [ParameterOrder], [ParameterType], [Information]";

        internal TBL_EventActionParameterTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_EventActionParameter";
        }

        private IEnumerable<ZenvoNor.Model.EventActionParameter> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.EventActionParameter>(Utility.EnumerateModel(ModelReader.EventActionParameter, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.EventActionParameter model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_EventActionParameter] ([Identifier], [EventActionId], [ParameterOrder], [ParameterType], [Information]) VALUES (@Identifier, @EventActionId, @ParameterOrder, @ParameterType, @Information)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@EventActionId", SqlDbType.UniqueIdentifier, model.EventActionId);
            AddParameter(command, "@ParameterOrder", SqlDbType.Int, model.ParameterOrder);
            AddParameter(command, "@ParameterType", SqlDbType.NVarChar, model.ParameterType);
            AddParameter(command, "@Information", SqlDbType.NVarChar, model.Information);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.EventActionParameter model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_EventActionParameter] SET [EventActionId] = @EventActionId, [ParameterOrder] = @ParameterOrder, [ParameterType] = @ParameterType, [Information] = @Information WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@EventActionId", SqlDbType.UniqueIdentifier, model.EventActionId);
            AddParameter(command, "@ParameterOrder", SqlDbType.Int, model.ParameterOrder);
            AddParameter(command, "@ParameterType", SqlDbType.NVarChar, model.ParameterType);
            AddParameter(command, "@Information", SqlDbType.NVarChar, model.Information);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.EventActionParameter model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_EventActionParameter] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.EventActionParameter> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_EventActionParameter"));
        }

        public ZenvoNor.Model.EventActionParameter Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventActionParameter WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.EventActionParameter model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
