namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MonitoringProfile that the MonitoringProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MonitoringProfileTableAdapter {
        internal ZenvoNor.Model.MonitoringProfile FindByName(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringProfile WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            foreach (ZenvoNor.Model.MonitoringProfile row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
