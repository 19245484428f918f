namespace ZenvoNor.ConfigurationManagement.Adapter.OrganizedDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OrganizedDefinition that the OrganizedDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OrganizedDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.OrganizedDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OrganizedDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
