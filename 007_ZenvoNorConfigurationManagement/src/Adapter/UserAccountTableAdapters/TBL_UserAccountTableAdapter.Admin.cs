namespace ZenvoNor.ConfigurationManagement.Adapter.UserAccountTableAdapters {
    using System;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The number of administrator accounts that are not disabled.
    /// </summary>
    internal partial class TBL_UserAccountTableAdapter {
        internal int GetValidAdminUserCount() {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_UserAccount WHERE (Authority = @Authority) AND (Disabled = @Disabled)");
            AddParameter(command, "@Authority", SqlDbType.Int, (int)ZenvoNor.UserAccountType.Administrators);
            AddParameter(command, "@Disabled", SqlDbType.Bit, false);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
