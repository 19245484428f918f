namespace ZenvoNor.ConfigurationManagement.Adapter.PolicySettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PolicySetting that the PolicySetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PolicySettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PolicySetting> Enumerate(ZenvoNor.Model.Policy model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PolicySetting WHERE (PolicyId = @PolicyId)");
            AddParameter(command, "@PolicyId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
