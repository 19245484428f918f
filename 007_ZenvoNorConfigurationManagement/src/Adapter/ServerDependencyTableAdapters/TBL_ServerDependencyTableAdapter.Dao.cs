namespace ZenvoNor.ConfigurationManagement.Adapter.ServerDependencyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ServerDependency that the ServerDependency DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ServerDependencyTableAdapter {
        internal IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencyDestination(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency WHERE (DestinationId = @DestinationId)");
            AddParameter(command, "@DestinationId", SqlDbType.UniqueIdentifier, sdef.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencySource(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency WHERE (SourceId = @SourceId)");
            AddParameter(command, "@SourceId", SqlDbType.UniqueIdentifier, sdef.Identifier);
            return Select(command);
        }

        internal int Delete(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ServerDependency] WHERE ([SourceId] = @Id) OR ([DestinationId] = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, sdef.Identifier);
            return Execute(command);
        }

        internal int DeleteByDependencySetting(ZenvoNor.Model.DependencySetting dset) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ServerDependency] WHERE ([DependencySettingId] = @DependencySettingId)");
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, dset.Identifier);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencySetting(ZenvoNor.Model.DependencySetting dset) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency WHERE (DependencySettingId = @DependencySettingId)");
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, dset.Identifier);
            return Select(command);
        }
    }
}
