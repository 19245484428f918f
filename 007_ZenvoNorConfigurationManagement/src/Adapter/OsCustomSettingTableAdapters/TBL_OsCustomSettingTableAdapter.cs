namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OsCustomSetting: the element table's rows as ZenvoNor.Model.OsCustomSetting, with the queries
    /// that the OsCustomSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OsCustomSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OsCustomSetting>, IElementTableAdapter<ZenvoNor.Model.OsCustomSetting> {
        private const string Columns = "[Identifier], [Name], [ProfileName], [NamedFlag], [ResourcePoolType], [TenantId], [OperatingSystemType], [OperatingSystemNameCode], [AnsFilePath]";

        internal TBL_OsCustomSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OsCustomSetting";
        }

        private IEnumerable<ZenvoNor.Model.OsCustomSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OsCustomSetting>(Utility.EnumerateModel<ZenvoNor.Model.OsCustomSetting>(ModelReader.OsCustomSetting, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, ZenvoNor.Model.OsCustomSetting model) {
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ProfileName", SqlDbType.NVarChar, model.ProfileName);
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, model.NamedFlag);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@OperatingSystemType", SqlDbType.Int, (int)model.OperatingSystemType);
            AddParameter(command, "@OperatingSystemNameCode", SqlDbType.Int, model.OperatingSystemNameCode);
            AddParameter(command, "@AnsFilePath", SqlDbType.NVarChar, model.AnsFilePath);
        }

        public int Create(ZenvoNor.Model.OsCustomSetting model) {
            if (model.Identifier == Guid.Empty) {
                model.Identifier = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OsCustomSetting] (" + Columns + ") VALUES (@Identifier, @Name, @ProfileName, @NamedFlag, @ResourcePoolType, @TenantId, @OperatingSystemType, @OperatingSystemNameCode, @AnsFilePath)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            AddValues(command, model);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OsCustomSetting] SET [Name] = @Name, [ProfileName] = @ProfileName, [NamedFlag] = @NamedFlag, [ResourcePoolType] = @ResourcePoolType, [TenantId] = @TenantId, [OperatingSystemType] = @OperatingSystemType, [OperatingSystemNameCode] = @OperatingSystemNameCode, [AnsFilePath] = @AnsFilePath WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OsCustomSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting"));
        }

        public ZenvoNor.Model.OsCustomSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OsCustomSetting row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
