namespace ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DatastoreSetting that the DatastoreSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DatastoreSettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.DatastoreSetting> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreSetting WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}
