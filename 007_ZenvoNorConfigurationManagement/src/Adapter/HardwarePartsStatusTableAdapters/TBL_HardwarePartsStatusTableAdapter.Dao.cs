namespace ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_HardwarePartsStatus that the HardwarePartsStatus DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_HardwarePartsStatusTableAdapter {
        internal IEnumerable<ZenvoNor.Model.HardwarePartsStatus> Enumerate(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatus WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
