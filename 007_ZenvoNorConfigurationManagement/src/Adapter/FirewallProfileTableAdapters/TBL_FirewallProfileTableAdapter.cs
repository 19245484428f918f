namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_FirewallProfile: the element table's rows as ZenvoNor.Model.FirewallProfile, with the queries
    /// that the FirewallProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_FirewallProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.FirewallProfile>, IElementTableAdapter<ZenvoNor.Model.FirewallProfile> {
        private const string Columns = "[Identifier], [Name], [DirectFlag], [Description]";

        internal TBL_FirewallProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_FirewallProfile";
        }

        private IEnumerable<ZenvoNor.Model.FirewallProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.FirewallProfile>(Utility.EnumerateModel(ModelReader.FirewallProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.FirewallProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_FirewallProfile] ([Identifier], [Name], [DirectFlag], [Description]) VALUES (@Identifier, @Name, @DirectFlag, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, model.DirectFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.FirewallProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_FirewallProfile] SET [Name] = @Name, [DirectFlag] = @DirectFlag, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@DirectFlag", SqlDbType.Bit, model.DirectFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.FirewallProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.FirewallProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_FirewallProfile"));
        }

        public ZenvoNor.Model.FirewallProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirewallProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.FirewallProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
