namespace ZenvoNor.ConfigurationManagement.Adapter.AccessControlTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_AccessControl that the AccessControl DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_AccessControlTableAdapter {
        internal IEnumerable<ZenvoNor.Model.AccessControl> Enumerate(ZenvoNor.Model.Acl model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccessControl WHERE (AclId = @AclId)");
            AddParameter(command, "@AclId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
