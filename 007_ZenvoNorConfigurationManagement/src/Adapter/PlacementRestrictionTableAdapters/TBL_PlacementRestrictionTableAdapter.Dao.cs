namespace ZenvoNor.ConfigurationManagement.Adapter.PlacementRestrictionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_PlacementRestriction that the PlacementRestriction DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_PlacementRestrictionTableAdapter {
        internal int Delete(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerDefinition def) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([GroupId] = @GroupId) AND (([SourceId] = @DefId) OR ([TargetId] = @DefId))");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, group.Identifier);
            AddParameter(command, "@DefId", SqlDbType.UniqueIdentifier, def.Identifier);
            return Execute(command);
        }

        internal int Delete(ZenvoNor.Model.ServerDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([SourceId] = @Id) OR ([TargetId] = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        internal int Delete(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([GroupId] = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(ZenvoNor.Model.RestrictionGroup rg) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PlacementRestriction WHERE (SourceId = @Id) OR (TargetId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, rg.Identifier);
            return Select(command);
        }

        internal int Delete(ZenvoNor.Model.ServerGroup sg, ZenvoNor.Model.RestrictionGroup rg) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([GroupId] = @GroupId) AND (([SourceId] = @RgId) OR ([TargetId] = @RgId))");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, sg.Identifier);
            AddParameter(command, "@RgId", SqlDbType.UniqueIdentifier, rg.Identifier);
            return Execute(command);
        }

        internal int Delete(ZenvoNor.Model.RestrictionGroup rg) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([SourceId] = @Id) OR ([TargetId] = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, rg.Identifier);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PlacementRestriction WHERE (GroupId = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate(ZenvoNor.Model.ServerDefinition model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PlacementRestriction WHERE (SourceId = @Id) OR (TargetId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    
        /// <summary>The group's restrictions with the group's name and the host (or restriction group) names of both ends.</summary>
        internal IEnumerable<ZenvoNor.Model.PlacementRestrictionDetail> EnumerateDetail(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT pr.Identifier, pr.GroupId, sg.Name, pr.SourceId, COALESCE(src.HostName, srg.Name), pr.TargetId, COALESCE(tgt.HostName, trg.Name), pr.Type, pr.Flag, pr.Priority FROM TBL_PlacementRestriction AS pr LEFT OUTER JOIN TBL_ServerGroup AS sg ON sg.Identifier = pr.GroupId LEFT OUTER JOIN TBL_ServerDefinition AS src ON src.Identifier = pr.SourceId LEFT OUTER JOIN TBL_RestrictionGroup AS srg ON srg.Identifier = pr.SourceId LEFT OUTER JOIN TBL_ServerDefinition AS tgt ON tgt.Identifier = pr.TargetId LEFT OUTER JOIN TBL_RestrictionGroup AS trg ON trg.Identifier = pr.TargetId WHERE (pr.GroupId = @GroupId) ORDER BY pr.Priority");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            List<ZenvoNor.Model.PlacementRestrictionDetail> list = new List<ZenvoNor.Model.PlacementRestrictionDetail>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    ZenvoNor.Model.PlacementRestrictionDetail detail = new ZenvoNor.Model.PlacementRestrictionDetail();
                    detail.Identifier = reader.GetGuid(0);
                    detail.GroupId = reader.IsDBNull(1) ? Guid.Empty : reader.GetGuid(1);
                    detail.GroupName = reader.IsDBNull(2) ? null : reader.GetString(2);
                    detail.SourceId = reader.IsDBNull(3) ? Guid.Empty : reader.GetGuid(3);
                    detail.SourceHostName = reader.IsDBNull(4) ? null : reader.GetString(4);
                    detail.TargetId = reader.IsDBNull(5) ? Guid.Empty : reader.GetGuid(5);
                    detail.TargetHostName = reader.IsDBNull(6) ? null : reader.GetString(6);
                    detail.Type = reader.IsDBNull(7) ? default(ZenvoNor.RestrictionType) : (ZenvoNor.RestrictionType)Convert.ToInt32(reader.GetValue(7));
                    detail.Flag = reader.IsDBNull(8) ? default(ZenvoNor.RestrictionFlag) : (ZenvoNor.RestrictionFlag)Convert.ToInt32(reader.GetValue(8));
                    detail.Priority = reader.IsDBNull(9) ? 0 : Convert.ToInt32(reader.GetValue(9));
                    list.Add(detail);
                }
            }
            return list;
        }
}
}
