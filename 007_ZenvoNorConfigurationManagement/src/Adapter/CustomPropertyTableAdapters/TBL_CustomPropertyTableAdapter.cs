namespace ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_CustomProperty: the element table's rows as ZenvoNor.Model.CustomProperty, with the queries
    /// that the CustomProperty DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_CustomPropertyTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.CustomProperty>, IElementTableAdapter<ZenvoNor.Model.CustomProperty> {
        private const string Columns = "[Identifier], [TargetId], [TargetType], [Name], [Value], [Type], [Description]";

        internal TBL_CustomPropertyTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_CustomProperty";
        }

        private IEnumerable<ZenvoNor.Model.CustomProperty> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.CustomProperty>(Utility.EnumerateModel(ModelReader.CustomProperty, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.CustomProperty model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_CustomProperty] ([Identifier], [TargetId], [TargetType], [Name], [Value], [Type], [Description]) VALUES (@Identifier, @TargetId, @TargetType, @Name, @Value, @Type, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Value", SqlDbType.NVarChar, model.Value);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.CustomProperty model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_CustomProperty] SET [TargetId] = @TargetId, [TargetType] = @TargetType, [Name] = @Name, [Value] = @Value, [Type] = @Type, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Value", SqlDbType.NVarChar, model.Value);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.CustomProperty model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomProperty] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.CustomProperty> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty"));
        }

        public ZenvoNor.Model.CustomProperty Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.CustomProperty model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
