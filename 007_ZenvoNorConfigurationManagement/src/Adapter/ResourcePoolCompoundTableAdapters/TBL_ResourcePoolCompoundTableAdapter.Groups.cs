namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolCompoundTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The server groups of a type that are assigned to a resource pool compound
    /// (TBL_ResourceAssignmentRelation).
    /// </summary>
    internal partial class TBL_ResourcePoolCompoundTableAdapter {
        internal void GetModelGroupIds(Guid resourcePoolCompoundId, ServerGroupType type, List<Guid> ids) {
            SqlCommand command = CreateCommand("SELECT sg.Identifier FROM TBL_ServerGroup AS sg INNER JOIN TBL_ResourceAssignmentRelation AS rar ON sg.Identifier = rar.OwnerId WHERE (rar.TargetId = @TargetId) AND (sg.Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, resourcePoolCompoundId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    Guid id = reader.GetGuid(0);
                    if (!ids.Contains(id)) {
                        ids.Add(id);
                    }
                }
            }
        }
    }
}
