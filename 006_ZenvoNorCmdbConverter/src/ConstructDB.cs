/*
 * Builds and resets the target database for the conversion. Execute first runs the upgrade batches
 * from the version list that apply to the start version, then the main construction batch. Every
 * batch gets the same server, instance and database argument string, and any failure surfaces as
 * DbConverterException. ClearNewDB empties every user table. SetDefaultDB drops all views and
 * tables and then recreates the schema by running sqlcmd with a script from the dat folder. The
 * helpers run text commands on the caller's open connection, which the caller keeps and closes.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// ConstructDB
    /// </summary>
    class ConstructDB
    {
        #region private methods

        /// <summary>
        /// DB構築処理
        /// </summary>
        /// <param name="datFilePath">ファイル.datのフォルダパス</param>
        /// <param name="batchFileName">バッチファイル名</param>
        internal static void Execute(string datFilePath, string batchFileName, Parameter option)
        {
            // Failures from UpgradeDB or the batch run are rewrapped here. UpgradeDB already wraps
            // its own failures, so those reach the caller wrapped twice and are logged at each
            // level.
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConstructDB.Execute start", LogLevel.Trace);

                // DB更新
                UpgradeDB(datFilePath, option);

                // DB構築バッチ実行
                string scriptPath = Path.Combine(datFilePath, batchFileName);
                Utility.ExecuteBatchFile(scriptPath, new string[] { option.ArgumentString });

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception ex)
            {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        /// <summary>
        /// DB更新処理
        /// </summary>
        private static void UpgradeDB(string datFilePath, Parameter option)
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), string.Format("database version = {0}, {1} {2}", option.Version.ToString(), datFilePath, option.ArgumentString), LogLevel.Trace);
                // The list is in ascending version order, so scripts run oldest first. Each entry
                // at or above the start version that names a script runs. For start version 3.0.0
                // that means the scripts at 3.0.00, 3.1.00 and 3.1.01; later entries are skipped
                // because their script names are null.
                foreach (ConversionVersion v in Converter.ConversionVersionList)
                {
                    if ((option.Version <= v.Version)
                        && (v.BatchFileName != null))
                    {
                        LogWriter.Information(Converter.GetMethodName(), string.Format("Conversion BatchFileVersion = {0}, Conversion BatchFileName = {1}", v.Version.ToString(), v.BatchFileName));
                        string scriptPath = Path.Combine(datFilePath, v.BatchFileName);
                        Utility.ExecuteBatchFile(scriptPath, new string[] { option.ArgumentString });
                    }
                }
                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception ex)
            {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        /// <summary>
        /// 新DBの全てのテーブルをクリアします。
        /// </summary>
        internal static void ClearNewDB(SqlConnection conn)
        {
            LogWriter.Start(Converter.GetMethodName(), "ClearNewDB start", LogLevel.Trace);

            //カーソル取得
            SqlCommand command1 = new SqlCommand("Select Name From SysObjects Where Type = 'U'", conn);
            SqlCommand command2 = new SqlCommand();
            command2.Connection = conn;
            SqlDataReader cursor = command1.ExecuteReader();
            while (cursor.Read())
            {
                // Closing brackets in the name are doubled so the name stays quoted: a table a]b
                // becomes [a]]b]. This runs while the reader is still open on the same connection,
                // which needs multiple active result sets. Nothing here catches errors, so a
                // failed TRUNCATE reaches the caller as a SqlException.
                command2.CommandText = string.Format("Truncate table [{0}]", cursor.GetString(0).Replace("]", "]]"));
                command2.ExecuteNonQuery();
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// ドロップとスクリプト実行を行う。
        /// </summary>
        /// <param name="datFilePath">.datファイルがあるディレクトリ</param>
        /// <param name="parameter">起動パラメータ</param>
        /// <param name="sqlConnection">SqlConnection</param>
        internal static void SetDefaultDB(string datFilePath, Parameter parameter, SqlConnection sqlConnection)
        {
            LogWriter.Start(Converter.GetMethodName(), "SetDefaultDB start", LogLevel.Trace);

            //Viewとテーブルをすべて削除
            string tablename = null;
            // Views and tables are told apart only by whether the name contains the upper-case
            // text VIEW, not by the type column. The descending name order decides the drop order.
            string sql = "SELECT name FROM sysobjects WHERE type='V' or type='U' ORDER BY name DESC";
            using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text, sqlConnection))
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    tablename = reader.GetString(0);
                    if (tablename.Contains("VIEW"))
                    {
                        // As in ClearNewDB, each drop runs while the reader is open, so the
                        // connection needs multiple active result sets.
                        ExecuteNonQuery(string.Format("DROP VIEW [{0}]", tablename.Replace("]", "]]")), sqlConnection);
                    }
                    else
                    {
                        ExecuteNonQuery(string.Format("DROP TABLE [{0}]", tablename.Replace("]", "]]")), sqlConnection);
                    }
                }
            }

            //スクリプトのパスを作成
            string cmdParameter = string.Format(@"-S {0}\{1} -E -d pvminf -i ""{2}""",
                parameter.Server,
                parameter.Instance,
                Path.Combine(datFilePath, "ConstructTALTANOR20.sql"));

            //スクリプトを実行する
            System.Diagnostics.ProcessStartInfo psi =
                new System.Diagnostics.ProcessStartInfo("sqlcmd.exe", cmdParameter);
            // sqlcmd runs hidden with Windows authentication (-E) against server\instance from the
            // parameter, always on the pvminf database. Only Server and Instance are read from the
            // parameter. UseShellExecute must be false for CreateNoWindow to take effect.
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
            // Blocks until sqlcmd exits, so the caller continues only after the script has
            // finished.
            p.WaitForExit();
            LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// SQLコマンドを作成します。
        /// </summary>
        /// <param name="sql">SQL文</param>
        /// <param name="type">コマンドの解釈方法</param>
        /// <returns>SQLコマンド</returns>
        private static SqlCommand CreateCommand(string sql, System.Data.CommandType type, SqlConnection sqlConnection)
        {
            SqlCommand cmd = new SqlCommand(sql);
            cmd.CommandType = type;
            cmd.Connection = sqlConnection;
            return cmd;
        }

        /// <summary>
        /// SQL文を実行します。
        /// </summary>
        /// <param name="sql">SQL文</param>
        /// <returns>影響を受けた行数</returns>
        private static int ExecuteNonQuery(string sql, SqlConnection sqlConnection)
        {
            // The command is disposed after it runs. The callers here ignore the returned row
            // count.
            using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text, sqlConnection))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
