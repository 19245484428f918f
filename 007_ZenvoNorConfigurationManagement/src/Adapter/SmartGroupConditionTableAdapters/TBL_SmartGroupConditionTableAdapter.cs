namespace ZenvoNor.ConfigurationManagement.Adapter.SmartGroupConditionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_SmartGroupCondition: the element table's rows as ZenvoNor.Model.SmartGroupCondition, with the queries
    /// that the SmartGroupCondition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_SmartGroupConditionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.SmartGroupCondition>, IElementTableAdapter<ZenvoNor.Model.SmartGroupCondition> {
        private const string Columns = "[Identifier], [ParentId], [ConditionOrder], [JoinType], [TargetType], [FormulaType], [FormulaValue]";

        internal TBL_SmartGroupConditionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_SmartGroupCondition";
        }

        private IEnumerable<ZenvoNor.Model.SmartGroupCondition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.SmartGroupCondition>(Utility.EnumerateModel(ModelReader.SmartGroupCondition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.SmartGroupCondition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_SmartGroupCondition] ([Identifier], [ParentId], [ConditionOrder], [JoinType], [TargetType], [FormulaType], [FormulaValue]) VALUES (@Identifier, @ParentId, @ConditionOrder, @JoinType, @TargetType, @FormulaType, @FormulaValue)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ConditionOrder", SqlDbType.Int, model.ConditionOrder);
            AddParameter(command, "@JoinType", SqlDbType.Int, model.JoinType);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@FormulaType", SqlDbType.Int, model.FormulaType);
            AddParameter(command, "@FormulaValue", SqlDbType.NVarChar, model.FormulaValue);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.SmartGroupCondition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_SmartGroupCondition] SET [ParentId] = @ParentId, [ConditionOrder] = @ConditionOrder, [JoinType] = @JoinType, [TargetType] = @TargetType, [FormulaType] = @FormulaType, [FormulaValue] = @FormulaValue WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ConditionOrder", SqlDbType.Int, model.ConditionOrder);
            AddParameter(command, "@JoinType", SqlDbType.Int, model.JoinType);
            AddParameter(command, "@TargetType", SqlDbType.Int, model.TargetType);
            AddParameter(command, "@FormulaType", SqlDbType.Int, model.FormulaType);
            AddParameter(command, "@FormulaValue", SqlDbType.NVarChar, model.FormulaValue);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.SmartGroupCondition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_SmartGroupCondition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.SmartGroupCondition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_SmartGroupCondition"));
        }

        public ZenvoNor.Model.SmartGroupCondition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_SmartGroupCondition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.SmartGroupCondition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
