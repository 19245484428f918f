namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyParametersTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PolicyParameters: the element table's rows as ZenvoNor.Model.PolicyParameters, with the queries
    /// that the PolicyParameters DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PolicyParametersTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PolicyParameters>, IElementTableAdapter<ZenvoNor.Model.PolicyParameters> {
        private const string Columns = "[Identifier], [PolicyActionId], [ParameterIndex], [SubIndex], [Type], [Parameter], [Description]";

        internal TBL_PolicyParametersTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PolicyParameters";
        }

        private IEnumerable<ZenvoNor.Model.PolicyParameters> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PolicyParameters>(Utility.EnumerateModel(ModelReader.PolicyParameters, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PolicyParameters model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PolicyParameters] ([Identifier], [PolicyActionId], [ParameterIndex], [SubIndex], [Type], [Parameter], [Description]) VALUES (@Identifier, @PolicyActionId, @ParameterIndex, @SubIndex, @Type, @Parameter, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@PolicyActionId", SqlDbType.UniqueIdentifier, model.PolicyActionId);
            AddParameter(command, "@ParameterIndex", SqlDbType.Int, model.ParameterIndex);
            AddParameter(command, "@SubIndex", SqlDbType.Int, model.SubIndex);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Parameter", SqlDbType.NVarChar, model.Parameter);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PolicyParameters model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PolicyParameters] SET [PolicyActionId] = @PolicyActionId, [ParameterIndex] = @ParameterIndex, [SubIndex] = @SubIndex, [Type] = @Type, [Parameter] = @Parameter, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@PolicyActionId", SqlDbType.UniqueIdentifier, model.PolicyActionId);
            AddParameter(command, "@ParameterIndex", SqlDbType.Int, model.ParameterIndex);
            AddParameter(command, "@SubIndex", SqlDbType.Int, model.SubIndex);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Parameter", SqlDbType.NVarChar, model.Parameter);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PolicyParameters model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicyParameters] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PolicyParameters> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PolicyParameters"));
        }

        public ZenvoNor.Model.PolicyParameters Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicyParameters WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PolicyParameters model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
