namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Policy that the Policy DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PolicyTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Policy> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT pl.* FROM TBL_Policy AS pl INNER JOIN TBL_PolicyRelation AS rel ON pl.Identifier = rel.PolicyId WHERE (rel.TargetId = @TargetId) ORDER BY rel.OrderNumber");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal ZenvoNor.Model.Policy ReadByPolicyName(string policyName) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Policy WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, policyName);
            foreach (ZenvoNor.Model.Policy row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
