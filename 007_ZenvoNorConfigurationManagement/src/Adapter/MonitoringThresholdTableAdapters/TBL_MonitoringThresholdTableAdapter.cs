namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringThresholdTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MonitoringThreshold: the element table's rows as ZenvoNor.Model.MonitoringThreshold, with the queries
    /// that the MonitoringThreshold DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MonitoringThresholdTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MonitoringThreshold>, IElementTableAdapter<ZenvoNor.Model.MonitoringThreshold> {
        private const string Columns = "[Identifier], [MonitoringSettingId], [Enabled], [Type], [TargetNodeType], [StatisticalMethod], [ThresholdValue], [ExceededEventId], [RecoveryEventId], [ConsecutivePeriod], [Renotify]";

        internal TBL_MonitoringThresholdTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MonitoringThreshold";
        }

        private IEnumerable<ZenvoNor.Model.MonitoringThreshold> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.MonitoringThreshold>(Utility.EnumerateModel(ModelReader.MonitoringThreshold, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.MonitoringThreshold model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MonitoringThreshold] ([Identifier], [MonitoringSettingId], [Enabled], [Type], [TargetNodeType], [StatisticalMethod], [ThresholdValue], [ExceededEventId], [RecoveryEventId], [ConsecutivePeriod], [Renotify]) VALUES (@Identifier, @MonitoringSettingId, @Enabled, @Type, @TargetNodeType, @StatisticalMethod, @ThresholdValue, @ExceededEventId, @RecoveryEventId, @ConsecutivePeriod, @Renotify)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MonitoringSettingId", SqlDbType.UniqueIdentifier, model.MonitoringSettingId);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@TargetNodeType", SqlDbType.Int, model.TargetNodeType);
            AddParameter(command, "@StatisticalMethod", SqlDbType.Int, model.StatisticalMethod);
            AddParameter(command, "@ThresholdValue", SqlDbType.Real, model.ThresholdValue);
            AddParameter(command, "@ExceededEventId", SqlDbType.NVarChar, model.ExceededEventId);
            AddParameter(command, "@RecoveryEventId", SqlDbType.NVarChar, model.RecoveryEventId);
            AddParameter(command, "@ConsecutivePeriod", SqlDbType.Int, model.ConsecutivePeriod);
            AddParameter(command, "@Renotify", SqlDbType.Bit, model.Renotify);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MonitoringThreshold model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MonitoringThreshold] SET [MonitoringSettingId] = @MonitoringSettingId, [Enabled] = @Enabled, [Type] = @Type, [TargetNodeType] = @TargetNodeType, [StatisticalMethod] = @StatisticalMethod, [ThresholdValue] = @ThresholdValue, [ExceededEventId] = @ExceededEventId, [RecoveryEventId] = @RecoveryEventId, [ConsecutivePeriod] = @ConsecutivePeriod, [Renotify] = @Renotify WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MonitoringSettingId", SqlDbType.UniqueIdentifier, model.MonitoringSettingId);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@TargetNodeType", SqlDbType.Int, model.TargetNodeType);
            AddParameter(command, "@StatisticalMethod", SqlDbType.Int, model.StatisticalMethod);
            AddParameter(command, "@ThresholdValue", SqlDbType.Real, model.ThresholdValue);
            AddParameter(command, "@ExceededEventId", SqlDbType.NVarChar, model.ExceededEventId);
            AddParameter(command, "@RecoveryEventId", SqlDbType.NVarChar, model.RecoveryEventId);
            AddParameter(command, "@ConsecutivePeriod", SqlDbType.Int, model.ConsecutivePeriod);
            AddParameter(command, "@Renotify", SqlDbType.Bit, model.Renotify);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MonitoringThreshold model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MonitoringThreshold] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MonitoringThreshold> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringThreshold"));
        }

        public ZenvoNor.Model.MonitoringThreshold Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringThreshold WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MonitoringThreshold model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
