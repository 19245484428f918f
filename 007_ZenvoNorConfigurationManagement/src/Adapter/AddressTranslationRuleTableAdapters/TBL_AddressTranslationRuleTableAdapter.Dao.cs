namespace ZenvoNor.ConfigurationManagement.Adapter.AddressTranslationRuleTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_AddressTranslationRule that the AddressTranslationRule DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_AddressTranslationRuleTableAdapter {
        internal IEnumerable<ZenvoNor.Model.AddressTranslationRule> Enumerate(ZenvoNor.Model.NetworkDevice model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AddressTranslationRule WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.AddressTranslationRule> Enumerate(ZenvoNor.Model.Network model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_AddressTranslationRule WHERE (NetworkId = @NetworkId)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
