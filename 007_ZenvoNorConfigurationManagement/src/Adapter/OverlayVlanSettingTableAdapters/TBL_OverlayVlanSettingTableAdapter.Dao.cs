namespace ZenvoNor.ConfigurationManagement.Adapter.OverlayVlanSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OverlayVlanSetting that the OverlayVlanSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OverlayVlanSettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.OverlayVlanSetting> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OverlayVlanSetting WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal ZenvoNor.Model.OverlayVlanSetting ReadByDeviceVlan(Guid deviceVlanId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OverlayVlanSetting WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, deviceVlanId);
            foreach (ZenvoNor.Model.OverlayVlanSetting row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
