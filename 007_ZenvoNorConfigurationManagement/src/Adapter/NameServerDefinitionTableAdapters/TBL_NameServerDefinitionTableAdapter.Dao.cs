namespace ZenvoNor.ConfigurationManagement.Adapter.NameServerDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_NameServerDefinition that the NameServerDefinition DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NameServerDefinitionTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NameServerDefinition WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }

        internal ZenvoNor.Model.NameServerDefinition Read(ZenvoNor.Model.ServerGroup model, ZenvoNor.NameServerType nameServerType, int nicNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NameServerDefinition WHERE (ParentId = @ParentId) AND (Type = @Type) AND (NicNumber = @NicNumber)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)nameServerType);
            AddParameter(command, "@NicNumber", SqlDbType.Int, nicNumber);
            foreach (ZenvoNor.Model.NameServerDefinition row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate(ZenvoNor.Model.ServerGroup model, ZenvoNor.NameServerType nameServerType) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NameServerDefinition WHERE (ParentId = @ParentId) AND (Type = @Type)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)nameServerType);
            return Select(command);
        }
    }
}
