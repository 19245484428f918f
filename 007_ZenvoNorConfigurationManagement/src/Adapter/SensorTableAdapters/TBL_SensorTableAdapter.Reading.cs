namespace ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters {
    using System;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The latest reading date of a machine's sensors (DateTime.MinValue when none was read).
    /// </summary>
    internal partial class TBL_SensorTableAdapter {
        internal DateTime GetMaxLastReadingDate(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT MAX(sn.LastReadingDate) FROM TBL_Sensor AS sn INNER JOIN TBL_SensorGroup AS sg ON sn.SensorGroupId = sg.Identifier WHERE (sg.MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            using (command) {
                object value = command.ExecuteScalar();
                return (value == null || value is DBNull) ? DateTime.MinValue : (DateTime)value;
            }
        }
    }
}
