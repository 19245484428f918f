namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectParamTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_CustomObjectParam: the element table's rows as ZenvoNor.Model.CustomObjectParam, with the queries
    /// that the CustomObjectParam DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_CustomObjectParamTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.CustomObjectParam>, IElementTableAdapter<ZenvoNor.Model.CustomObjectParam> {
        private const string Columns = "[Identifier], [ParentId], [ParameterKey], [ParameterValue], [ParameterStruct], [path]";

        internal TBL_CustomObjectParamTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_CustomObjectParam";
        }

        private IEnumerable<ZenvoNor.Model.CustomObjectParam> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.CustomObjectParam>(Utility.EnumerateModel(ModelReader.CustomObjectParam, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.CustomObjectParam model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_CustomObjectParam] ([Identifier], [ParentId], [ParameterKey], [ParameterValue], [ParameterStruct], [path]) VALUES (@Identifier, @ParentId, @ParameterKey, @ParameterValue, @ParameterStruct, @path)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ParameterKey", SqlDbType.NVarChar, model.ParameterKey);
            AddParameter(command, "@ParameterValue", SqlDbType.NVarChar, model.ParameterValue);
            AddParameter(command, "@ParameterStruct", SqlDbType.NVarChar, model.ParameterStruct);
            AddParameter(command, "@path", SqlDbType.NVarChar, model.path);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.CustomObjectParam model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_CustomObjectParam] SET [ParentId] = @ParentId, [ParameterKey] = @ParameterKey, [ParameterValue] = @ParameterValue, [ParameterStruct] = @ParameterStruct, [path] = @path WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ParameterKey", SqlDbType.NVarChar, model.ParameterKey);
            AddParameter(command, "@ParameterValue", SqlDbType.NVarChar, model.ParameterValue);
            AddParameter(command, "@ParameterStruct", SqlDbType.NVarChar, model.ParameterStruct);
            AddParameter(command, "@path", SqlDbType.NVarChar, model.path);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.CustomObjectParam model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomObjectParam] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.CustomObjectParam> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectParam"));
        }

        public ZenvoNor.Model.CustomObjectParam Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectParam WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.CustomObjectParam model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.CustomObjectParam> EnumerateByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObjectParam WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }
    }
}
