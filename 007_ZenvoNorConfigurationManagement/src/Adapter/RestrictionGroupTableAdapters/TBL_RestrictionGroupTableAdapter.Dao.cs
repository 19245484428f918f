namespace ZenvoNor.ConfigurationManagement.Adapter.RestrictionGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_RestrictionGroup that the RestrictionGroup DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_RestrictionGroupTableAdapter {
        internal IEnumerable<ZenvoNor.Model.RestrictionGroup> Enumerate(ZenvoNor.Model.ServerGroup sg) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroup WHERE (ParentGroupId = @ParentGroupId)");
            AddParameter(command, "@ParentGroupId", SqlDbType.UniqueIdentifier, sg.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.RestrictionGroup> Enumerate(ZenvoNor.RestrictionGroupType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_RestrictionGroup WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.RestrictionGroup> Enumerate(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("SELECT rg.* FROM TBL_RestrictionGroup AS rg INNER JOIN TBL_RestrictionGroupRelation AS rel ON rg.Identifier = rel.RestrictionGroupId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, sdef.Identifier);
            return Select(command);
        }
    }
}
