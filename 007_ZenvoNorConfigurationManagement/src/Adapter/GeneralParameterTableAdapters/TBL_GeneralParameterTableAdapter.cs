namespace ZenvoNor.ConfigurationManagement.Adapter.GeneralParameterTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_GeneralParameter: the element table's rows as ZenvoNor.Model.GeneralParameter, with the queries
    /// that the GeneralParameter DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_GeneralParameterTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.GeneralParameter>, IElementTableAdapter<ZenvoNor.Model.GeneralParameter> {
        private const string Columns = "[Identifier], [ParameterKey], [Value], [Description]";

        internal TBL_GeneralParameterTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_GeneralParameter";
        }

        private IEnumerable<ZenvoNor.Model.GeneralParameter> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.GeneralParameter>(Utility.EnumerateModel(ModelReader.GeneralParameter, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.GeneralParameter model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_GeneralParameter] ([Identifier], [ParameterKey], [Value], [Description]) VALUES (@Identifier, @ParameterKey, @Value, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParameterKey", SqlDbType.NVarChar, model.ParameterKey);
            AddParameter(command, "@Value", SqlDbType.NVarChar, model.Value);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.GeneralParameter model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_GeneralParameter] SET [ParameterKey] = @ParameterKey, [Value] = @Value, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParameterKey", SqlDbType.NVarChar, model.ParameterKey);
            AddParameter(command, "@Value", SqlDbType.NVarChar, model.Value);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.GeneralParameter model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_GeneralParameter] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.GeneralParameter> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_GeneralParameter"));
        }

        public ZenvoNor.Model.GeneralParameter Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_GeneralParameter WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.GeneralParameter model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
