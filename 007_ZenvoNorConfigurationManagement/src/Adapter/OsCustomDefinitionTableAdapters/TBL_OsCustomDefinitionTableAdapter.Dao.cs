namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OsCustomDefinition that the OsCustomDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OsCustomDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.OsCustomDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
