namespace ZenvoNor.ConfigurationManagement.Adapter.MachineConfigurationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MachineConfiguration that the MachineConfiguration DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MachineConfigurationTableAdapter {
        internal IEnumerable<ZenvoNor.Model.MachineConfiguration> EnumerateByMachineId(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineConfiguration WHERE (MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
