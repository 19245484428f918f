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
    }
}
