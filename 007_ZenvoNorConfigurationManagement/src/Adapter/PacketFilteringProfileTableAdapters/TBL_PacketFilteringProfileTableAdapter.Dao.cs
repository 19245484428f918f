namespace ZenvoNor.ConfigurationManagement.Adapter.PacketFilteringProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PacketFilteringProfile that the PacketFilteringProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PacketFilteringProfileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Enumerate(ZenvoNor.Model.FirewallProfile model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PacketFilteringProfile WHERE (FirewallProfileId = @FirewallProfileId)");
            AddParameter(command, "@FirewallProfileId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PacketFilteringProfile> Enumerate(ZenvoNor.Model.FirewallSetting model) {
            SqlCommand command = CreateCommand("SELECT pfp.* FROM TBL_PacketFilteringProfile AS pfp INNER JOIN TBL_FirewallSettingRelation AS rel ON pfp.FirewallProfileId = rel.TargetId WHERE (rel.FirewallSettingId = @FirewallSettingId)");
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
