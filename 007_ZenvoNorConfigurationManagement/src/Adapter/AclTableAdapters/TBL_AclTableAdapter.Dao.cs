namespace ZenvoNor.ConfigurationManagement.Adapter.AclTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Acl that the Acl DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_AclTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Acl> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT acl.* FROM TBL_Acl AS acl INNER JOIN TBL_AclRelation AS rel ON acl.Identifier = rel.AclId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}
