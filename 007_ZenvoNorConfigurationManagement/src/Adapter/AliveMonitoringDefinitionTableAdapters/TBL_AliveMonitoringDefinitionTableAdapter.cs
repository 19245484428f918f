namespace ZenvoNor.ConfigurationManagement.Adapter.AliveMonitoringDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_AliveMonitoringDefinition: the element table's rows as ZenvoNor.Model.AliveMonitoringDefinition, with the queries
    /// that the AliveMonitoringDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_AliveMonitoringDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.AliveMonitoringDefinition>, IElementTableAdapter<ZenvoNor.Model.AliveMonitoringDefinition> {
        private const string Columns = "[Identifier], [EnableDefinition], [DisplayEnable], [TargetId], [MonitoringTargetType], [MonitoringPort]";

        internal TBL_AliveMonitoringDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_AliveMonitoringDefinition";
        }

        private IEnumerable<ZenvoNor.Model.AliveMonitoringDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.AliveMonitoringDefinition>(Utility.EnumerateModel<ZenvoNor.Model.AliveMonitoringDefinition>(Utility.ReaderToModel<ZenvoNor.Model.AliveMonitoringDefinition>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.AliveMonitoringDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_AliveMonitoringDefinition] ([Identifier], [EnableDefinition], [DisplayEnable], [TargetId], [MonitoringTargetType], [MonitoringPort]) VALUES (@Identifier, @EnableDefinition, @DisplayEnable, @TargetId, @MonitoringTargetType, @MonitoringPort)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@EnableDefinition", SqlDbType.Bit, model.EnableDefinition);
            AddParameter(command, "@DisplayEnable", SqlDbType.Bit, model.DisplayEnable);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@MonitoringTargetType", SqlDbType.Int, model.MonitoringTargetType);
            AddParameter(command, "@MonitoringPort", SqlDbType.NVarChar, model.MonitoringPort);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.AliveMonitoringDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_AliveMonitoringDefinition] SET [EnableDefinition] = @EnableDefinition, [DisplayEnable] = @DisplayEnable, [TargetId] = @TargetId, [MonitoringTargetType] = @MonitoringTargetType, [MonitoringPort] = @MonitoringPort WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@EnableDefinition", SqlDbType.Bit, model.EnableDefinition);
            AddParameter(command, "@DisplayEnable", SqlDbType.Bit, model.DisplayEnable);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@MonitoringTargetType", SqlDbType.Int, model.MonitoringTargetType);
            AddParameter(command, "@MonitoringPort", SqlDbType.NVarChar, model.MonitoringPort);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.AliveMonitoringDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AliveMonitoringDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.AliveMonitoringDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_AliveMonitoringDefinition"));
        }

        public ZenvoNor.Model.AliveMonitoringDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AliveMonitoringDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.AliveMonitoringDefinition model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_AliveMonitoringDefinition] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal ZenvoNor.Model.AliveMonitoringDefinition ReadByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AliveMonitoringDefinition WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            foreach (ZenvoNor.Model.AliveMonitoringDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
