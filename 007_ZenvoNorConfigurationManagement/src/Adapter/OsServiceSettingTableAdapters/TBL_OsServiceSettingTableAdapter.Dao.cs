namespace ZenvoNor.ConfigurationManagement.Adapter.OsServiceSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OsServiceSetting that the OsServiceSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OsServiceSettingTableAdapter {
        internal int DeleteByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsServiceSetting] WHERE ([MachineId] = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.OsServiceSetting> EnumerateByParentId(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsServiceSetting WHERE (MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Select(command);
        }
    }
}
