namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OsCustomSetting that the OsCustomSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OsCustomSettingTableAdapter {
        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> Enumerate(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT ocs.* FROM TBL_OsCustomSetting AS ocs INNER JOIN TBL_OsCustomSettingRelation AS rel ON ocs.Identifier = rel.OsCustomSettingId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal ZenvoNor.Model.OsCustomSetting Find(string profileName) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (NamedFlag = @NamedFlag) AND (ProfileName = @ProfileName)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@ProfileName", SqlDbType.NVarChar, profileName);
            foreach (ZenvoNor.Model.OsCustomSetting row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.OsCustomSetting Find(Guid identifier) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (NamedFlag = @NamedFlag) AND (Identifier = @Identifier)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            foreach (ZenvoNor.Model.OsCustomSetting row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateNamedHostProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (NamedFlag = @NamedFlag)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateSharedNamedHostProfile() {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (NamedFlag = @NamedFlag) AND (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, true);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)ZenvoNor.ResourcePoolType.Shared);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateByTenantId(string tenantId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (TenantId = @TenantId)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, tenantId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateInTenant(ZenvoNor.Model.ServerGroup model, ZenvoNor.ResourcePoolType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (TenantId = @TenantId) AND (ResourcePoolType = @ResourcePoolType)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, (int)type);
            return Select(command);
        }
    
        internal IEnumerable<ZenvoNor.Model.OsCustomSetting> EnumerateInTenant(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSetting WHERE (TenantId = @TenantId)");
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            return Select(command);
        }
}
}
