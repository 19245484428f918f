/*
 * Wraps SQL Server maintenance work, such as size queries, shrinking, defragmentation, diagnosis
 * and process listing, behind connection parameters fixed at construction. Each public operation
 * gets an open connection from GetConnection, which relies on TryConnect to retry Connect several
 * times. It then hands that connection to a new MaintenanceDatabase and rethrows any SqlException
 * as DataAccessException. Subclasses supply the connection string, the pool, the attempt, success
 * and failure counters, and the lock objects that guard them. Those counters may be updated from
 * several threads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Properties;
using ZenvoNor.Model;
using System.Threading;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// Subclasses must return non-null, stable objects from the three lock properties, since lock
    /// on null throws ArgumentNullException.
    /// </summary>
    public abstract class CmdbBase
    {
        internal static string  Namespace  = "ZenvoNor.ConfigurationManagement";
        /// <summary>
        /// Captured once when the type is initialized; it is the assembly that contains this class.
        /// </summary>
        internal static System.Reflection.Assembly Assembly = System.Reflection.Assembly.GetExecutingAssembly();
		#region レジストリ
		/// <summary>
		/// Registry subkey paths and value names, kept as constants for derived classes.
		/// </summary>
		protected const string REGISTRY_PATH     = @"SOFTWARE\CALTETIX\PVM\Information\SQLServer";
		protected const string REGKEY_HOSTNAME   = "HostName";
        protected const string REGKEY_INSTANCE	 = "InstanceName";
        protected const string REGKEY_USERNAME	 = "Account";
        protected const string REGKEY_PASSWORD	 = "Password";
        protected const string REGKEY_AUTHFLAG	 = "WindowsAuthentication";
		protected const string REGISTRY_CONFPATH = @"SOFTWARE\CALTETIX\PVM\Information";
		protected const string REGKEY_OSLICENSE_FILEPATH = "OSLicenseFilePath";
		#endregion

        /// <summary>
        /// Milliseconds passed to Thread.Sleep after each failed connection attempt in TryConnect.
        /// </summary>
        protected const int ConnectTryInterval   = 1000;
        /// <summary>
        /// The connection fields are readonly and set only by the constructor, so they never change
        /// for an instance.
        /// </summary>
        protected readonly string m_Host;
		protected readonly string m_Instance;
		protected readonly string m_Database;
        protected readonly string m_User;
        protected readonly string m_Password;
        protected readonly bool m_Authentication;
        /// <summary>
        /// Read by Connect each time a new SqlConnection is created.
        /// </summary>
        abstract internal string ConnectionString {get;}
        /// <summary>
        /// Handed to each Transaction built by GetTransaction, together with a freshly opened
        /// connection.
        /// </summary>
        abstract public DBConnectionPool DBConnectionPool {get;}
        /// <summary>
        /// TryConnect changes all three counters through Utility.Countup, each inside its matching
        /// lock.
        /// </summary>
        abstract public int TryCount { get; protected set; }
        abstract public int SuccessCount { get; protected set; }
        abstract public int FailureCount { get; protected set; }
        abstract protected object LockTry { get; }
        abstract protected object LockSuccess { get; }
        abstract protected object LockFailure { get; }

		public string Host           { get { return m_Host; } }
		public string Instance       { get { return m_Instance; } }
        public string Database       { get { return m_Database; } }
        protected string  User       { get {return m_User;} }
        protected string  Password   { get {return m_Password;} }
		public bool   Authentication { get {return m_Authentication;} }

		/// <summary>
        /// 復旧モデルを取得する
        /// </summary>
        public RecoveryModelType RecoveryModel
        {
            // Every read or write opens its own connection through GetConnection. A SqlException
            // here is not wrapped, unlike in the methods below.
            get
            {
				MaintenanceDatabase md = new MaintenanceDatabase(GetConnection());
                return md.GetRecoveryModel();
            }
            set
            {
				MaintenanceDatabase md = new MaintenanceDatabase(GetConnection());
                md.SetRecoveryModel(value);
            }
        }

		/// <summary>
        /// 製品エディションを取得する
        /// </summary>
        public string ProductEdition
        {
            // Like RecoveryModel, each read costs a separate connection attempt and may throw
            // DataAccessException when all retries fail.
            get
            {
				MaintenanceDatabase md = new MaintenanceDatabase(GetConnection());
                return md.GetProductEdition();
            }
        }

		/// <summary>
		/// Stores the arguments as given, with no checks, so null values are kept and only show up
		/// later when a connection string or log line is built.
		/// </summary>
		public CmdbBase(string host, string instance, string database, string user, string password, bool authentication)
		{
            this.m_Host = host;
			this.m_Instance = instance;
			this.m_Database = database;
			this.m_User = user;
			this.m_Password = password;
            this.m_Authentication = authentication;
		}
		#region 内部作業用メソッド

		/// <summary>
		/// Passing debug as true adds the MaxPoolSize setting to the line. A null resourceMessage,
		/// as TryConnect passes on its first failure, is formatted as empty text, giving "[] :
		/// ...".
		/// </summary>
		protected string GetConnectionLog(string resourceMessage, bool debug)
		{
			if (debug)
			{
				return string.Format("[{0}] : {1}, Authentication=[{2}], MaxPoolSize=[{3}]",
					resourceMessage,
					string.Format(Resource.IDM_DATABASE_SERVICE_NAME, Host, Instance, Database),
					Authentication ? "Windows" : "SQL" ,
                    ZenvoNor.ConfigurationManagement.Properties.Settings.Default.MaxPoolSize);
			}
			else
			{
				return string.Format("[{0}] : {1}, Authentication=[{2}]",
					resourceMessage,
					string.Format(Resource.IDM_DATABASE_SERVICE_NAME, Host, Instance, Database),
					Authentication ? "Windows" : "SQL");
			}
		}

		/// <summary>
		/// Queries the size of dbName and logs it. For Pvminf it also logs the version, recovery
		/// model, edition and memory page figures, and each of these opens its own connection.
		/// </summary>
		protected void WriteStatus(DatabaseName dbName)
        {
            try
            {
                DatabaseSize ds = GetDatabaseSize(dbName);

                // Only Pvminf gets the extra lines; any other database logs just its file
                // allocation line or lines.
                if (dbName == DatabaseName.Pvminf)
                {
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[Pvminf version={0}]", GetDatabaseVersion()));
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[RecoveryModel={0}]", RecoveryModel.ToString()));
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[ProductEdition={0}]", ProductEdition));
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[ReservedPages={0}]", ds.ReservedPages));
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[StolenPages={0}]", ds.StolenPages));
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[MaxMemorySize={0}MB]", ds.MaxMemorySize));
                }
                // Sizes are rounded to two decimals, so a value such as 12.3456 is logged as
                // 12.35MB.
                LogWriter.Information(Utility.GetMethodName(), string.Format("[Name={0}, DataAllocated={1:F2}MB, LogAllocated={2:F2}MB, DataLocation={3}]", ds.DataName, Math.Round(ds.DataAllocatedSize, 2), Math.Round(ds.LogAllocatedSize, 2), ds.DataLocation));
                // A second line is written only when the size result names a secondary data file.
                // It prints the same LogAllocatedSize as the primary line.
                if (ds.SecondaryDataName != null)
                {
                    LogWriter.Information(Utility.GetMethodName(), string.Format("[Name={0}, DataAllocated={1:F2}MB, LogAllocated={2:F2}MB, DataLocation={3}]", ds.SecondaryDataName, Math.Round(ds.SecondaryDataAllocatedSize, 2), Math.Round(ds.LogAllocatedSize, 2), ds.SecondaryDataLocation));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// TryCount rises once per call, not once per attempt. SuccessCount or FailureCount then
        /// rises once, depending on the outcome.
        /// </summary>
        protected bool TryConnect(out SqlConnection connection)
        {
            lock (LockTry)
            {
                TryCount = Utility.Countup(TryCount, "lockTry", Utility.GetMethodName());
            }

            // If the setting is zero or negative, the loop does not run, no attempt is made, and
            // the call counts a failure and returns false.
            int tryCount = Settings.Default.ConnectTryCount;
            connection = null;
            // Example with tryCount 5: attempts at i = 0 to 4, exceptions logged at i = 0, 2 and
            // 4, and a 1000 ms sleep after every failure including the last, so total failure
            // takes at least 5 seconds.
            for (int i = 0; i < tryCount; i++)
            {
                try
                {
                    connection = Connect();
                    // A success after retries is logged with i, the number of failed attempts
                    // before it. A first-try success logs nothing.
                    if (i > 0)
                    {
                        LogWriter.Information(Utility.GetMethodName(), string.Format("{0}, TrialCount=[{1}]", GetConnectionLog(Resource.IDM_DB_CONNECTION_SUCCEEDED, true), i));
                    }
                    lock (LockSuccess)
                    {
                        SuccessCount = Utility.Countup(SuccessCount, "lockSuccess", Utility.GetMethodName());
                    }
                    return true;
                }
                catch (ThreadAbortException)
                {
                    // スレッドが終了されたとき
                    if (connection != null)
                    {
                        connection.Dispose();
                    }
                    LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "ThreadAbortException");
                    throw;
                }
                catch (Exception e)
                {
                    // The connection description, with pool size, is logged once on the first
                    // failure, not on every retry.
                    if (i==0)
                    {
                        LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), GetConnectionLog(null, true));
                    }
                    // tryCount/2 uses integer division, so with 5 tries the middle log is at i =
                    // 2. With one try, all three conditions fall on i = 0 and the exception is
                    // logged once.
                    if (i == 0 || i == tryCount-1 || i == tryCount/2)
                    {
                        LogWriter.Exception(null, Utility.GetMethodName(), e);
                    }
                }
                Thread.Sleep(ConnectTryInterval);
            }

            lock (LockFailure)
            {
                FailureCount = Utility.Countup(FailureCount, "lockFailure", Utility.GetMethodName());
            }
            return false;
        }

        /// <summary>
        /// Any exception from Open propagates to the caller. TryConnect catches it and retries.
        /// </summary>
        protected SqlConnection Connect()
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// The connection comes from GetConnection, so this throws DataAccessException when no
        /// connection can be opened.
        /// </summary>
        public Transaction GetTransaction()
        {
            return new Transaction(GetConnection(), this.DBConnectionPool);
        }

        /// <summary>
        /// Turns a false result from TryConnect into a DataAccessException carrying the non-debug
        /// connection description. A successful call returns an already opened connection.
        /// </summary>
        protected SqlConnection GetConnection()
        {
            SqlConnection conn;
            if (TryConnect(out conn) == false)
            {
                throw new DataAccessException(Utility.GetMethodName(), GetConnectionLog(Resource.IDM_FAILED_CONNECT_DATABASE, false));
            }
            return conn;
        }
		#endregion

		#region プロセス
		/// <summary>
		/// 実行中のマネージャを列挙する
		/// </summary>
		/// <returns></returns>
		public IEnumerable<CmdbProcess> EnumerateCmdbProcess()
		{
			// Only SqlException is rewrapped here. A DataAccessException from GetConnection passes
			// through unchanged. The same pattern is used by the methods below.
			try
			{
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
				return db.EnumerateCmdbProcess();
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}
		#endregion

		#region データベース管理操作

		/// <summary>
		/// データベースサイズを取得する (Pvminf)
		/// </summary>
		/// <returns></returns>
		public DatabaseSize GetDatabaseSize()
		{
            // Pvminf is the default database for the parameterless overload.
            return GetDatabaseSize(DatabaseName.Pvminf);
		}

		/// <summary>
		/// データベースサイズを取得する
		/// </summary>
		/// <returns></returns>
		public DatabaseSize GetDatabaseSize(DatabaseName dbName)
		{
			try
			{
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                return db.GetDatabaseSize(dbName);
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}

		/// <summary>
		/// データファイルを縮小する
		/// </summary>
		public void ShrinkDataFile()
		{
			try
			{
				// The size lookup and both shrinks share one connection. The secondary data file
				// is shrunk only when the size result names one.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                DatabaseSize dsize = db.GetDatabaseSize();
                db.ShrinkDataFile(dsize.DataName);
                if (dsize.SecondaryDataName != null)
                {
                    db.ShrinkDataFile(dsize.SecondaryDataName);
                }
            }
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}

		/// <summary>
		/// ログファイルを縮小する
		/// </summary>
		public void ShrinkLogFile()
		{
			try
			{
				// The log file name comes from the size result read on the same connection just
				// before.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
				DatabaseSize ds = db.GetDatabaseSize();

                db.ShrinkLogFile(ds.LogName);
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}

		/// <summary>
		/// 指定した以上にフラグメント化しているテーブルを取得する (Pvminf)
		/// </summary>
		/// <param name="average"></param>
		/// <returns></returns>
		public IEnumerable<CmdbIndexStatus> EnumerateIndexStatus(int average)
		{
			try
			{
				// average is passed straight to MaintenanceDatabase as the fragmentation
				// threshold.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                return db.EnumerateIndexStatus(average);
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}

		/// <summary>
		/// テーブルのデフラグをする     (Pvminf)
		/// </summary>
		public void DefragTable(int average)
		{
			try
			{
				// The list and each per-table defrag share one connection. The tables are
				// processed one after another in the order returned, and the first SqlException
				// stops the rest.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                IEnumerable<CmdbIndexStatus> ies = db.EnumerateIndexStatus(average);
				foreach (CmdbIndexStatus ids in ies)
				{
                    db.DefragTable(ids);
				}
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}

		/// <summary>
		/// Pvminfデータベースバージョンを取得する
		/// </summary>
		/// <returns></returns>
		public int GetDatabaseVersion()
		{
			try
			{
				// Returns the Pvminf schema version that WriteStatus also logs.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
				return db.GetDatabaseVersion();
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}


		/// <summary>
		/// Pvminfのデータベース診断する(全て)
		/// </summary>
        /// <param name="previous">前回の診断結果</param>
		/// <returns></returns>
        public DiagnoseResult Diagnose(DiagnoseResult previous)
		{
			try
			{
				// The Pvminf size is read on the same connection before diagnosing, so the size
				// and the diagnosis use one session.
				MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                return db.Diagnose(previous, db.GetDatabaseSize(DatabaseName.Pvminf));
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}
        /// <summary>
        /// This overload takes a size the caller already has, which avoids the extra size query. It
        /// still opens a new connection.
        /// </summary>
        internal DiagnoseResult Diagnose(DiagnoseResult previous, DatabaseSize ds)
        {
            try
            {
                MaintenanceDatabase db = new MaintenanceDatabase(GetConnection());
                return db.Diagnose(previous, ds);
            }
            catch (SqlException se)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// Pvminfのメタデータ不整合の修復をする
        /// </summary>
		public void CleanRelations()
		{
			try
			{
                // The start entry is logged before connecting, so it appears even when the
                // connection or the repair then fails.
                LogWriter.Information(Utility.GetMethodName(), string.Format("Started   : {0}", "CleanRelations"));
                new MaintenanceDatabase(GetConnection()).CleanRelations();
			}
			catch (SqlException se)
			{
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
			}
		}
		#endregion
    }
}
