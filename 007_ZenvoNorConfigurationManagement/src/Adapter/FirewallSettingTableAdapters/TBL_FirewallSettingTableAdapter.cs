namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_FirewallSetting: the element table's rows as ZenvoNor.Model.FirewallSetting, with the queries
    /// that the FirewallSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_FirewallSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.FirewallSetting>, IElementTableAdapter<ZenvoNor.Model.FirewallSetting> {
        private const string Columns = "[Identifier], [NetworkId], [EnableFlag], [FirewallName], [AddressTranslationFlag]";

        internal TBL_FirewallSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_FirewallSetting";
        }

        private IEnumerable<ZenvoNor.Model.FirewallSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.FirewallSetting>(Utility.EnumerateModel(ModelReader.FirewallSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.FirewallSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_FirewallSetting] ([Identifier], [NetworkId], [EnableFlag], [FirewallName], [AddressTranslationFlag]) VALUES (@Identifier, @NetworkId, @EnableFlag, @FirewallName, @AddressTranslationFlag)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@EnableFlag", SqlDbType.Bit, model.EnableFlag);
            AddParameter(command, "@FirewallName", SqlDbType.NVarChar, model.FirewallName);
            AddParameter(command, "@AddressTranslationFlag", SqlDbType.Bit, model.AddressTranslationFlag);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.FirewallSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_FirewallSetting] SET [NetworkId] = @NetworkId, [EnableFlag] = @EnableFlag, [FirewallName] = @FirewallName, [AddressTranslationFlag] = @AddressTranslationFlag WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@EnableFlag", SqlDbType.Bit, model.EnableFlag);
            AddParameter(command, "@FirewallName", SqlDbType.NVarChar, model.FirewallName);
            AddParameter(command, "@AddressTranslationFlag", SqlDbType.Bit, model.AddressTranslationFlag);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.FirewallSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.FirewallSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSetting"));
        }

        public ZenvoNor.Model.FirewallSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.FirewallSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
