namespace ZenvoNor.ConfigurationManagement.Adapter.MachineSettingsTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MachineSettings that the MachineSettings DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MachineSettingsTableAdapter {
        internal int DeleteByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineSettings] WHERE ([MachineId] = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Execute(command);
        }

        internal ZenvoNor.Model.MachineSettings ReadByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineSettings WHERE (MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            foreach (ZenvoNor.Model.MachineSettings row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
