namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressRangeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_IpAddressRange that the IpAddressRange DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_IpAddressRangeTableAdapter {
        internal IEnumerable<ZenvoNor.Model.IpAddressRange> Enumerate(Guid ipAddressPoolId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressRange WHERE (IpAddressPoolId = @IpAddressPoolId)");
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, ipAddressPoolId);
            return Select(command);
        }
    }
}
