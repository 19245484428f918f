namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyActionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PolicyAction: the element table's rows as ZenvoNor.Model.PolicyAction, with the queries
    /// that the PolicyAction DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PolicyActionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PolicyAction>, IElementTableAdapter<ZenvoNor.Model.PolicyAction> {
        private const string Columns = "[Identifier], [PolicySettingId], [Type], [Action], [ActionIndex], [Condition], [Description], [ConditionLabel]";

        internal TBL_PolicyActionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PolicyAction";
        }

        private IEnumerable<ZenvoNor.Model.PolicyAction> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PolicyAction>(Utility.EnumerateModel(ModelReader.PolicyAction, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PolicyAction model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PolicyAction] ([Identifier], [PolicySettingId], [Type], [Action], [ActionIndex], [Condition], [Description], [ConditionLabel]) VALUES (@Identifier, @PolicySettingId, @Type, @Action, @ActionIndex, @Condition, @Description, @ConditionLabel)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@PolicySettingId", SqlDbType.UniqueIdentifier, model.PolicySettingId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Action", SqlDbType.NVarChar, model.Action);
            AddParameter(command, "@ActionIndex", SqlDbType.Int, model.ActionIndex);
            AddParameter(command, "@Condition", SqlDbType.NVarChar, model.Condition);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ConditionLabel", SqlDbType.NVarChar, model.ConditionLabel);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PolicyAction model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PolicyAction] SET [PolicySettingId] = @PolicySettingId, [Type] = @Type, [Action] = @Action, [ActionIndex] = @ActionIndex, [Condition] = @Condition, [Description] = @Description, [ConditionLabel] = @ConditionLabel WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@PolicySettingId", SqlDbType.UniqueIdentifier, model.PolicySettingId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Action", SqlDbType.NVarChar, model.Action);
            AddParameter(command, "@ActionIndex", SqlDbType.Int, model.ActionIndex);
            AddParameter(command, "@Condition", SqlDbType.NVarChar, model.Condition);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ConditionLabel", SqlDbType.NVarChar, model.ConditionLabel);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PolicyAction model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PolicyAction] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PolicyAction> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PolicyAction"));
        }

        public ZenvoNor.Model.PolicyAction Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicyAction WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PolicyAction model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
