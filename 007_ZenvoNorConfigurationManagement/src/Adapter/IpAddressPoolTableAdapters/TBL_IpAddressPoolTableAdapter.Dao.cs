namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressPoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_IpAddressPool that the IpAddressPool DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_IpAddressPoolTableAdapter {
        internal IEnumerable<ZenvoNor.Model.IpAddressPool> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressPool WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
