namespace ZenvoNor.ConfigurationManagement.Adapter.ComputerSystemProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ComputerSystemProfile that the ComputerSystemProfile DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ComputerSystemProfileTableAdapter {
        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Enumerate(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT csp.* FROM TBL_ComputerSystemProfile AS csp INNER JOIN TBL_ComputerSystemProfileRelation AS rel ON csp.Identifier = rel.ComputerSystemProfileId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateNamedMachineProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (NamedFlag = @NamedFlag)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateSharedNamedMachineProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (NamedFlag = @NamedFlag) AND (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)ZenvoNor.ResourcePoolType.Shared);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateLogicalMachineProfile(string managerAddress, string profileName) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (NamedFlag = @NamedFlag) AND (ProfileName = @ProfileName) AND (OperatingSystem = @ManagerAddress)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, false);
            AddParameter(command, "@ProfileName", SqlDbType.NVarChar, profileName);
            AddParameter(command, "@ManagerAddress", SqlDbType.NVarChar, managerAddress);
            return Select(command);
        }

        internal ZenvoNor.Model.ComputerSystemProfile Find(string profileName) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (NamedFlag = @NamedFlag) AND (Name = @Name)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@Name", SqlDbType.NVarChar, profileName);
            foreach (ZenvoNor.Model.ComputerSystemProfile row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.ComputerSystemProfile Find(Guid identifier) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (NamedFlag = @NamedFlag) AND (Identifier = @Identifier)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            foreach (ZenvoNor.Model.ComputerSystemProfile row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateByTenantId(string tenantId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (TenantId = @TenantId)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, tenantId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ComputerSystemProfile> EnumerateInTenant(ZenvoNor.Model.ServerGroup model, ZenvoNor.ResourcePoolType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (TenantId = @TenantId) AND (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal bool IsRelatedTarget(Guid computerSystemProfileId) {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_ComputerSystemProfileRelation WHERE (ComputerSystemProfileId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, computerSystemProfileId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        internal bool IsMachineAccessHistory(Guid computerSystemProfileId) {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_MachineAccessHistory WHERE (ComputerSystemProfileId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, computerSystemProfileId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }
    }
}
