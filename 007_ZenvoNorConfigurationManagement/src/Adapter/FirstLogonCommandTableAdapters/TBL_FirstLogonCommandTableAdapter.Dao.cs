namespace ZenvoNor.ConfigurationManagement.Adapter.FirstLogonCommandTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_FirstLogonCommand that the FirstLogonCommand DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_FirstLogonCommandTableAdapter {
        internal IEnumerable<ZenvoNor.Model.FirstLogonCommand> Enumerate(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirstLogonCommand WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
