namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_OsCustomSettingRelation that the OsCustomSettingRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_OsCustomSettingRelationTableAdapter {
        internal int DeleteByOsCustomSettingId(Guid osCustomSettingId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomSettingRelation] WHERE ([OsCustomSettingId] = @OsCustomSettingId)");
            AddParameter(command, "@OsCustomSettingId", SqlDbType.UniqueIdentifier, osCustomSettingId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomSettingRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
