namespace ZenvoNor.ConfigurationManagement.Adapter.AddressTranslationRuleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AddressTranslationRule: the element table's rows as ZenvoNor.Model.AddressTranslationRule, with the queries
    /// that the AddressTranslationRule DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AddressTranslationRuleTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.AddressTranslationRule>, IElementTableAdapter<ZenvoNor.Model.AddressTranslationRule> {
        private const string Columns = "[Identifier], [NetworkId], [Number], [PrivateIpAddress], [PublicIpAddress]";

        internal TBL_AddressTranslationRuleTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AddressTranslationRule";
        }

        private IEnumerable<ZenvoNor.Model.AddressTranslationRule> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AddressTranslationRule>(Utility.EnumerateModel(ModelReader.AddressTranslationRule, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.AddressTranslationRule model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AddressTranslationRule] ([Identifier], [NetworkId], [Number], [PrivateIpAddress], [PublicIpAddress]) VALUES (@Identifier, @NetworkId, @Number, @PrivateIpAddress, @PublicIpAddress)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@PrivateIpAddress", SqlDbType.NVarChar, model.PrivateIpAddress);
            AddParameter(command, "@PublicIpAddress", SqlDbType.NVarChar, model.PublicIpAddress);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AddressTranslationRule model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AddressTranslationRule] SET [NetworkId] = @NetworkId, [Number] = @Number, [PrivateIpAddress] = @PrivateIpAddress, [PublicIpAddress] = @PublicIpAddress WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@PrivateIpAddress", SqlDbType.NVarChar, model.PrivateIpAddress);
            AddParameter(command, "@PublicIpAddress", SqlDbType.NVarChar, model.PublicIpAddress);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AddressTranslationRule model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AddressTranslationRule] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AddressTranslationRule> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AddressTranslationRule"));
        }

        public ZenvoNor.Model.AddressTranslationRule Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AddressTranslationRule WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.AddressTranslationRule model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
