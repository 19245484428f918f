namespace ZenvoNor.ConfigurationManagement.Adapter.NicTeamingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_NicTeaming that the NicTeaming DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NicTeamingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NicTeaming> Enumerate(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT nt.* FROM TBL_NicTeaming AS nt INNER JOIN TBL_MachineRelation AS rel ON nt.PartsId = rel.TargetId WHERE (rel.MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.NicTeaming Read(ZenvoNor.Model.Parts model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NicTeaming WHERE (PartsId = @PartsId)");
            AddParameter(command, "@PartsId", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.NicTeaming row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.NicTeaming> Enumerate(ZenvoNor.Model.PartsGroup model) {
            SqlCommand command = CreateCommand("SELECT nt.* FROM TBL_NicTeaming AS nt INNER JOIN TBL_PartsGroupRelation AS rel ON nt.PartsId = rel.TargetId WHERE (rel.PartsGroupId = @PartsGroupId)");
            AddParameter(command, "@PartsGroupId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }
    }
}
