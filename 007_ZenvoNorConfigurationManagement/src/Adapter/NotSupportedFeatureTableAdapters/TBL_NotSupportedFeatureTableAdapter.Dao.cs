namespace ZenvoNor.ConfigurationManagement.Adapter.NotSupportedFeatureTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_NotSupportedFeature that the NotSupportedFeature DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NotSupportedFeatureTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NotSupportedFeature> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NotSupportedFeature WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NotSupportedFeature> Enumerate(Guid parentId, ZenvoNor.TALTANORSupportFeatures value) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NotSupportedFeature WHERE (ParentId = @ParentId) AND (NotSupportValue = @NotSupportValue)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@NotSupportValue", SqlDbType.Int, (int)value);
            return Select(command);
        }
    }
}
