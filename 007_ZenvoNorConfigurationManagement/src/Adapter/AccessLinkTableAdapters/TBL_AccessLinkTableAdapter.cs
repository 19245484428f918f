namespace ZenvoNor.ConfigurationManagement.Adapter.AccessLinkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AccessLink: the element table's rows as ZenvoNor.Model.AccessLink, with the queries
    /// that the AccessLink DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AccessLinkTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.AccessLink>, IElementTableAdapter<ZenvoNor.Model.AccessLink> {
        private const string Columns = "[Identifier], [DeviceVlanId], [Target], [Description]";

        internal TBL_AccessLinkTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AccessLink";
        }

        private IEnumerable<ZenvoNor.Model.AccessLink> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AccessLink>(Utility.EnumerateModel(ModelReader.AccessLink, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.AccessLink model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AccessLink] ([Identifier], [DeviceVlanId], [Target], [Description]) VALUES (@Identifier, @DeviceVlanId, @Target, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.DeviceVlanId);
            AddParameter(command, "@Target", SqlDbType.NVarChar, model.Target);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AccessLink model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AccessLink] SET [DeviceVlanId] = @DeviceVlanId, [Target] = @Target, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.DeviceVlanId);
            AddParameter(command, "@Target", SqlDbType.NVarChar, model.Target);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AccessLink model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AccessLink] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AccessLink> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AccessLink"));
        }

        public ZenvoNor.Model.AccessLink Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccessLink WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.AccessLink model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
