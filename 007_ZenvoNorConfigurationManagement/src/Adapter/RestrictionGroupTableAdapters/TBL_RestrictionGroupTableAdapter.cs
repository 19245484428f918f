namespace ZenvoNor.ConfigurationManagement.Adapter.RestrictionGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_RestrictionGroup: the element table's rows as ZenvoNor.Model.RestrictionGroup, with the queries
    /// that the RestrictionGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_RestrictionGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.RestrictionGroup>, IElementTableAdapter<ZenvoNor.Model.RestrictionGroup> {
        private const string Columns = "[Identifier], [Name], [ParentGroupId], [Type], [Description]";

        internal TBL_RestrictionGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_RestrictionGroup";
        }

        private IEnumerable<ZenvoNor.Model.RestrictionGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.RestrictionGroup>(Utility.EnumerateModel(ModelReader.RestrictionGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.RestrictionGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_RestrictionGroup] ([Identifier], [Name], [ParentGroupId], [Type], [Description]) VALUES (@Identifier, @Name, @ParentGroupId, @Type, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ParentGroupId", SqlDbType.UniqueIdentifier, model.ParentGroupId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.RestrictionGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_RestrictionGroup] SET [Name] = @Name, [ParentGroupId] = @ParentGroupId, [Type] = @Type, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ParentGroupId", SqlDbType.UniqueIdentifier, model.ParentGroupId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.RestrictionGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_RestrictionGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.RestrictionGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroup"));
        }

        public ZenvoNor.Model.RestrictionGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.RestrictionGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
