namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_FirewallSetting that the FirewallSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_FirewallSettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.FirewallSetting> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSetting WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.FirewallSetting> Enumerate(ZenvoNor.Model.FirewallProfile model) {
            SqlCommand command = CreateCommand("SELECT fs.* FROM TBL_FirewallSetting AS fs INNER JOIN TBL_FirewallSettingRelation AS rel ON fs.Identifier = rel.FirewallSettingId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
