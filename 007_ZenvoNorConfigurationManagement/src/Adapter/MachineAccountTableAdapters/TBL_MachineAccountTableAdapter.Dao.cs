namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccountTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MachineAccount that the MachineAccount DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MachineAccountTableAdapter {
        internal IEnumerable<ZenvoNor.Model.MachineAccount> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineAccount WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }

        internal ZenvoNor.Model.MachineAccount Read(Guid parentId, int type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineAccount WHERE (ParentId = @ParentId) AND (Type = @Type)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, type);
            foreach (ZenvoNor.Model.MachineAccount row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.MachineAccount ReadAny(Guid parentId, int type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineAccount WHERE (ParentId = @ParentId) AND (Enable = @Enable) ORDER BY CASE WHEN Type = @Type THEN 0 ELSE 1 END, Type");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Enable", SqlDbType.Bit, true);
            AddParameter(command, "@Type", SqlDbType.Int, type);
            foreach (ZenvoNor.Model.MachineAccount row in Select(command)) {
                return row;
            }
            return null;
        }
    
        /// <summary>The accounts of real machines (SubstanceFlag set), virtual placeholder records left out.</summary>
        internal IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHost() {
            return Select(CreateCommand("SELECT ma.* FROM TBL_MachineAccount AS ma INNER JOIN TBL_Machine AS m ON ma.ParentId = m.Identifier WHERE (m.SubstanceFlag = 1)"));
        }

        /// <summary>The accounts of the real machines running in the group.</summary>
        internal IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHostInGroup(Guid groupId) {
            SqlCommand command = CreateCommand("SELECT ma.* FROM TBL_MachineAccount AS ma INNER JOIN TBL_Machine AS m ON ma.ParentId = m.Identifier INNER JOIN TBL_ServerDefinition AS sd ON sd.MachineId = m.Identifier WHERE (m.SubstanceFlag = 1) AND (sd.RunningGroupId = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, groupId);
            return Select(command);
        }
}
}
