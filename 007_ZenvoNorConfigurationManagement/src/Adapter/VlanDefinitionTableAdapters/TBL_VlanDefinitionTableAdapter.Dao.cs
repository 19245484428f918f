namespace ZenvoNor.ConfigurationManagement.Adapter.VlanDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VlanDefinition that the VlanDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VlanDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VlanDefinition> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VlanDefinition WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
