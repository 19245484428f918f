namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MonitoringSetting: the element table's rows as ZenvoNor.Model.MonitoringSetting, with the queries
    /// that the MonitoringSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MonitoringSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MonitoringSetting>, IElementTableAdapter<ZenvoNor.Model.MonitoringSetting> {
        private const string Columns = "[Identifier], [MonitoringProfileId], [Name], [MetricId], [Interval], [Enabled]";

        internal TBL_MonitoringSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MonitoringSetting";
        }

        private IEnumerable<ZenvoNor.Model.MonitoringSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            var settings = new List<ZenvoNor.Model.MonitoringSetting>(Utility.EnumerateModel<ZenvoNor.Model.MonitoringSetting>(Utility.ReaderToModel<ZenvoNor.Model.MonitoringSetting>, command, ExtendedParameterDao));
            // a setting is read with its thresholds, as the DAO writes them
            foreach (var setting in settings) {
                setting.MonitoringThresholds = new List<ZenvoNor.Model.MonitoringThreshold>(m_Session.GetDao<Dao.MonitoringThreshold>().Enumerate(setting));
            }
            return settings;
        }

        public int Create(ZenvoNor.Model.MonitoringSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MonitoringSetting] ([Identifier], [MonitoringProfileId], [Name], [MetricId], [Interval], [Enabled]) VALUES (@Identifier, @MonitoringProfileId, @Name, @MetricId, @Interval, @Enabled)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MonitoringProfileId", SqlDbType.UniqueIdentifier, model.MonitoringProfileId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@MetricId", SqlDbType.Int, model.MetricId);
            AddParameter(command, "@Interval", SqlDbType.Int, model.Interval);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MonitoringSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MonitoringSetting] SET [MonitoringProfileId] = @MonitoringProfileId, [Name] = @Name, [MetricId] = @MetricId, [Interval] = @Interval, [Enabled] = @Enabled WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MonitoringProfileId", SqlDbType.UniqueIdentifier, model.MonitoringProfileId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@MetricId", SqlDbType.Int, model.MetricId);
            AddParameter(command, "@Interval", SqlDbType.Int, model.Interval);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MonitoringSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MonitoringSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MonitoringSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringSetting"));
        }

        public ZenvoNor.Model.MonitoringSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MonitoringSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
