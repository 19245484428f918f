namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_IpAddressDefinition that the IpAddressDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_IpAddressDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.IpAddressDefinition> Enumerate(ZenvoNor.Model.ServerDefinition model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressDefinition WHERE (ServerDefinitionId = @ServerDefinitionId) ORDER BY NicNumber, NicIndex");
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.IpAddressDefinition Read(ZenvoNor.Model.ServerDefinition model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressDefinition WHERE (ServerDefinitionId = @ServerDefinitionId) AND (Monitoring = @Monitoring)");
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Monitoring", SqlDbType.Bit, true);
            foreach (ZenvoNor.Model.IpAddressDefinition row in Select(command)) {
                return row;
            }
            return null;
        }

        internal int ReleaseIPAddress(Guid serverDefinitionId) {
            SqlCommand command = CreateCommand("UPDATE [TBL_IpAddressDefinition] SET [IpAddress] = NULL WHERE ([ServerDefinitionId] = @ServerDefinitionId) AND ([AutoAssignFlag] = @AutoAssignFlag)");
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, serverDefinitionId);
            AddParameter(command, "@AutoAssignFlag", SqlDbType.Bit, true);
            return Execute(command);
        }
    }
}
