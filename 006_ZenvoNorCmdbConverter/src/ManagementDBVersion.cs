/*
 * Keeps a version history in the table TBL_DatabaseVersion of the connected database, one row per
 * version keyed by a fresh braced GUID and stamped with the insertion time. StructDBVersion is the
 * main entry: it checks for the table, creates it when absent and records the next version, taking
 * the current version to be the highest Version value. UpdateDBVersion can move that highest row
 * back down to a given number. All commands run on the caller's open connection, which this class
 * never opens or closes.
 */
namespace ZenvoNor.CmdbConverter
{
    using System;
    using System.Data.SqlClient;
    using System.Text;

    internal class ManagementDBVersion
    {
        /// <summary>
        /// The version number is formatted straight into the SQL text as an integer, while the GUID
        /// key goes in as a parameter. ThreadId is left null and LastUpdateDate takes the server's
        /// current time.
        /// </summary>
        private static void AddDBVersion(int version, SqlConnection sqlConnection)
        {
            LogWriter.Start(Converter.GetMethodName(), "AddDBVersion start", LogLevel.Device);
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("INSERT INTO TBL_DatabaseVersion (Identifier,Version,ThreadId,LastUpdateDate) ", new object[0]);
            builder.AppendFormat("VALUES (@Identifier, {0}, CAST(NULL AS NVARCHAR(MAX)), GETDATE());", version);
            using (SqlCommand command = CreateCommand(builder.ToString(), System.Data.CommandType.Text, sqlConnection))
            {
                // Format "B" yields the 38-character braced form, which fits the NVARCHAR(38) key
                // column created in CreateDBVersion.
                command.Parameters.AddWithValue("@Identifier", Guid.NewGuid().ToString("B"));
                command.ExecuteNonQuery();
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
        }

        private static SqlCommand CreateCommand(string sql, System.Data.CommandType type, SqlConnection sqlConnection)
        {
            return new SqlCommand(sql) { CommandType = type, Connection = sqlConnection };
        }

        private static void CreateDBVersion(SqlConnection sqlConnection)
        {
            LogWriter.Start(Converter.GetMethodName(), "CreateDBVersion start", LogLevel.Device);
            StringBuilder builder = new StringBuilder();
            // Identifier is the primary key, so each call to AddDBVersion must supply a new GUID;
            // Version defaults to 0.
            builder.AppendFormat("CREATE TABLE TBL_DatabaseVersion ( ", new object[0]);
            builder.AppendFormat("Identifier NVARCHAR(38) NOT NULL , ", new object[0]);
            builder.AppendFormat("Version INT DEFAULT 0 NOT NULL , ", new object[0]);
            builder.AppendFormat("ThreadId NVARCHAR(MAX) , ", new object[0]);
            builder.AppendFormat("LastUpdateDate DATETIME , ", new object[0]);
            builder.AppendFormat("PRIMARY KEY(Identifier) )", new object[0]);
            using (SqlCommand command = CreateCommand(builder.ToString(), System.Data.CommandType.Text, sqlConnection))
            {
                command.ExecuteNonQuery();
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
        }

        /// <summary>
        /// Returns 0 when the table has no rows with a non-null Version, since COUNT(Version) skips
        /// nulls. Otherwise it returns MAX(Version): for example, rows holding 2 and 3 give 3.
        /// </summary>
        internal static int GetDBVersion(SqlConnection sqlConnection)
        {
            LogWriter.Start(Converter.GetMethodName(), "GetDBVersion start", LogLevel.Device);
            int num = 0;
            using (SqlCommand command = CreateCommand("SELECT COUNT(Version) FROM TBL_DatabaseVersion", System.Data.CommandType.Text, sqlConnection))
            {
                num = (int) command.ExecuteScalar();
            }
            if (num > 0)
            {
                string cmdText = "SELECT MAX( Version ) FROM TBL_DatabaseVersion";
                using (SqlCommand command2 = CreateCommand(cmdText, System.Data.CommandType.Text, sqlConnection))
                {
                    using (SqlDataReader reader = command2.ExecuteReader())
                    {
                        // The aggregate query yields exactly one row, so the loop body runs once
                        // and returns from inside the reader.
                        while (reader.Read())
                        {
                            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
                            return reader.GetInt32(0);
                        }
                    }
                }
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
            return 0;
        }

        internal static bool IsExistManagementDBTable(SqlConnection sqlConnection)
        {
            LogWriter.Start(Converter.GetMethodName(), "IsExistManagementDBTable start", LogLevel.Device);
            int num = 0;
            string cmdText = "SELECT COUNT(*) FROM SysObjects WHERE Name = 'TBL_DatabaseVersion'";
            using (SqlCommand command = CreateCommand(cmdText, System.Data.CommandType.Text, sqlConnection))
            {
                num = (int) command.ExecuteScalar();
            }
            if (num > 0)
            {
                LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
                return true;
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
            return false;
        }

        /// <summary>
        /// A missing table is created and seeded with version 2. An existing table whose highest
        /// version is 2 or more gets a new row one higher, so 3 becomes 4. A table at 0 or 1 is
        /// left unchanged.
        /// </summary>
        internal static void StructDBVersion(SqlConnection sqlConnection)
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "StructDBVersion start", LogLevel.Device);
                int version = 1;
                if (!IsExistManagementDBTable(sqlConnection))
                {
                    CreateDBVersion(sqlConnection);
                    AddDBVersion(2, sqlConnection);
                }
                else
                {
                    version = GetDBVersion(sqlConnection);
                    if (version >= 2)
                    {
                        AddDBVersion(version + 1, sqlConnection);
                    }
                }
                LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed, so the caller goes on even when the version
                // table could not be read or written.
                LogWriter.Exception(Converter.GetMethodName(), exception);
            }
        }

        internal static void UpdateDBVersion(SqlConnection sqlConnection, int dbVersion)
        {
            LogWriter.Start(Converter.GetMethodName(), string.Format("Update DBVersion start to {0}", dbVersion), LogLevel.Device);
            StringBuilder builder = new StringBuilder();
            int dBVersion = GetDBVersion(sqlConnection);
            // Only lowers the version. With a stored highest version of 5 and dbVersion 3, the row
            // holding 5 is rewritten to 3. A stored 3 or below leaves the table untouched.
            if (dBVersion > dbVersion)
            {
                builder.AppendFormat("UPDATE TBL_DatabaseVersion SET Version = {0} ", dbVersion);
                builder.AppendFormat("WHERE Version IN (SELECT MAX(Version) FROM TBL_DatabaseVersion) ", new object[0]);
                builder.AppendFormat("AND Version > {0}", dbVersion);
                using (SqlCommand command = CreateCommand(builder.ToString(), System.Data.CommandType.Text, sqlConnection))
                {
                    command.ExecuteNonQuery();
                }
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
        }
    }
}
