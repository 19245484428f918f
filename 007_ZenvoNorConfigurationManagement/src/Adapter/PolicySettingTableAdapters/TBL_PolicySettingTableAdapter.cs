namespace ZenvoNor.ConfigurationManagement.Adapter.PolicySettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PolicySetting: the element table's rows as ZenvoNor.Model.PolicySetting, with the queries
    /// that the PolicySetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PolicySettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PolicySetting>, IElementTableAdapter<ZenvoNor.Model.PolicySetting> {
        private const string Columns = "[Identifier], [ProviderId], [EventId], [PolicyId], [ActionOrderDescription], [Description], [InvalidFlag]";

        internal TBL_PolicySettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PolicySetting";
        }

        private IEnumerable<ZenvoNor.Model.PolicySetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PolicySetting>(Utility.EnumerateModel(ModelReader.PolicySetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PolicySetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PolicySetting] ([Identifier], [ProviderId], [EventId], [PolicyId], [ActionOrderDescription], [Description], [InvalidFlag]) VALUES (@Identifier, @ProviderId, @EventId, @PolicyId, @ActionOrderDescription, @Description, @InvalidFlag)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ProviderId", SqlDbType.NVarChar, model.ProviderId);
            AddParameter(command, "@EventId", SqlDbType.NVarChar, model.EventId);
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.PolicyId);
            AddParameter(command, "@ActionOrderDescription", SqlDbType.NVarChar, model.ActionOrderDescription);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@InvalidFlag", SqlDbType.Bit, model.InvalidFlag);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PolicySetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PolicySetting] SET [ProviderId] = @ProviderId, [EventId] = @EventId, [PolicyId] = @PolicyId, [ActionOrderDescription] = @ActionOrderDescription, [Description] = @Description, [InvalidFlag] = @InvalidFlag WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ProviderId", SqlDbType.NVarChar, model.ProviderId);
            AddParameter(command, "@EventId", SqlDbType.NVarChar, model.EventId);
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.PolicyId);
            AddParameter(command, "@ActionOrderDescription", SqlDbType.NVarChar, model.ActionOrderDescription);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@InvalidFlag", SqlDbType.Bit, model.InvalidFlag);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PolicySetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicySetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PolicySetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PolicySetting"));
        }

        public ZenvoNor.Model.PolicySetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicySetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PolicySetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
