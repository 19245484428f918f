namespace ZenvoNor.ConfigurationManagement.Adapter.StorageProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_StorageProfile that the StorageProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_StorageProfileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate(ZenvoNor.Model.ComputerSystemProfile model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate(Guid parentId, ZenvoNor.ResourceType type, int number) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (ParentId = @ParentId) AND (Type = @Type) AND (Number = @Number)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            AddParameter(command, "@Number", SqlDbType.Int, number);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.StorageProfile> FindByName(string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (Location = @Name)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate(ZenvoNor.Model.ResourceAllocationBase model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (ResourceAllocationBaseId = @ResourceAllocationBaseId)");
            AddParameter(command, "@ResourceAllocationBaseId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.StorageProfile ReadProfile(Guid identifier) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            foreach (ZenvoNor.Model.StorageProfile row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.StorageProfile> EnumerateProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (1 = 1)");
            return Select(command);
        }

        internal ZenvoNor.Model.StorageProfile ReadProfile(Guid parentId, ZenvoNor.ResourceType type, string addr) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_StorageProfile WHERE (ParentId = @ParentId) AND (Type = @Type) AND (ExtendedAddress = @Address)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            AddParameter(command, "@Address", SqlDbType.NVarChar, addr);
            foreach (ZenvoNor.Model.StorageProfile row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
