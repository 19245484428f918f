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
    
        /// <summary>The accounts of hosts (a logical machine account's parent is its host, as the shell writes and reads it).</summary>
        internal IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHost() {
            return Select(CreateCommand("SELECT ma.* FROM TBL_MachineAccount AS ma INNER JOIN TBL_ServerDefinition AS sd ON ma.ParentId = sd.Identifier"));
        }

        /// <summary>The accounts of the hosts of the group.</summary>
        internal IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHostInGroup(Guid groupId) {
            SqlCommand command = CreateCommand("SELECT ma.* FROM TBL_MachineAccount AS ma INNER JOIN TBL_ServerDefinition AS sd ON ma.ParentId = sd.Identifier WHERE (sd.OwnerGroupId = @GroupId)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, groupId);
            return Select(command);
        }
}
}
