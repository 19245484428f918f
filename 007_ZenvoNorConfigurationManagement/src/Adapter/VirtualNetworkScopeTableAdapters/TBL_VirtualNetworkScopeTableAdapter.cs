namespace ZenvoNor.ConfigurationManagement.Adapter.VirtualNetworkScopeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VirtualNetworkScope: the element table's rows as ZenvoNor.Model.VirtualNetworkScope, with the queries
    /// that the VirtualNetworkScope DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VirtualNetworkScopeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VirtualNetworkScope>, IElementTableAdapter<ZenvoNor.Model.VirtualNetworkScope> {
        private const string Columns = "[Identifier], [Name], [Description]";

        internal TBL_VirtualNetworkScopeTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VirtualNetworkScope";
        }

        private IEnumerable<ZenvoNor.Model.VirtualNetworkScope> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VirtualNetworkScope>(Utility.EnumerateModel(ModelReader.VirtualNetworkScope, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VirtualNetworkScope model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VirtualNetworkScope] ([Identifier], [Name], [Description]) VALUES (@Identifier, @Name, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VirtualNetworkScope model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VirtualNetworkScope] SET [Name] = @Name, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VirtualNetworkScope model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VirtualNetworkScope] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VirtualNetworkScope> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VirtualNetworkScope"));
        }

        public ZenvoNor.Model.VirtualNetworkScope Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VirtualNetworkScope WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VirtualNetworkScope model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
