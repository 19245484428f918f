namespace ZenvoNor.ConfigurationManagement.Adapter.SensorGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_SensorGroup that the SensorGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_SensorGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.SensorGroup> EnumerateSensorGroup(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_SensorGroup WHERE (MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Select(command);
        }
    }
}
