namespace ZenvoNor.ConfigurationManagement.Adapter.DomainDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DomainDefinition that the DomainDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DomainDefinitionTableAdapter {
        internal ZenvoNor.Model.DomainDefinition ReadByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DomainDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, targetId);
            foreach (ZenvoNor.Model.DomainDefinition row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
