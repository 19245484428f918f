namespace ZenvoNor.ConfigurationManagement.Adapter.AccessLinkTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_AccessLink that the AccessLink DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_AccessLinkTableAdapter {
        internal IEnumerable<ZenvoNor.Model.AccessLink> Enumerate(ZenvoNor.Model.DeviceVlan model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AccessLink WHERE (DeviceVlanId = @DeviceVlanId)");
            AddParameter(command, "@DeviceVlanId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
