namespace ZenvoNor.ConfigurationManagement.Adapter.InstalledSoftwareTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_InstalledSoftware that the InstalledSoftware DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_InstalledSoftwareTableAdapter {
        internal IEnumerable<ZenvoNor.Model.InstalledSoftware> EnumerateByTargetId(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_InstalledSoftware WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
