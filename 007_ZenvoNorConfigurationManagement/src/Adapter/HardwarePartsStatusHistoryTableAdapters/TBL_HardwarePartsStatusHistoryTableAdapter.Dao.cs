namespace ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusHistoryTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_HardwarePartsStatusHistory that the HardwarePartsStatusHistory DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_HardwarePartsStatusHistoryTableAdapter {
        internal IEnumerable<ZenvoNor.Model.HardwarePartsStatusHistory> Enumerate(ZenvoNor.Model.HardwarePartsStatus model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatusHistory WHERE (PartsStatusId = @PartsStatusId)");
            AddParameter(command, "@PartsStatusId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
