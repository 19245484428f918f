namespace ZenvoNor.ConfigurationManagement.Adapter.PolicyActionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PolicyAction that the PolicyAction DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PolicyActionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PolicyAction> Enumerate(ZenvoNor.Model.PolicySetting model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicyAction WHERE (PolicySettingId = @PolicySettingId) ORDER BY ActionIndex");
            AddParameter(command, "@PolicySettingId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
