namespace ZenvoNor.ConfigurationManagement.Adapter.SensorGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_SensorGroup: the element table's rows as ZenvoNor.Model.SensorGroup, with the queries
    /// that the SensorGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_SensorGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.SensorGroup>, IElementTableAdapter<ZenvoNor.Model.SensorGroup> {
        private const string Columns = "[Identifier], [MachineId], [SensorTypeValue], [Description]";

        internal TBL_SensorGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_SensorGroup";
        }

        private IEnumerable<ZenvoNor.Model.SensorGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.SensorGroup>(Utility.EnumerateModel(ModelReader.SensorGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.SensorGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_SensorGroup] ([Identifier], [MachineId], [SensorTypeValue], [Description]) VALUES (@Identifier, @MachineId, @SensorTypeValue, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@SensorTypeValue", SqlDbType.Int, model.SensorTypeValue);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.SensorGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_SensorGroup] SET [MachineId] = @MachineId, [SensorTypeValue] = @SensorTypeValue, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@SensorTypeValue", SqlDbType.Int, model.SensorTypeValue);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.SensorGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_SensorGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.SensorGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_SensorGroup"));
        }

        public ZenvoNor.Model.SensorGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_SensorGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.SensorGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
