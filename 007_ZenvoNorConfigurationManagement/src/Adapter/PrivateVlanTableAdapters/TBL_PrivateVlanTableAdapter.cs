namespace ZenvoNor.ConfigurationManagement.Adapter.PrivateVlanTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PrivateVlan: the element table's rows as ZenvoNor.Model.PrivateVlan, with the queries
    /// that the PrivateVlan DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PrivateVlanTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PrivateVlan>, IElementTableAdapter<ZenvoNor.Model.PrivateVlan> {
        private const string Columns = "[Identifier], [NetworkDeviceId], [Name], [PrivateType], [PrimaryId], [SecondaryId]";

        internal TBL_PrivateVlanTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PrivateVlan";
        }

        private IEnumerable<ZenvoNor.Model.PrivateVlan> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PrivateVlan>(Utility.EnumerateModel(ModelReader.PrivateVlan, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PrivateVlan model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PrivateVlan] ([Identifier], [NetworkDeviceId], [Name], [PrivateType], [PrimaryId], [SecondaryId]) VALUES (@Identifier, @NetworkDeviceId, @Name, @PrivateType, @PrimaryId, @SecondaryId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.NetworkDeviceId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@PrivateType", SqlDbType.Int, model.PrivateType);
            AddParameter(command, "@PrimaryId", SqlDbType.Int, model.PrimaryId);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PrivateVlan model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PrivateVlan] SET [NetworkDeviceId] = @NetworkDeviceId, [Name] = @Name, [PrivateType] = @PrivateType, [PrimaryId] = @PrimaryId, [SecondaryId] = @SecondaryId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.NetworkDeviceId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@PrivateType", SqlDbType.Int, model.PrivateType);
            AddParameter(command, "@PrimaryId", SqlDbType.Int, model.PrimaryId);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PrivateVlan model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PrivateVlan] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PrivateVlan> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PrivateVlan"));
        }

        public ZenvoNor.Model.PrivateVlan Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PrivateVlan WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PrivateVlan model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
