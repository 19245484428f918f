namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringThresholdTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MonitoringThreshold that the MonitoringThreshold DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MonitoringThresholdTableAdapter {
        internal IEnumerable<ZenvoNor.Model.MonitoringThreshold> Enumerate(ZenvoNor.Model.MonitoringSetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringThreshold WHERE (MonitoringSettingId = @MonitoringSettingId)");
            AddParameter(command, "@MonitoringSettingId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
