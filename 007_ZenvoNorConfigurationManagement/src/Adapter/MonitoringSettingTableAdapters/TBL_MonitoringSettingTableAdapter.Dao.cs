namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MonitoringSetting that the MonitoringSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MonitoringSettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.MonitoringSetting> Enumerate(Guid monitoringProfileId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringSetting WHERE (MonitoringProfileId = @MonitoringProfileId)");
            AddParameter(command, "@MonitoringProfileId", SqlDbType.UniqueIdentifier, monitoringProfileId);
            return Select(command);
        }
    }
}
