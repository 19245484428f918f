/*
 * Runs maintenance and diagnostic work against SQL Server over one injected SqlConnection: listing
 * processes, measuring database files, shrinking files, finding and rebuilding fragmented indexes,
 * reading and setting the recovery model, and deleting orphaned relation rows. Most commands come
 * from CreateCommand, so they share that connection and the configured timeout, and most internal
 * operations rethrow SqlException as DataAccessException. GetDatabaseSize fills one DatabaseSize
 * through several readers in a fixed order, because later readers derive free space from sizes
 * that earlier readers stored. Diagnose builds a new DiagnoseResult from a DatabaseSize and the
 * previous result, runs the log, fragmentation and settings checks, and logs every warning they
 * add. Thresholds and limits come from GeneralParameter rows read in Cmdb.Maintenance
 * transactions, with built-in defaults when no row is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Properties;
using System.Text.RegularExpressions;

using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// メンテナンスデータベースアクセスクラスです。
    /// </summary>
    internal class MaintenanceDatabase : IDisposable
    {
        /// <summary>
        /// The connection every CreateCommand call attaches to its command; it is owned by this
        /// instance and closed in Dispose.
        /// </summary>
        private SqlConnection connection;

        private SqlConnection Connection
        {
            get
            {
                return connection;
            }
            set
            {
                connection = value;
            }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="conn">SqlConnectionオブジェクト</param>
        internal MaintenanceDatabase(SqlConnection conn)
        {
            // The caller hands over the connection, and disposing this object disposes it, so the
            // caller should not reuse it afterwards.
            this.Connection = conn;
        }

        #region -- IDisposable メンバ --

        /// <summary>
        /// MaintenanceDatabase リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Disposing the wrapper ends the connection's life; any failure is wrapped with
                // the method name so callers see one exception type.
                this.connection.Dispose();
            }
            catch (Exception ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), ex.Message, ex);
            }
        }
        #endregion

        #region -- 列挙メソッド --

        /// <summary>
        /// CmdbProcessを列挙します。
        /// </summary>
        /// <returns>CmdbProcessListオブジェクト</returns>
        internal IEnumerable<CmdbProcess> EnumerateCmdbProcess()
        {
            try
            {
                // sys.sysprocesses is filtered to sessions whose dbid is the database of this
                // connection, ordered by spid so the list is stable across calls.
                string sql = @"Select * From sys.sysprocesses Where dbid=db_id() Order By spid";
                using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text))
                {
                    // The returned sequence is an iterator, so rows are mapped to CmdbProcess one
                    // at a time as the caller enumerates it.
                    return ReadCmdbProcess(cmd);
                }
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        #endregion

        #region -- objectの取得処理 --
        /// <summary>
        /// DatabaseSizeを取得します。
        /// </summary>
        /// <returns></returns>
        internal DatabaseSize GetDatabaseSize()
        {
            // Defaults to the Pvminf database, the same database that the showfilestats step
            // switches back to.
            return this.GetDatabaseSize(DatabaseName.Pvminf);
        }

        /// <summary>
        /// DatabaseSizeを取得します。
        /// </summary>
        /// <returns></returns>
        internal DatabaseSize GetDatabaseSize(DatabaseName dbName)
        {
            // One DatabaseSize is filled step by step; the order matters because ReadSqlPerf needs
            // LogAllocatedSize and ReadFileStats needs the data allocated sizes that ReadHelpFile
            // sets first.
            DatabaseSize ds = new DatabaseSize();
            try
            {
                // sp_helpdbResultSet1
                string sql = string.Format("Select Name From {0}.sys.databases Where database_id = DB_ID('{0}')", dbName.ToString());
                using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text))
                {
                    // Sets DatabaseName from the single sys.databases row whose id matches the
                    // requested database.
                    this.ReadDatabaseName(cmd, ds);
                }

                // sp_helpfile
                using (SqlCommand cmd = CreateCommand(string.Format("{0}.sys.sp_helpfile", dbName.ToString()), System.Data.CommandType.StoredProcedure))
                {
                    // Runs sp_helpfile in the target database to get the name, path and allocated
                    // size of each data and log file.
                    this.ReadHelpFile(cmd, ds);
                }

                // sqlperf
                using (SqlCommand cmd = CreateCommand("dbcc sqlperf(logspace)", System.Data.CommandType.Text))
                {
                    // dbcc sqlperf(logspace) reports every database, so the reader keeps only the
                    // row for dbName.
                    this.ReadSqlPerf(cmd, dbName, ds);
                }

                // stats
                using (SqlCommand cmd = CreateCommand(string.Format("use {0} dbcc showfilestats use {1}", dbName.ToString(), DatabaseName.Pvminf.ToString()), System.Data.CommandType.Text))
                {
                    // dbcc showfilestats works on the current database, so the batch switches to
                    // dbName, runs it, then switches back to Pvminf so the shared connection is
                    // left in that database.
                    this.ReadFileStats(cmd, ds);
                }

                // Buffer Counter取得
                this.GetBufferCounter(ds);
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }

            return ds;
        }

        /// <summary>
        /// Releases unused space at the end of a data file and then rebuilds every index in the
        /// current database.
        /// </summary>
        internal void ShrinkDataFile(string fileName)
        {
            try
            {
                // The name is passed to Utility.ThrowNullException before any SQL is built.
                Utility.ThrowNullException(Utility.GetMethodName(), fileName, "fileName");

                // ShrinkFile
                ExecuteNonQuery(string.Format("dbcc shrinkfile( '{0}', TRUNCATEONLY )", fileName.Replace("'", "''")));

                // RebuildIndex
                ExecuteNonQuery("Exec sp_MSforeachtable @command1='ALTER INDEX ALL ON ? REBUILD'");
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// Shrinks a log file as far as it can, target size 0, with no index rebuild afterwards.
        /// </summary>
        internal void ShrinkLogFile(string fileName)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), fileName, "fileName");

                // A name such as o'log becomes 'o''log' inside the literal, so the quote cannot
                // end the string early.
                ExecuteNonQuery(string.Format("dbcc shrinkfile( '{0}', 0 )", fileName.Replace("'", "''")));
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }
        #endregion

        #region -- Cmdbのメンテナンス --

        /// <summary>
        /// CmdbIndexStatusを列挙します。
        /// </summary>
        /// <returns>CmdbIndexStatuskListオブジェクト</returns>
        internal IEnumerable<CmdbIndexStatus> EnumerateIndexStatus(int average)
        {
            // Returns indexes whose average fragmentation is at least the given percent, highest
            // first, with row counts and sizes for the in-row data allocation unit.
            CmdbIndexStatus model = new CmdbIndexStatus();

            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT ind.name, avg_fragmentation_in_percent AS fragmentationaverage, tbn.name AS tablename, part.rows, ");
                // Page counts are multiplied by 8 and divided by 1000 because pages are 8 KB; for
                // example 1000 total pages give reserved = 8.0.
                sb.Append("CAST( alloc.total_pages AS FLOAT ) * 8 / 1000 AS reserved, ");
                sb.Append("CAST( alloc.data_pages AS FLOAT ) * 8 / 1000 AS data, ");
                // Index size is used pages minus data pages, and unused is total pages minus used
                // pages, both converted the same way.
                sb.Append("CAST( ( alloc.used_pages - alloc.data_pages ) AS FLOAT ) * 8 / 1000 AS indexsize, ");
                sb.Append("CAST( ( alloc.total_pages - alloc.used_pages ) AS FLOAT ) * 8 / 1000 AS unused ");
                sb.Append("FROM sys.dm_db_index_physical_stats(DB_ID(),NULL,NULL,NULL,NULL) As stats ");
                sb.Append("Join sys.indexes AS ind ON stats.object_id = ind.object_id And stats.index_id = ind.index_id ");
                sb.Append("Join sys.tables AS tbn ON stats.object_id = tbn.object_id ");
                sb.Append("Join sys.partitions AS part ON stats.object_id = part.object_id And stats.index_id = part.index_id And stats.partition_number = part.partition_number ");
                sb.Append("Join sys.allocation_units AS alloc ON part.partition_id = alloc.container_id ");
                // The threshold is bound as a parameter, and only IN_ROW_DATA allocation units are
                // joined, which keeps one size row per partition.
                sb.Append("And avg_fragmentation_in_percent >= @Average ");
                sb.Append("And alloc.type_desc = 'IN_ROW_DATA' ");
                sb.Append("ORDER BY avg_fragmentation_in_percent Desc");

                using (SqlCommand cmd = CreateCommand(sb.ToString(), System.Data.CommandType.Text))
                {
                    // The int threshold is sent as a float parameter and compared against
                    // avg_fragmentation_in_percent, so 80 keeps indexes at 80.0 percent or more.
                    cmd.Parameters.Add("@Average", SqlDbType.Float, average);
                    cmd.Parameters[0].Value = average;

                    return ReadIndexStatus(cmd);
                }
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }
        #endregion

        #region -- 読み込みヘルパー --
        /// <summary>
        /// CmdbIndexStatusを読み込みます。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <returns>CmdbIndexStatuskListオブジェクト</returns>
        private IEnumerable<CmdbIndexStatus> ReadIndexStatus(SqlCommand command)
        {
            // The reader lives inside the iterator, so it is closed when enumeration finishes or
            // the enumerator is disposed.
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    // Each row is turned into a CmdbIndexStatus by Utility.ReaderToModel as the
                    // caller enumerates.
                    yield return Utility.ReaderToModel<CmdbIndexStatus>(dr);
                }
            }
        }

        /// <summary>
        /// CmdbProcessを読み込みます。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <returns>CmdbProcessListオブジェクト</returns>
        private IEnumerable<CmdbProcess> ReadCmdbProcess(SqlCommand command)
        {
            // Same iterator pattern as ReadIndexStatus: one CmdbProcess per row, read lazily.
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    var cmdbProcess = Utility.ReaderToModel<CmdbProcess>(dr);
                    yield return cmdbProcess;
                }
            }
        }

        /// <summary>
        /// SQLを実行します。
        /// </summary>
        /// <param name="sql">SQL文</param>
        /// <returns>SQL文全体で影響した行数の合計</returns>
        private int ExecuteNonQuery(string sql)
        {
            // The command is disposed after running; the return value is the affected row count
            // that CleanRelation logs.
            using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SqlCommandオブジェクトを作成します。
        /// </summary>
        /// <param name="sql">SQL文</param>
        /// <param name="type">SqlCommandオブジェクト</param>
        /// <returns>CommandText,CommandType,Connectionを含むSqlCommandオブジェクト</returns>
        private SqlCommand CreateCommand(string sql, System.Data.CommandType type)
        {
            // Every command built here uses this instance's connection and the
            // LargeTransactionTimeout setting, since shrink and index rebuilds can run long.
            return new SqlCommand(sql)
            {
                CommandType = type,
                Connection = this.Connection,
                CommandTimeout = global::ZenvoNor.ConfigurationManagement.Properties.Settings.Default.LargeTransactionTimeout
            };
        }

        #region -- DatabaseSize --
        /// <summary>
        /// SqlCommandを実行して、DatabaseSizeを取得します。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <param name="ds">DatabaseSizeオブジェクト</param>
        private void ReadDatabaseName(SqlCommand command, DatabaseSize ds)
        {
            // The query returns at most one row per database id; if none comes back, DatabaseName
            // keeps its earlier value.
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    ds.DatabaseName = dr.GetString(0);
                }
            }
        }

        /// <summary>
        /// SqlCommandを実行して、DatabaseSizeを取得します。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <param name="ds">DatabaseSizeオブジェクト</param>
        private void ReadHelpFile(SqlCommand command, DatabaseSize ds)
        {
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    // Column 1 of sp_helpfile is the file id as a smallint, column 2 the physical
                    // path and column 4 the size text.
                    if (dr.GetInt16(1) == (Int16)FileType.AssociatedWithPrimaryfilegroup) // 1=PrimaryFile,2=LogFile,3=SecondaryFile,
                    {
                        ds.DataName = dr.GetString(0);
                        ds.DataLocation = dr.GetString(2);


                        // The size text ends in " KB"; for example "8192 KB" becomes 8192 / 1024 =
                        // 8, so allocated sizes are stored in MB.
                        string strAllocated = dr.GetString(4);
                        ds.DataAllocatedSize = double.Parse(strAllocated.Replace(" KB", "")) / 1024;
                    }
                    else if (dr.GetInt16(1) == (Int16)FileType.Logfile)
                    {
                        ds.LogName = dr.GetString(0);
                        ds.LogLocation = dr.GetString(2);

                        string strAllocated = dr.GetString(4);
                        ds.LogAllocatedSize = double.Parse(strAllocated.Replace(" KB", "")) / 1024;
                    }
                    else if (dr.GetInt16(1) == (Int16)FileType.Filegroupintheoriginaldefinition)
                    {
                        ds.SecondaryDataName = dr.GetString(0);
                        ds.SecondaryDataLocation = dr.GetString(2);


                        string strAllocated = dr.GetString(4);
                        ds.SecondaryDataAllocatedSize = double.Parse(strAllocated.Replace(" KB", "")) / 1024;
                    }
                }
            }
        }

        /// <summary>
        /// SqlCommandを実行して、DatabaseSizeを取得します。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <param name="ds">DatabaseSizeオブジェクト</param>
        private void ReadSqlPerf(SqlCommand command, DatabaseName dbName, DatabaseSize ds)
        {
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    // Database names are compared without regard to case, and rows for other
                    // databases are skipped.
                    if (dr.GetString(0).ToLower() != dbName.ToString().ToLower())
                    {
                        continue;
                    }
                    // Column 2 is the percent of log space in use, so free space is the remainder;
                    // for example 200 MB allocated at 30 percent used gives percent = 70 and 140
                    // MB unallocated.
                    double percent = 100 - dr.GetFloat(2);
                    ds.LogUnallocatedSize = ds.LogAllocatedSize * percent / 100;
                }
            }
        }

        /// <summary>
        /// SqlCommandを実行して、DatabaseSizeを取得します。
        /// </summary>
        /// <param name="command">SqlCommandオブジェクト</param>
        /// <param name="ds">DatabaseSizeオブジェクト</param>
        private void ReadFileStats(SqlCommand command, DatabaseSize ds)
        {
            using (SqlDataReader dr = Utility.ExecuteReader(command))
            {
                while (dr.Read())
                {
                    // PRIMARY ファイル
                    if (dr.GetInt32(0) == (int)FileType.AssociatedWithPrimaryfilegroup)
                    {
                        long primaryTotalExtents = dr.GetInt64(2);
                        long primaryUsedExtents = dr.GetInt64(3);
                        // Free space is the allocated MB scaled by the share of unused extents;
                        // for example 8 MB with 128 total and 32 used extents gives 8 * 96 / 128 =
                        // 6 MB.
                        ds.DataUnallocatedSize = ds.DataAllocatedSize * (primaryTotalExtents - primaryUsedExtents) / primaryTotalExtents;
                    }
                    // Org Dataファイル
                    else if (dr.GetInt32(0) == (int)FileType.Filegroupintheoriginaldefinition)
                    {
                        long secondaryTotalExtents = dr.GetInt64(2);
                        long secondaryUsedExtents = dr.GetInt64(3);
                        // The secondary data file gets the same calculation against the size
                        // ReadHelpFile stored for it.
                        ds.SecondaryDataUnallocatedSize = ds.SecondaryDataAllocatedSize * (secondaryTotalExtents - secondaryUsedExtents) / secondaryTotalExtents;
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 指定されたCmdbIndexStatusのテーブルをデフラグします。
        /// </summary>
        internal void DefragTable(CmdbIndexStatus status)
        {
            try
            {
                // The status object is passed to Utility.ThrowNullException first, so a missing
                // object is reported before any SQL is built.
                Utility.ThrowNullException(Utility.GetMethodName(), status, "status");

                // status.Nameの値が取れない時は何もしない
                if (status.Name != null)
                {
                    // The ALTER INDEX text is itself a string literal passed to sp_MSforeachtable,
                    // so both names go through QuoteForCommand for identifier and literal
                    // escaping.
                    ExecuteNonQuery(string.Format("Exec sp_MSforeachtable @command1='ALTER INDEX {0} ON {1} REBUILD'", QuoteForCommand(status.Name), QuoteForCommand(status.TableName)));
                }
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// 識別子を角かっこで囲み、文字列リテラル内で使えるようにします。
        /// </summary>
        private static string QuoteForCommand(string name)
        {
            // A null name yields an empty string rather than an exception.
            if (name == null)
            {
                return string.Empty;
            }
            // Brackets are doubled first for the identifier, then quotes for the literal; for
            // example ab]c'd becomes [ab]]c'd] and then [ab]]c''d].
            return ("[" + name.Replace("]", "]]") + "]").Replace("'", "''");
        }

        /// <summary>
        /// リカバリモデル種別を取得します。
        /// </summary>
        internal RecoveryModelType GetRecoveryModel()
        {
            try
            {
                // Always reads the pvminf database, whatever database the connection is currently
                // using.
                string sql = "SELECT recovery_model FROM sys.databases WHERE name = 'pvminf'";
                using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text))
                {
                    using (SqlDataReader dr = Utility.ExecuteReader(cmd))
                    {
                        while (dr.Read())
                        {
                            // recovery_model is a tinyint, so it is read as a byte and cast to the
                            // enum; the first row decides.
                            return (RecoveryModelType)dr.GetByte(0);
                        }
                    }
                }
                // No matching row gives Undefined, which DiagnoseProductSettings treats as having
                // no earlier value to compare.
                return RecoveryModelType.Undefined;
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }


        /// <summary>
        /// リカバリモデルを設定します。
        /// </summary>
        internal void SetRecoveryModel(RecoveryModelType recoveryModel)
        {
            try
            {
                // The enum member's name becomes the RECOVERY keyword, so only members named like
                // a SQL Server recovery option produce a valid statement.
                ExecuteNonQuery(string.Format("ALTER DATABASE pvminf set RECOVERY {0}", recoveryModel.ToString()));
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// Returns the highest version stored in TBL_DatabaseVersion, or 0 when the table does not
        /// exist, is empty, or any error occurs.
        /// </summary>
        internal int GetDatabaseVersion()
        {
            try
            {
                // Checks that the table exists first, because selecting from a missing table would
                // raise an error.
                using (var command = CreateCommand("SELECT Count(*) From sysobjects Where ID=object_id('TBL_DatabaseVersion')", CommandType.Text))
                {
                    if (((int)command.ExecuteScalar()) == 0)
                    {
                        return 0;
                    }
                }
                // ISNULL turns the MAX of an empty table into 0.
                using (var command = CreateCommand("SELECT ISNULL(MAX(Version),0) From TBL_DatabaseVersion", CommandType.Text))
                {
                    return ((int)command.ExecuteScalar());
                }
            }
            catch
            {
                // Every exception is caught here, so a failure reads as version 0 instead of
                // propagating.
                return 0;
            }
        }

        /// <summary>
        /// 前回のログサイズからトランザクションログ（pvminf_log.ldf）サイズの異常を監視します。
        /// </summary>
        private void DiagnoseTransaction(DiagnoseResult dr)
        {
            // Sizes are in MB as set by ReadHelpFile, and the previous size comes from the last
            // diagnosis.
            double preSize = dr.PreviousLogAllocatedSize;
            double logAllocatedSize = dr.LogAllocatedSize;
            string logLocation = dr.LogLocation;

            // しきい値例：100.0,500.0,750.0,1000.0
            string log;
            double[] logThreshold = this.GetLogThreshold();
            // Below the lowest threshold nothing is reported; for example 50 MB against 100
            // returns at once.
            if (logAllocatedSize < logThreshold[0]) { return; }

            int max = logThreshold.Length;
            // Finds the pair of adjacent thresholds around the current size; this expects
            // thresholds in ascending order, and a size on a boundary such as 500 falls into the
            // lower pair 100 to 500.
            for (int i = 0; i < max - 1; i++)
            {
                if (logThreshold[i] <= logAllocatedSize && logAllocatedSize <= logThreshold[i + 1])
                {
                    // A warning is raised only when the previous size was outside the same pair;
                    // for example current 600 and previous 400 warn with 500, while previous 550
                    // stays silent.
                    if (logThreshold[i] > preSize || preSize > logThreshold[i + 1])
                    {
                        log = string.Format(Resource.IDM_DIAGNOSE_SQLLOG_SIZE, logThreshold[i], logLocation);
                        dr.Warnings.Add(DiagnoseDatabaseType.ChangeTransactionLog, log);
                    }
                    // Once a pair matches, the size cannot also exceed the top threshold, so the
                    // method ends here.
                    return;
                }
            }
            // Above the top threshold a warning is raised only on first crossing; for example
            // current 1200 and previous 900 warn with 1200, while previous 1100 does not.
            if (logAllocatedSize >= logThreshold[max - 1]
                && preSize < logThreshold[max - 1])
            {
                log = string.Format(Resource.IDM_DIAGNOSE_SQLLOG_SIZE, logAllocatedSize, logLocation);
                dr.Warnings.Add(DiagnoseDatabaseType.ChangeTransactionLog, log);
            }
        }

        /// <summary>
        /// データベースを診断します
        /// </summary>
        /// <param name="previous">前回の診断結果</param>
        /// <param name="ds">DatabaseSizeオブジェクト</param>
        /// <returns>今回の診断結果</returns>
        internal DiagnoseResult Diagnose(DiagnoseResult previous, DatabaseSize ds)
        {
            // The new result starts as a copy of the measured sizes and is then extended with
            // settings and warnings.
            DiagnoseResult result = new DiagnoseResult();
            result.Copy(ds);

            // データ取得
            result.ProductEdition = this.GetProductEdition();
            result.RecoveryModelType = this.GetRecoveryModel();
            // The previous log size must be set before DiagnoseTransaction, which compares against
            // it.
            result.PreviousLogAllocatedSize = previous.LogAllocatedSize;

            // トランザクションログの診断
            this.DiagnoseTransaction(result);

            // デフラグ対象indexリストの取得
            result.PreviousWarnedIndexCount = previous.WarnedIndexes.Count;

            // 使用済空き容量の診断
            this.DiagnoseFragmentation(result);

            // データベース設定変更の診断
            this.DiagnoseProductSettings(previous, result);

            // 警告ログ出力
            foreach (KeyValuePair<DiagnoseDatabaseType, string> kv in result.Warnings)
            {
                // Each collected warning is also written to the log under this method's name.
                LogWriter.Warning(Utility.GetMethodName(), kv.Value);
            }

            return result;
        }

        /// <summary>
        /// 使用済空き容量（デフラグ対象数）を診断します
        /// </summary>
        private void DiagnoseFragmentation(DiagnoseResult dr)
        {
            // The count of indexes warned about last time; a new warning needs the count to grow
            // past it.
            int previous = dr.PreviousWarnedIndexCount;

            // Built-in defaults are used when GeneralParameter holds no value for these keys.
            int avgMax = GeneralParam_FragmentationMax_Init;
            int count = GeneralParam_FragmentationTables_Init;

            using (var t = Cmdb.Maintenance.GetTransaction())
            {
                var dao = t.GetDao<GeneralParameter>();

                avgMax = dao.GetParameter(GeneralParam_FragmentationMax, avgMax);
                count = dao.GetParameter(GeneralParam_FragmentationTables, count);
            }

            // The list is replaced, not appended to, so it holds only the indexes at or above
            // avgMax in this run.
            dr.WarnedIndexes.Clear();
            dr.WarnedIndexes.AddRange(this.EnumerateIndexStatus(avgMax));

            int currently = dr.WarnedIndexes.Count;
            // With the defaults 80 and 10: previous 12 and currently 15 warns; currently 9, or
            // currently 12 with previous 12, does not.
            if (currently >= count && currently > previous)
            {
                dr.Warnings.Add(DiagnoseDatabaseType.OccurrenceIndexFragmentation, string.Format(Resource.IDM_DIAGNOSE_SQLINDEX_FRAGMENTATION, avgMax, currently));
            }
        }

        private void GetBufferCounter(DatabaseSize ds)
        {
            // Reads two Buffer Manager performance counters; LIKE matches the object name whatever
            // instance prefix it carries.
            string sql = @"Select counter_name, cntr_value From sys.dm_os_performance_counters "
                + " Where object_name Like '%Buffer Manager%' and "
                + "  counter_name In ('Reserved pages', 'Stolen pages')";
            using (var cmd = CreateCommand(sql, CommandType.Text))
            {
                using (var reader = Utility.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        string name = reader.GetString(0);
                        // Contains is used instead of equality so trailing blanks in the returned
                        // counter name do not prevent a match.
                        if (name.Contains("Reserved pages"))
                        {
                            // cntr_value is a bigint, so it is read with GetInt64.
                            ds.ReservedPages = reader.GetInt64(1);
                        }
                        else if (name.Contains("Stolen pages"))
                        {
                            ds.StolenPages = reader.GetInt64(1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// データベース設定を診断します
        /// </summary>
        /// <param name="previous">前回の診断結果</param>
        /// <param name="dr">DatabaseSizeを保持したDiagnoseResult</param>
        private void DiagnoseProductSettings(DiagnoseResult previous, DiagnoseResult dr)
        {
            string log;
            // An empty previous edition means there is nothing earlier to compare, so no warning
            // is raised.
            if (!string.IsNullOrEmpty(previous.ProductEdition)
                && previous.ProductEdition != dr.ProductEdition)
            {
                log = string.Format(Resource.IDM_DIAGNOSE_PRODUCTEDITION, previous.ProductEdition, dr.ProductEdition);
                dr.Warnings.Add(DiagnoseDatabaseType.ChangeProductEdition, log);
            }
            // Undefined in the previous result plays the same role for the recovery model.
            if (previous.RecoveryModelType != RecoveryModelType.Undefined
                && previous.RecoveryModelType != dr.RecoveryModelType)
            {
                log = string.Format(Resource.IDM_DIAGNOSE_RECOVERYMODEL, previous.RecoveryModelType.ToString(), dr.RecoveryModelType.ToString());
                dr.Warnings.Add(DiagnoseDatabaseType.ChangeRecoveryModel, log);
            }
        }
        /// <summary>
        /// GeneralParameter keys and the defaults used when no value is stored.
        /// </summary>
        const string GeneralParam_LogThreshold = "TransactionLogThreshold";
        /// <summary>
        /// Default thresholds in MB, in ascending order as DiagnoseTransaction expects.
        /// </summary>
        const string GeneralParam_LogThreshold_Init = "100.0,500.0,750.0,1000.0";
        const string GeneralParam_FragmentationMax = "FragmentationMax";
        const int GeneralParam_FragmentationMax_Init = 80;
        const string GeneralParam_FragmentationTables = "FragmentationTables";
        const int GeneralParam_FragmentationTables_Init = 10;

        /// <summary>
        /// データベース診断処理に利用するトランザクションログサイズのしきい値一覧を取得します。
        /// </summary>
        private double[] GetLogThreshold()
        {
            // Starts from the default list and replaces it with the stored value when one exists.
            double[] values = new double[0];

            string str = GeneralParam_LogThreshold_Init;
            string[] strs = str.Split(',');

            using (var t = Cmdb.Maintenance.GetTransaction())
            {
                var dao = t.GetDao<GeneralParameter>();

                // The stored value is a comma-separated list of numbers, read in the same form as
                // the default.
                var param = dao.Read(GeneralParam_LogThreshold);

                // With no row, the defaults are written back so the parameter exists the next
                // time.
                if (param == null)
                {
                    // DefaultValueで初期化
                    ZenvoNor.Model.GeneralParameter model = new ZenvoNor.Model.GeneralParameter();
                    model.ParameterKey = GeneralParam_LogThreshold;
                    model.Value = string.Join(",", strs);
                    dao.Create(model);
                }
                else if (string.IsNullOrEmpty(param.Value))
                {
                    // 値が登録されていない場合はDefaultValueで初期化
                    param.Value = string.Join(",", strs);
                    // An empty stored value is overwritten with the defaults instead of producing
                    // no thresholds.
                    dao.Update(param);
                }
                else
                {
                    strs = param.Value.Split(',');
                }

                // Commit is needed for the Create or Update above to be kept; on the read-only
                // path it changes nothing.
                t.Commit();
            }

            values = new double[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                // Each entry is parsed with double.Parse, so a non-numeric entry throws a
                // FormatException that this method does not catch.
                values[i] = double.Parse(strs[i]);
            }

            return values;
        }

        /// <summary>
        /// データベースのエディションを取得します。
        /// </summary>
        internal string GetProductEdition()
        {
            try
            {
                string edition = string.Empty;
                // Builds one string of edition, then product level, then version in parentheses,
                // joined by spaces.
                string sql = string.Format("SELECT {0}+' '+{1}+' ('+{2}+')' AS ProductVersion",
                    "CONVERT(nvarchar(45), SERVERPROPERTY('edition'))",
                    "CONVERT(nvarchar(15), SERVERPROPERTY('productlevel'))",
                    "CONVERT(nvarchar(15), SERVERPROPERTY('productversion'))"); ;

                using (SqlCommand cmd = CreateCommand(sql, System.Data.CommandType.Text))
                {
                    using (SqlDataReader dr = Utility.ExecuteReader(cmd))
                    {
                        while (dr.Read())
                        {
                            // The last row read wins; with no rows the result stays empty.
                            edition = dr.GetString(0);
                        }
                    }
                }
                return edition;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// Joins one Select Identifier per table with Union; for example A and B give Select
        /// Identifier From A Union Select Identifier From B, and no tables give an empty string.
        /// </summary>
        private string CreateQueryToSelectIds(params string[] tables)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var table in tables)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" Union ");
                }
                sb.AppendFormat("Select Identifier From {0}", table);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 相関関係の掃除
        /// </summary>
        /// <param name="relationName">相関関係名</param>
        /// <param name="primaryColumn">主テーブルの相関関係キーのカラム名</param>
        /// <param name="primaryTarget">主テーブル名</param>
        /// <param name="secondaryColumn">関係テーブルの相関関係キーのカラム名</param>
        /// <param name="secondaryTargets">関連テーブル名</param>
        internal void CleanRelation(string relationName, string primaryColumn, string primaryTarget, string secondaryColumn, params string[] secondaryTargets)
        {
            try
            {
                int count = 0;
                // TBL_GroupRelation goes through CleanGroupRelation because one dummy group id
                // must survive the cleanup.
                if (relationName == "TBL_GroupRelation")
                {
                    count = this.CleanGroupRelation();
                }
                else
                {
                    // Deletes relation rows whose key no longer matches any Identifier in the
                    // primary table; for example TBL_PortRelation loses rows whose PortId is not
                    // in TBL_DevicePort.
                    string sql = string.Format("Delete From {0} Where {1} Not In ({2});", relationName, primaryColumn, CreateQueryToSelectIds(primaryTarget));
                    count = ExecuteNonQuery(sql);
                }

                // Only cleanups that removed rows are logged, with the table, column and count.
                if (count > 0)
                {
                    LogWriter.Information(Utility.GetMethodName(), string.Format(Resource.IDM_CLEAN_RELATION, relationName, primaryColumn, count));
                }
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        private int CleanGroupRelation()
        {
            using (var t = Cmdb.Maintenance.GetTransaction())
            {
                var dao = t.GetDao<GeneralParameter>();

                // The dummy id comes from GeneralParameter, not from TBL_ServerGroup.
                var parameter = dao.Read("OperationTopDummyId");

                int count = 0;
                Guid dummyOperationTopId = Guid.Empty;
                // With no parameter, or a value that is not a GUID, nothing is deleted and 0 is
                // returned.
                if (parameter != null && Guid.TryParse(parameter.Value, out dummyOperationTopId))
                {
                    // Rows whose GroupId equals the dummy id are kept even though that id is not a
                    // server group.
                    string sql = "Delete From TBL_GroupRelation Where GroupId != @Id AND GroupId Not In (Select Identifier From TBL_ServerGroup);";
                    SqlCommand cmd = Utility.CreateCommand(t, sql);
                    cmd.Parameters.Add("@Id", SqlDbType.UniqueIdentifier, 16);
                    cmd.Parameters[0].Value = dummyOperationTopId;
                    count = cmd.ExecuteNonQuery();
                    // The delete runs in this method's own transaction and is committed only on
                    // this path.
                    t.Commit();
                }

                return count;
            }
        }

        /// <summary>
        /// Runs every relation cleanup in a fixed order; a SqlException in one stops the rest,
        /// since CleanRelation rethrows it as DataAccessException.
        /// </summary>
        internal virtual void CleanRelations()
        {
            this.CleanRelation("TBL_ManagerRelation", "ManagerId", "TBL_Manager", "TargetId",
                "TBL_Machine", "TBL_Manager", "TBL_PhysicalGroup", "TBL_Scenario", "TBL_DeviceVlan", "TBL_DiskArray", "TBL_NetworkDevice");
            // Physical Group
            this.CleanRelation("TBL_PhysicalGroupRelation", "PhysicalGroupId", "TBL_PhysicalGroup", "TargetId",
                "TBL_Machine", "TBL_NetworkDevice", "TBL_PhysicalGroup", "TBL_DiskArray", "TBL_PartsGroup", "TBL_SmartGroupCondition");
            this.CleanRelation("TBL_PartsGroupRelation", "PartsGroupId", "TBL_PartsGroup", "TargetId",
                "TBL_PartsGroup", "TBL_Parts", "TBL_Machine");
            this.CleanRelation("TBL_NicTeamingRelation", "VirtualNicId", "TBL_Parts", "RealNicId",
                "TBL_Parts");

            // Group
            this.CleanRelation("TBL_PolicyRelation", "PolicyId", "TBL_Policy", "TargetId",
                "TBL_ServerGroup", "TBL_Manager");
            this.CleanRelation("TBL_PoolMachineRelation", "ServerGroupId", "TBL_ServerGroup", "MachineId",
                "TBL_Machine");
            this.CleanRelation("TBL_GroupRelation", "GroupId", "TBL_ServerGroup", "TargetId",
                "TBL_VlanGroup", "TBL_LoadBalancerGroup");

            // Scenario
            this.CleanRelation("TBL_ScenarioRelation", "ScenarioId", "TBL_Scenario", "TargetId",
                "TBL_ServerGroup", "TBL_ServerDefinition", "TBL_Machine", "TBL_Machine");

            // Network
            this.CleanRelation("TBL_DeviceVlanRelation", "DeviceVlanId", "TBL_DeviceVlan", "TargetId",
                "TBL_VlanGroup", "TBL_NetworkDevice", "TBL_DevicePort");
            this.CleanRelation("TBL_PortRelation", "PortId", "TBL_DevicePort", "TargetId",
                "TBL_Parts");
            this.CleanRelation("TBL_NetworkDeviceRelation", "NetworkDeviceId", "TBL_NetworkDevice", "TargetId",
                "TBL_LoadBalancerGroup");
            this.CleanRelation("TBL_RoutingRelation", "DeviceRoutingId", "TBL_DeviceRouting", "TargetId",
                "TBL_DeviceVlan", "TBL_DevicePort");
            this.CleanRelation("TBL_AclRelation", "AclId", "TBL_Acl", "TargetId",
                "TBL_DeviceVlan", "TBL_DevicePort", "TBL_NetworkDevice", "TBL_LinkAggregation");
            this.CleanRelation("TBL_LoadBalancerGroupRelation", "LoadBalancerGroupId", "TBL_LoadBalancerGroup", "TargetId",
                "TBL_ServerDefinition");
            this.CleanRelation("TBL_LinkAggregationRelation", "LinkAggregationId", "TBL_LinkAggregation", "TargetId",
                "TBL_DevicePort");

            // Disk
            this.CleanRelation("TBL_DiskControllerRelation", "DiskControllerId", "TBL_DiskController", "TargetId",
                "TBL_Parts");
            this.CleanRelation("TBL_DiskVolumeRelation", "DiskVolumeId", "TBL_DiskVolume", "TargetId",
                "TBL_DiskController");
            this.CleanRelation("TBL_DiskPartitionRelation", "DiskPartitionId", "TBL_DiskPartition", "TargetId",
                "TBL_DiskPartition", "TBL_DatastoreFile");
            this.CleanRelation("TBL_VolumeGroupRelation", "VolumeGroupId", "TBL_VolumeGroup", "TargetId",
                "TBL_VolumeGroup", "TBL_DiskPartition", "TBL_DiskVolume");
            this.CleanRelation("TBL_LogicalDiskRelation", "ParentId", "TBL_ServerDefinition", "DiskPartitionId",
                "TBL_DiskPartition");

            // ScenarioImage
            this.CleanRelation("TBL_ScenarioImageRelation", "ScenarioImageId", "TBL_ScenarioImage", "MachineId",
                "TBL_Machine");

            // Profile
            this.CleanRelation("TBL_ComputerSystemProfileRelation", "ComputerSystemProfileId", "TBL_ComputerSystemProfile", "TargetId",
                "TBL_ServerGroup", "TBL_ServerDefinition", "TBL_Scenario");

            // Machine
            this.CleanRelation("TBL_LogicalMachineRelation", "LogicalMachineId", "TBL_Machine", "PhysicalMachineId",
                "TBL_Machine");

            // OsCustomSetting
            this.CleanRelation("TBL_OsCustomSettingRelation", "OsCustomSettingId", "TBL_OsCustomSetting", "TargetId",
                "TBL_ServerGroup", "TBL_ServerDefinition", "TBL_Scenario");

            // Resource Management
            this.CleanRelation("TBL_PrivilegeRelation", "PrivilegeId", "TBL_Privilege", "RoleId",
                "TBL_Role");
            this.CleanRelation("TBL_ResourceAssignmentRelation", "OwnerId", "TBL_ServerGroup", "TargetId",
                "TBL_ResourcePoolCompound");
            this.CleanRelation("TBL_ResourceConsumptionRelation", "ResourcePoolId", "TBL_ResourcePoolCompound", "TargetId",
                "TBL_ServerDefinition");
            this.CleanRelation("TBL_ResourcePoolRelation", "GroupId", "TBL_ServerGroup", "ResourceId",
                "TBL_ResourcePoolCompound");
            this.CleanRelation("TBL_RoleRelation", "RoleId", "TBL_Role", "UserAccountId",
                "TBL_UserAccount");

            // RestrictionGroup
            this.CleanRelation("TBL_FirewallSettingRelation", "FirewallSettingId", "TBL_FirewallSetting", "TargetId",
                "TBL_FirewallProfile");
            this.CleanRelation("TBL_RestrictionGroupRelation", "RestrictionGroupId", "TBL_RestrictionGroup", "TargetId",
                "TBL_ServerDefinition");

            // UserAccount
            this.CleanRelation("TBL_UserAccountRelation", "UserGroupId", "TBL_UserAccount", "TargetId",
                "TBL_UserAccount");
        }
    }
}
