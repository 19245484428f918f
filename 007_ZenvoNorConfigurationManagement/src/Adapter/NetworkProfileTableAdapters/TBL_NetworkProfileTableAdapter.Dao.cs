namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_NetworkProfile that the NetworkProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_NetworkProfileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.ComputerSystemProfile model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(Guid parentId, ZenvoNor.ResourceType type, int indexId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (ParentId = @ParentId) AND (Type = @Type) AND (IndexId = @IndexId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            AddParameter(command, "@IndexId", SqlDbType.Int, indexId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.ResourceAllocationBase model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (ResourceAllocationBaseId = @ResourceAllocationBaseId)");
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.RouterDefinition model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.NetworkProfile ReadProfile(Guid identifier) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            foreach (ZenvoNor.Model.NetworkProfile row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.NetworkProfile> EnumerateProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (1 = 1)");
            return Select(command);
        }

        internal ZenvoNor.Model.NetworkProfile ReadProfile(Guid parentId, ZenvoNor.ResourceType type, string addr) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NetworkProfile WHERE (ParentId = @ParentId) AND (Type = @Type) AND (IpAddress = @Address)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            AddParameter(command, "@Address", SqlDbType.NVarChar, addr);
            foreach (ZenvoNor.Model.NetworkProfile row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
