namespace ZenvoNor.ConfigurationManagement.Adapter.VlanGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_VlanGroup that the VlanGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_VlanGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.VlanGroup> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT vg.* FROM TBL_VlanGroup AS vg INNER JOIN TBL_GroupRelation AS rel ON vg.Identifier = rel.GroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.VlanGroup> Enumerate(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT vg.* FROM TBL_VlanGroup AS vg INNER JOIN TBL_GroupRelation AS rel ON vg.Identifier = rel.GroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
