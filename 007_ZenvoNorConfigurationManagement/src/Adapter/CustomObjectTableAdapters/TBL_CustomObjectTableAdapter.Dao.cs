namespace ZenvoNor.ConfigurationManagement.Adapter.CustomObjectTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_CustomObject that the CustomObject DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_CustomObjectTableAdapter {
        internal ZenvoNor.Model.CustomObject Read(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (Name = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            foreach (ZenvoNor.Model.CustomObject row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.CustomObject Read(System.Net.IPAddress ipaddress) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (IPAddress = @IPAddress)");
            AddParameter(command, "@IPAddress", SqlDbType.NVarChar, ipaddress.ToString());
            foreach (ZenvoNor.Model.CustomObject row in Select(command)) {
                return row;
            }
            return null;
        }
    
        /// <summary>The custom objects defined by XML (no device behind them).</summary>
        internal IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByXML() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (DeviceId IS NULL) OR (DeviceId = @EmptyId)");
            AddParameter(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            return Select(command);
        }

        /// <summary>The custom objects that stand for a device.</summary>
        internal IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByDevice() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomObject WHERE (DeviceId IS NOT NULL) AND (DeviceId <> @EmptyId)");
            AddParameter(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            return Select(command);
        }
}
}
