namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyParametersTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PolicyParameters that the PolicyParameters DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PolicyParametersTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PolicyParameters> Enumerate(ZenvoNor.Model.PolicyAction model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicyParameters WHERE (PolicyActionId = @PolicyActionId) ORDER BY ParameterIndex, SubIndex");
            AddParameter(command, "@PolicyActionId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
