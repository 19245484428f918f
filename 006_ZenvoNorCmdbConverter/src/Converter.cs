/*
 * Console entry point that converts an older configuration database to the current schema and
 * reports the outcome as an exit code. Main checks the arguments first. When arguments are given,
 * or the rules file shows a prior version, it runs ConvertToFirstVersion, which backs up the old
 * database and, for old enough versions, rebuilds the new database and transfers data into it.
 * Main then backs up again, reads the schema version from the management table (0 when the table
 * is absent) and runs Execute. Execute applies the step-up conversions, which must end at the
 * configured end version. Each exception type maps to a ResultCode that resultMessage prints and
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.CmdbConverter.Properties;
using ZenvoNor.DataAccess;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// DB変換コンバートクラスです。
    /// </summary>
    public class Converter
    {
        /// <summary>
        /// 更新の成否判定にしか使用しない。
        /// </summary>
        internal enum ResultCode
        {
            /// <summary>
            /// 正常終了
            /// </summary>
            Success = 0,
            /// <summary>
            /// xmlファイルの更新失敗
            /// </summary>
            ModifyXmlFile = 1,
            /// <summary>
            /// レジストリの更新失敗
            /// </summary>
            ModifyRegistry = 2,
            /// <summary>
            /// データベース変換失敗（もう一度リストアを行って[内部処理エラー]が出なくなるまで実行してください）
            /// </summary>
            OneceMoreRestore = 3,
            /// <summary>
            /// Argument不正
            /// </summary>
            ParameterError = 4,
            /// <summary>
            /// SqlBulkCopyTimeout
            /// </summary>
            SqlBulkCopyTimeout = 5,
            /// <summary>
            /// 例外
            /// </summary>
            InternalError = 6,
            /// <summary>
            /// DBバージョンの更新失敗
            /// </summary>
            DBVersionError = 7
        }

        #region const

        /// <summary>
        /// 処理ファイルのディレクトリ
        /// </summary>
        internal const string DatFilePath = @".\dat";

        /// <summary>
        /// DBバージョンアップ用のconvert.batのあるディレクトリ
        /// </summary>
        internal const string UpdateFilePath = @".\dat\Update";

        /// <summary>
        /// コンバートルールファイル
        /// </summary>
        internal const string RuleFileName = "ConvertRules.xml";

        /// <summary>
        /// スキーマファイル
        /// </summary>
        internal const string SchemaFileName = "ConvertRules.xsd";

        /// <summary>
        /// 対象のデータベース名
        /// </summary>
        internal const string DatabaseName = "pvminf";

        /// <summary>
        /// コマンド例
        /// </summary>
        private const string CommandExample = "CmdbConverter [(Server) (Instance) (Version) (WinAuth) [(Account) (Password)]]";

        /// <summary>
        /// DBバージョンアップ用のバッチファイル
        /// </summary>
        private const string BatFileName = "Convert.bat";

        /// <summary>
        /// DBバージョンアップ用のクエリ実行バッチファイル
        /// </summary>
        internal const string ExecuteQueryBatFileName = "ExecuteQuery.bat";

        /// <summary>
        /// パラメータの数（WinAuth)
        /// </summary>
        internal const int ParameterCountWin = 4;

        /// <summary>
        /// パラメータの数（Sql)
        /// </summary>
        internal const int ParameterCountSql = 6;
        /// <summary>
        /// Schema versions below this value still need ConvertWithVersionUp.Execute before the
        /// step-up conversion.
        /// </summary>
        internal const int Num_TALTANOR35_DBVersion32 = 32; // TALTANOR3.5データベースバージョン

        /// <summary>
        /// Batch file in the update folder that runs a named SQL script; Execute uses it for the
        /// index rebuild.
        /// </summary>
        internal const string CommonBatchFile = "ExecuteSQLScript.bat";

        #endregion

        #region static variable

        /// <summary>
        /// DBバージョンアップリスト
        /// </summary>
        internal static List<ConversionVersion> ConversionVersionList;

        /// <summary>
        /// 起動パラメータ
        /// </summary>
        internal static Parameter parameter = null;

        /// <summary>
        /// staticコンストラクタです。
        /// </summary>
        static Converter()
        {
            // The order of adding is the order in which UpgradeDB runs the scripts. This list also
            // defines which versions the command line accepts. Version parses "2.0.00" as 2.0.0,
            // so the padded zeros carry no meaning.
            ConversionVersionList = new List<ConversionVersion>();
            ConversionVersionList.Add(new ConversionVersion(new Version("2.0.00"), "convert20to21.bat"));
            // A null script name means nothing runs for that version, and UpgradeDB skips it.
            ConversionVersionList.Add(new ConversionVersion(new Version("2.1.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("2.1.01"), "convert21to30.bat"));
            ConversionVersionList.Add(new ConversionVersion(new Version("3.0.00"), "convert30to31.bat"));
            ConversionVersionList.Add(new ConversionVersion(new Version("3.1.00"), "convert31to311.bat"));
            ConversionVersionList.Add(new ConversionVersion(new Version("3.1.01"), "convert311to40.bat"));

            ConversionVersionList.Add(new ConversionVersion(new Version("4.0.00"), null)); // バージョンアップ作業無
            ConversionVersionList.Add(new ConversionVersion(new Version("4.0.01"), null));

            ConversionVersionList.Add(new ConversionVersion(new Version("5.0.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("5.1.00"), null));

            ConversionVersionList.Add(new ConversionVersion(new Version("6.0.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("6.1.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("6.2.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("6.3.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("6.4.00"), null));
            ConversionVersionList.Add(new ConversionVersion(new Version("6.5.00"), null));
        }

        #endregion

        #region event

        /// <summary>
        /// Returns the ResultCode value as the process exit code. Every path ends in resultMessage,
        /// which also prints the message.
        /// </summary>
        private static int Main(string[] args)
        {
            System.Data.SqlClient.SqlConnection conn;
            Parameter param;

            try
            {
                LogWriter.Start(GetMethodName(), "Convert Start", LogLevel.Trace);


                // 引数チェック
                if (!ValidateArgument(args))
                {
                    // An invalid argument list stops here, before any database work. A version
                    // argument that Version cannot parse throws inside ValidateArgument instead
                    // and ends as InternalError.
                    return resultMessage(args, ResultCode.ParameterError);
                }

                // Must come before every use of Cmdb.Default below, including its connection
                // string, host and instance.
                ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
                //DBアップデート
                if (args.Length > 0)
                {
                    // With arguments, the old-version conversion always runs. Without them, it
                    // runs only when the rules file records a prior version other than 0.0.0.
                    ConvertToFirstVersion(args);
                }
                else
                {
                    ConvertSetting convertSetting = ConvertRulesReader.ReadXml(Path.Combine(DatFilePath, RuleFileName));
                    if (convertSetting.InformationBefore.Version.CompareTo("0.0.0") != 0)
                    {
                        ConvertToFirstVersion(args);
                    }
                }

                // When ConvertToFirstVersion ran, the backup below is a second one, written under
                // its own time-stamped name.
                param = Utility.CreateParameter(args);

                #region バックアップ

                // バックアップ取得
                BackupOldDB(param);

                #endregion バックアップ

                #region SSCに必要となる情報の移行

                // SSCベースのConnectionStringの取得
                // 接続確認
                conn = Connect(ZenvoNor.ConfigurationManagement.Cmdb.Default.ConnectionString);
                int dbVersion = 0;

                // The table check opens a separate connection. When the table is missing, the
                // version stays 0, which is below 32, so Execute takes the full version-up path.
                if (ManagementDBVersion.IsExistManagementDBTable(Connect(ZenvoNor.ConfigurationManagement.Cmdb.Default.ConnectionString)))
                {
                    dbVersion = ManagementDBVersion.GetDBVersion(conn);
                }

                Execute(dbVersion, conn, args);

                // 解放
                conn.Close();

                #endregion

                LogWriter.End(GetMethodName(), LogLevel.Trace);

            }
            #region exceptions


            catch (XmlConnectException)
            {
                // Catch order matters: the specific exceptions come before Exception. BackupOldDB
                // wraps its failures as XmlConnectException, so a failed backup reports
                // ModifyXmlFile.
                return resultMessage(args, ResultCode.ModifyXmlFile);
            }
            catch (RegConnectException)
            {
                return resultMessage(args, ResultCode.ModifyRegistry);
            }
            catch (DataAccessException)
            {
                // DataAccessException and SqlException report the same code as registry failures.
                return resultMessage(args, ResultCode.ModifyRegistry);
            }
            catch (SqlException)
            {
                return resultMessage(args, ResultCode.ModifyRegistry);
            }
            catch (DbConverterException)
            {
                // DbConverterException, thrown by ConstructDB and ConvertGroup, maps to the code
                // that asks for another restore and run.
                return resultMessage(args, ResultCode.OneceMoreRestore);
            }
            catch (SqlBulkCopyTimeoutException)
            {
                return resultMessage(args, ResultCode.SqlBulkCopyTimeout);
            }
            catch (DBVersionException)
            {
                // Raised by Execute when the step-up conversion stops short of the configured end
                // version.
                return resultMessage(args, ResultCode.DBVersionError);
            }
            catch (Exception)
            {
                return resultMessage(args, ResultCode.InternalError);
            }
            #endregion
            //正常終了
            return resultMessage(args, ResultCode.Success);
        }

        /// <summary>
        /// バージョン1.0からバージョン2.0に変換する。
        /// </summary>
        /// <param name="args">引数</param>
        internal static void ConvertToFirstVersion(string[] args)
        {
            LogWriter.Start(GetMethodName(), "ConvertToFirstVersion Start", LogLevel.Trace);
            //xmlファイルの読込み
            ConvertRulesReader.ReadXml(Path.Combine(DatFilePath, RuleFileName));

            //旧SSCとの接続
            SqlConnection sqlOldDbConn = ConvertRulesReader.ConnectOldDb(Path.Combine(DatFilePath, RuleFileName), args, out parameter);
            // ConnectOldDb fills the static parameter field, which the rest of this method uses.
            // Its version is copied so the block below can advance the copy to 5.0.0 without
            // changing parameter.
            Version taltanorVersion = parameter.Version;

            // バックアップ取得
            BackupOldDB(parameter);

            //TALTANOR4.0.01以前のDBを変換する
            if (parameter.Version.CompareTo(new Version("4.0.01")) <= 0)
            {
                // Taken for 4.0.1 and older: for example, 3.1.0 compares below 4.0.1 and takes
                // this path. The new database is reached through Cmdb.Default, separately from the
                // old-database connection.
                SqlConnection newSqlConn = Connect(ZenvoNor.ConfigurationManagement.Cmdb.Default.ConnectionString);

                // 全てのテーブルをクリア
                ConstructDB.ClearNewDB(newSqlConn);

                // バッチ実行
                ConstructDB.Execute(DatFilePath, BatFileName, parameter);

                // The two-argument Parameter leaves Database, Version and the credentials unset.
                // That is enough here because SetDefaultDB reads only Server and Instance.
                Parameter newParam = new Parameter(ZenvoNor.ConfigurationManagement.Cmdb.Default.Host, ZenvoNor.ConfigurationManagement.Cmdb.Default.Instance);
                ConstructDB.SetDefaultDB(DatFilePath, newParam, newSqlConn);

                #region TALTANOR 4.0.01.00から復元用

                // データ転送
                Transfer.Execute(ConvertRulesReader.convertSetting, sqlOldDbConn, newSqlConn);

                // レジストリ変換
                RegistryConvert.Execute();

                // One-ViewManager接続パスワードとポリシーパスワードの変換
                PolicyConvert.Execute(sqlOldDbConn);

                // 個別変換
                ConvertWithApi.Execute();
                // After the transfer, both connections are closed. The old-connection variable is
                // then reopened on the new database, so the summary status conversion below runs
                // against the converted data.
                sqlOldDbConn.Close();
                newSqlConn.Close();
                sqlOldDbConn = new SqlConnection(ZenvoNor.ConfigurationManagement.Cmdb.Default.ConnectionString);
                sqlOldDbConn.Open();

                // DBバージョン変更
                taltanorVersion = new Version("5.0.00");

                #endregion
            }

            // TALTANOR5.0.0時点でのDBバージョンの修正
            if (taltanorVersion.CompareTo(new Version("5.0.00")) == 0)
            {
                // Reached when the start version was exactly 5.0.0, running on the old database,
                // or after the rebuild above, running on the new one. Any other version, such as
                // 6.0.0, skips it.
                ConvertWithVersionUp.ConvertSummaryStatus(sqlOldDbConn);
            }
            sqlOldDbConn.Close();
            LogWriter.End(GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// データ変換を実行する。
        /// </summary>
        /// <param name="dbVersion">移行元DBのバージョン</param>
        /// <param name="sqlConnection">移行先のSqlConnection</param>
        /// <param name="args">引数</param>
        internal static void Execute(int dbVersion, SqlConnection sqlConnection, string[] args)
        {
            LogWriter.Start(GetMethodName(), "Execute Start", LogLevel.Trace);
            //TALTANOR3.5で導入したDBバージョンより前のバージョンから
            if (dbVersion < Num_TALTANOR35_DBVersion32)
            {
                //バージョンアップ処理を行う
                ConvertWithVersionUp.Execute(dbVersion, sqlConnection, args);
            }

            // ステップアップ変換実行
            int lastStepUpSchemaVersion = ConvertWithVersionUp.ExecuteStepupConvert(dbVersion, sqlConnection, args);
            // The step-up conversion returns the last schema version it reached. Anything other
            // than Settings.Default.EndVersion aborts with DBVersionException, before collection
            // is re-enabled and before the indexes are rebuilt.
            if (lastStepUpSchemaVersion != Settings.Default.EndVersion)
            {
                throw new DBVersionException();
            }

            // 運用情報サマリー収集の定期収集を再開する
            ConvertWithVersionUp.EnableStartupCollect(sqlConnection);

            // index再構成のバッチファイル
            string indexBatFile = Path.Combine(UpdateFilePath, CommonBatchFile);
            // The index rebuild runs last, after all data changes, through the common batch in the
            // update folder with the original command-line arguments.
            Utility.ExecuteSQLScript(indexBatFile, "RebuildIndexes.sql", args);

            LogWriter.End(GetMethodName(), LogLevel.Trace);
        }

        /// <summary>
        /// Accepts no arguments, or four (Windows authentication) or six (SQL Server
        /// authentication) whose third item is a listed version. Version equality compares every
        /// component, so 6.0.0 matches the entry 6.0.00 but 6.0 does not, because its build part is
        /// undefined.
        /// </summary>
        private static bool ValidateArgument(string[] args)
        {
            LogWriter.Start(GetMethodName(), "ValidateArgument start", LogLevel.Trace);
            LogWriter.Information(GetMethodName(), String.Format("args.Length = {0}", args.Length));
            int i = 0;
            foreach (string s in args)
            {
                // Index 5 is the password in the six-argument form shown by CommandExample, so it
                // is masked in the log.
                if (i == 5)
                {
                    LogWriter.Information(GetMethodName(), String.Format("arg[5] = *****"));
                }
                else
                {
                    LogWriter.Information(GetMethodName(), String.Format("arg[{0}] = {1}", i, s));
                }
                i++;
            }

            //引数なし
            if (args.Length == 0)
            {
                return true;
            }

            //Windows認証の時
            if ((args.Length == ParameterCountWin) ||
                //SQLServer認証の時
                (args.Length == ParameterCountSql))
            {
                //１０進数の３桁表記に変換してバージョンと比較
                Version getVersion = new Version(args[2]);  //３番目の引数 ：バージョン
                foreach (ConversionVersion vers in ConversionVersionList)
                {
                    if (getVersion == vers.Version)
                    {
                        return true;
                    }
                }
            }

            LogWriter.Error(GetMethodName(), "Argument error");
            LogWriter.Error(GetMethodName(), String.Format("Command : {0}", CommandExample));
            string errorMessage = null;
            // Lists the accepted versions in list order. On the first pass, null formats as empty,
            // giving "Version is [2.0.0 | 2.1.0 | 2.1.1 | ...]".
            foreach (ConversionVersion vers in ConversionVersionList)
            {
                if (errorMessage != null)
                {
                    errorMessage = String.Format("{0} | ", errorMessage);
                }
                errorMessage = String.Format("{0}{1}", errorMessage, vers.Version.ToString());
            }
            errorMessage = String.Format("Version is [{0}]", errorMessage);

            LogWriter.Error(GetMethodName(), errorMessage);

            return false;
        }

        /// <summary>
        /// データベースに接続します。
        /// </summary>
        /// <param name="connectionString">接続文字列</param>
        /// <returns>接続済みのSqlConnection</returns>
        private static SqlConnection Connect(string connectionString)
        {
            LogWriter.Start(GetMethodName(), "Converter.Connect start", LogLevel.Trace);

            SqlConnection conn = null;

            // Opens the connection before returning. An open failure throws SqlException, which
            // Main reports as ModifyRegistry. The caller owns and closes the connection.
            conn = new SqlConnection(connectionString);
            conn.Open();

            LogWriter.End(GetMethodName(), LogLevel.Trace);
            return conn;
        }

        /// <summary>
        /// 終了結果を記録します。
        /// </summary>
        /// <param name="args">引数</param>
        /// <param name="result">結果</param>
        /// <returns>結果のinteger値</returns>
        private static int resultMessage(string[] args, ResultCode result)
        {
            string message;
            //終了コードを返す
            try
            {
                LogWriter.Start(GetMethodName(), String.Format("resultMessage result = {0}", result.ToString()), LogLevel.Trace);

                // 正常終了時のメッセージ
                message = Resource.Success;

                // Success has no case of its own and keeps the default message.
                switch (result)
                {
                    case ResultCode.ModifyRegistry:
                        message = Resource.ModifyRegistry;
                        break;
                    case ResultCode.ModifyXmlFile:
                        // The second argument, which is the instance per CommandExample, is
                        // inserted in upper case. Without it, the fixed name PVMINF_INSTANCE is
                        // used.
                        message = String.Format(Resource.ModifyXmlFile,
                            ((args.Length >= 2) && (args[1] != null)) ? args[1].ToUpper() : "PVMINF_INSTANCE");
                        break;
                    case ResultCode.OneceMoreRestore:
                        message = Resource.OneceMoreRestore;
                        break;
                    case ResultCode.ParameterError:
                        message = Resource.ParameterError;
                        break;
                    case ResultCode.SqlBulkCopyTimeout:
                        message = Resource.SqlBulkCopyTimeout;
                        break;
                    case ResultCode.InternalError:
                        message = Resource.InternalError;
                        break;
                    case ResultCode.DBVersionError:
                        message = Resource.DBVersionError;
                        break;
                }
                LogWriter.Information(GetMethodName(), String.Format("resultMessage result = {0}", message));

                Console.WriteLine(message);
                // Without arguments, the tool waits for a key press after printing, keeping the
                // console open.
                if (args.Length == 0)
                {
                    Console.WriteLine(Resource.PushKeyMessage);
                    Console.ReadKey();
                }
                LogWriter.End(GetMethodName(), LogLevel.Trace);
                return (int)result;
            }
            catch
            {
                // Any failure while reporting, such as a missing resource, returns InternalError
                // in place of the intended code.
                return (int)ResultCode.InternalError;
            }
        }

        /// <summary>
        /// メソッド名を取得します。
        /// </summary>
        /// <returns>メソッド名</returns>
        internal static string GetMethodName()
        {
            // Frame 1 is the caller of GetMethodName, so the name returned is that of the method
            // that asked. For a method of a nested type, the enclosing type's name is used, giving
            // for example Outer.Method.
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            if (method.DeclaringType.ReflectedType != null)
            {
                return string.Format(null, "{0}.{1}", method.DeclaringType.ReflectedType.Name, method.Name);
            }
            return string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
        }

        #endregion

        /// <summary>
        /// 古いデータベースのバックアップ取得
        /// </summary>
        /// <param name="param">起動パラメータ構造体</param>
        internal static void BackupOldDB(Parameter param)
        {
            try
            {

                // The backup file name carries the local time as yyyyMMddHHmmss, so each call
                // writes a new file. The database name is fixed.
                string osqlParam = string.Format(@"-S {0}\{1} -Q ""BACKUP database pvminf to disk='pvminf{2}.dat'""",
                    param.Server, param.Instance, DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (param.WindowsAuthentication)
                {
                    // Windows authentication adds -E. Otherwise, the account and the decoded
                    // password are put on the osql command line.
                    osqlParam = string.Format("-E {0}", osqlParam);
                }
                else
                {
                    osqlParam = string.Format("-U {0} -P {1} {2}", param.Account, Encoding.Decode(param.Password), osqlParam);
                }
                System.Diagnostics.ProcessStartInfo psi =
                    new System.Diagnostics.ProcessStartInfo("osql.exe", osqlParam);
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi);
                p.WaitForExit();
                // A nonzero osql exit code counts as failure. That failure and every other error
                // here are rewrapped as XmlConnectException, which Main reports as ModifyXmlFile.
                if (p.ExitCode != 0)
                {
                    throw new Exception(string.Format("osql.exe exit code = {0}", p.ExitCode));
                }
                LogWriter.End(GetMethodName(), LogLevel.Trace);
            }
            catch (Exception ex)
            {
                throw new XmlConnectException(GetMethodName(), ex.Message, ex);
            }
        }
    }
}
