namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_FirewallProfile that the FirewallProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_FirewallProfileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.FirewallProfile> Enumerate(ZenvoNor.Model.FirewallSetting model) {
            SqlCommand command = CreateCommand("SELECT fp.* FROM TBL_FirewallProfile AS fp INNER JOIN TBL_FirewallSettingRelation AS rel ON fp.Identifier = rel.TargetId WHERE (rel.FirewallSettingId = @FirewallSettingId)");
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
