namespace ZenvoNor.ConfigurationManagement.Adapter.PrivateVlanTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PrivateVlan that the PrivateVlan DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PrivateVlanTableAdapter {
        internal IEnumerable<ZenvoNor.Model.PrivateVlan> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PrivateVlan WHERE (NetworkDeviceId = @NetworkDeviceId)");
            AddParameter(command, "@NetworkDeviceId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
