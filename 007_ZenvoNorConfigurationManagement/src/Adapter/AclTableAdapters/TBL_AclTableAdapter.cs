namespace ZenvoNor.ConfigurationManagement.Adapter.AclTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Acl: the element table's rows as ZenvoNor.Model.Acl, with the queries
    /// that the Acl DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AclTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Acl>, IElementTableAdapter<ZenvoNor.Model.Acl> {
        private const string Columns = "[Identifier], [Name], [Number], [Type], [Description]";

        internal TBL_AclTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Acl";
        }

        private IEnumerable<ZenvoNor.Model.Acl> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Acl>(Utility.EnumerateModel(ModelReader.Acl, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Acl model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Acl] ([Identifier], [Name], [Number], [Type], [Description]) VALUES (@Identifier, @Name, @Number, @Type, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Acl model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Acl] SET [Name] = @Name, [Number] = @Number, [Type] = @Type, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Acl model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Acl] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Acl> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Acl"));
        }

        public ZenvoNor.Model.Acl Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Acl WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Acl model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
