/*
 * Builds and caches the database access objects for the resource information database.
 * Cmdb.Default and Cmdb.Maintenance each read the host, instance, user, encoded password and
 * authentication flag from the registry once, then create a Cmdb or a Maintenance; the two classes
 * differ in their connection pool and in having their own static counters and locks. Initialize
 * must run on a Cmdb before use. It waits, with growing pauses, until SQL Server answers, then
 * passes each DAO type its attribute settings through reflection, and finally clears and reapplies
 * the license mode of server groups from OSLicenseGroup.xml. Search turns a space-separated string
 * into a SearchCondition and collects the details of the matching machines within one transaction.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Threading;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// 通信系IF情報連携機能に提供するリソース情報管理データベースアクセスのインスタンスの作成および保持を行う。
    /// </summary>
    /// <remarks>
    /// <para>
    /// 通信系IF情報連携機能に提供するリソース情報管理データベースアクセスのインスタンスを作成および保持するクラスです
    /// </para>
    /// </remarks>
    /// <date>2011/12/13</date>
    /// <version>1.0</version>
    /// <since>1.0</since>
    public class Cmdb : CmdbBase
    {
        /// <summary>
        /// Static, so one count is shared by every Cmdb instance and kept apart from the
        /// Maintenance counters; it is exposed through the TryCount override with a protected
        /// setter.
        /// </summary>
        private static int m_TryCount = 0;
        public override int TryCount
        {
            get
            {
                return m_TryCount;
            }
            protected set
            {
                m_TryCount = value;
            }
        }

        private static int m_SuccessCount = 0;
        public override int SuccessCount
        {
            get
            {
                return m_SuccessCount;
            }
            protected set
            {
                m_SuccessCount = value;
            }
        }

        private static int m_FailureCount = 0;
        public override int FailureCount
        {
            get
            {
                return m_FailureCount;
            }
            protected set
            {
                m_FailureCount = value;
            }
        }

        /// <summary>
        /// Like the counters, the three lock objects are static, so every Cmdb instance locks the
        /// same object for a given counter, and Maintenance has its own set.
        /// </summary>
        private static object lockTry = new object();
        protected override object LockTry
        {
            get
            {
                return Cmdb.lockTry;
            }
        }

        private static object lockSuccess = new object();
        protected override object LockSuccess
        {
            get
            {
                return Cmdb.lockSuccess;
            }
        }

        private static object lockFailure = new object();
        protected override object LockFailure
        {
            get
            {
                return Cmdb.lockFailure;
            }
        }

        /// <summary>
        /// Every Cmdb returns the Default pool, while Maintenance returns
        /// DBConnectionPool.Maintenance, so the two kinds of access draw connections from separate
        /// pools.
        /// </summary>
        public override DBConnectionPool DBConnectionPool
        {
            get
            {
                return DBConnectionPool.Default;
            }
        }

        internal override string ConnectionString
        {
            get
            {
                // Both branches share the common part built from Host, Instance, Database and
                // MaxPoolSize. With Authentication true, the Windows segment follows and User and
                // Password are not used; otherwise the SQL segment is formatted with User and
                // Password.
                if (Authentication)
                {
                    return string.Format(null, "{0} {1}", string.Format(null, Resource.IDM_CONNECTIONSTRING_COMMON, Host, Instance, Database, Properties.Settings.Default.MaxPoolSize), Resource.IDM_CONNECTIONSTRING_WINDOWS);
                }
                return string.Format(null, "{0} {1}", string.Format(null, Resource.IDM_CONNECTIONSTRING_COMMON, Host, Instance, Database, Properties.Settings.Default.MaxPoolSize), string.Format(null, Resource.IDM_CONNECTIONSTRING_SQL, User, Password));
            }
        }

        /// <summary>
        /// The details of the machines whose searched columns contain a word of the search string (no string:
        /// every machine), narrowed to the given summary status (None or null: any status); with
        /// isRunningMachine and no status given, to the managed (running) machines. (The
        /// connector's Search operation; Dao.Machine.Search does the query.)
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection Search(string searchString, bool isRunningMachine, ZenvoNor.SummaryStatus? summaryStatus)
        {
            ZenvoNor.Model.SearchCondition condition = new ZenvoNor.Model.SearchCondition();
            // For example, "web  db" becomes {"web", "db"}, because the double space yields no
            // empty word; a null or empty string leaves Option unset.
            if (!string.IsNullOrEmpty(searchString))
            {
                condition.Option = searchString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            // A null status becomes None, and only None can later be replaced by the managed
            // summary.
            condition.SummaryStatus = summaryStatus ?? ZenvoNor.SummaryStatus.None;

            ZenvoNor.Model.MachineDetailCollection result = new ZenvoNor.Model.MachineDetailCollection();
            using (Transaction session = GetTransaction())
            {
                Machine machineDao = session.GetDao<Machine>();
                // The managed status comes from the DAO inside the session, and only when the
                // status is still None, so an explicit status overrides isRunningMachine.
                if (isRunningMachine && condition.SummaryStatus == ZenvoNor.SummaryStatus.None)
                {
                    condition.SummaryStatus = machineDao.ManagedSummary;
                }
                // The search result is copied into a list before the details are enumerated within
                // the same session; the session is disposed after the loop with no Commit.
                List<ZenvoNor.Model.Machine> machines = new List<ZenvoNor.Model.Machine>(machineDao.Search(condition));
                foreach (ZenvoNor.Model.MachineDetail detail in session.GetDao<MachineDetail>().Enumerate(machines))
                {
                    result.Add(detail);
                }
            }
            return result;
        }

        private static Cmdb m_Default;
        /// <summary>設定情報キャッシュのインスタンス</summary>
        public static Cmdb Default
        {
            get
            {
                // The first access reads the registry and builds the instance, and later calls
                // return the cached one; the check runs without a lock. The key under
                // REGISTRY_PATH must exist, or appKey is null, and the flag value must be an int
                // for the cast.
                if (m_Default == null)
                {
                    string host;
                    string instance;
                    string user;
                    string password;
                    int authFlag;
                    using (RegistryKey appKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                    {
                        host = (string)appKey.GetValue(REGKEY_HOSTNAME);
                        instance = (string)appKey.GetValue(REGKEY_INSTANCE);
                        user = (string)appKey.GetValue(REGKEY_USERNAME);
                        password = (string)appKey.GetValue(REGKEY_PASSWORD);
                        authFlag = (int)appKey.GetValue(REGKEY_AUTHFLAG);
                    }
                    switch (host)
                    {
                        case "local":
                        case "localhost":
                        case "127.0.0.1":
                        case "":
                            host = "(local)";
                            break;
                    }
                    // The database name is fixed here, the stored password goes through
                    // Encoding.Decode, and any nonzero flag selects Windows authentication.
                    m_Default = new Cmdb(host, instance, "pvminf", user, Encoding.Decode(password), authFlag != 0);
                }
                return m_Default;
            }
        }

        private static Maintenance m_Maintenance;
        /// <summary>メンテナンス機能用設定情報キャッシュのインスタンス</summary>
        public static Maintenance Maintenance
        {
            get
            {
                // This repeats the registry read and host mapping of Default but builds a
                // Maintenance, cached in its own field apart from m_Default.
                if (m_Maintenance == null)
                {
                    string host;
                    string instance;
                    string user;
                    string password;
                    int authFlag;
                    using (RegistryKey appKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                    {
                        host = (string)appKey.GetValue(REGKEY_HOSTNAME);
                        instance = (string)appKey.GetValue(REGKEY_INSTANCE);
                        user = (string)appKey.GetValue(REGKEY_USERNAME);
                        password = (string)appKey.GetValue(REGKEY_PASSWORD);
                        authFlag = (int)appKey.GetValue(REGKEY_AUTHFLAG);
                    }
                    switch (host)
                    {
                        case "local":
                        case "localhost":
                        case "127.0.0.1":
                        case "":
                            host = "(local)";
                            break;
                    }
                    m_Maintenance = new Maintenance(host, instance, "pvminf", user, Encoding.Decode(password), authFlag != 0);
                }
                return m_Maintenance;

            }
        }

        public Cmdb(string host, string instance, string database, string user, string password, bool authentication)
            : base(host, instance, database, user, password, authentication)
        {
        }

        public void Initialize()
        {
            // The order matters. TryConnect throws DataAccessException when the server does not
            // answer in time, so neither DAO setup nor the license mode runs, and
            // SetOSLicenseGroup needs a reachable database for its transactions.
            TryConnect();
            InitializeDao();
            SetOSLicenseGroup();			
        }

        /// <summary>
        /// DaoのInitializeメソッドを呼び出す
        /// </summary>
        private void InitializeDao()
        {
            Type daoType;
            object[] customAttributes;
            ZenvoNor.ConfigurationManagement.Dao.UpdateDateAttribute updateDateAttribute;
            MethodInfo methodInfo;
            object[] ignoreNoDeleteDataAttribute;
            ZenvoNor.ConfigurationManagement.Dao.IgnoreNoDeleteDataAttribute ignoreNoDeleteAttribute;
            MethodInfo setOnlyMethodInfo;
            // Every ElementType except Unknown is mapped by name to a DAO type. That type gets
            // its UpdateDate value through a static non-public Initialize, then its
            // IgnoreNoDeleteData value through SetIgnoreNoDeleteData.
            foreach (ElementType elementType in Enum.GetValues(typeof(ElementType)))
            {
                // Unknownは除く
                if (elementType == ElementType.Unknown)
                {
                    continue;
                }

                daoType = Utility.GetDaoType(elementType.ToString());
                // Daoのクラスに定義されているUpdateDateプロパティの値を持つ属性を取得
                try
                {
                    // Any exception in this block, such as a null methodInfo when no Initialize is
                    // found, is swallowed, and the loop goes on to the IgnoreNoDeleteData step.
                    customAttributes = daoType.GetCustomAttributes(typeof(ZenvoNor.ConfigurationManagement.Dao.UpdateDateAttribute), true);
                    if (customAttributes.Length == 0)
                    {
                        // This continue also skips the IgnoreNoDeleteData block, so a DAO type
                        // with no UpdateDateAttribute never gets SetIgnoreNoDeleteData called.
                        continue;
                    }

                    updateDateAttribute = (ZenvoNor.ConfigurationManagement.Dao.UpdateDateAttribute)customAttributes[0];
                    methodInfo = daoType.GetMethod(
                        "Initialize",
                        BindingFlags.NonPublic |
                        BindingFlags.Static |
                        BindingFlags.FlattenHierarchy);
                    // The target is null because the method is static; the only argument is the
                    // attribute's UpdateDate value.
                    methodInfo.Invoke(null, new object[] { updateDateAttribute.UpdateDate });
                }
                catch { }
                // Daoのクラスに定義されているIgnoreNoDeleteDataプロパティの値を持つ属性を取得
                try
                {
                    ignoreNoDeleteDataAttribute = daoType.GetCustomAttributes(typeof(ZenvoNor.ConfigurationManagement.Dao.IgnoreNoDeleteDataAttribute), true);
                    if (ignoreNoDeleteDataAttribute.Length == 0)
                    {
                        // At the end of the loop body, this continue only moves on to the next
                        // element type.
                        continue;
                    }

                    ignoreNoDeleteAttribute = (ZenvoNor.ConfigurationManagement.Dao.IgnoreNoDeleteDataAttribute)ignoreNoDeleteDataAttribute[0];
                    setOnlyMethodInfo = daoType.GetMethod(
                        "SetIgnoreNoDeleteData",
                        BindingFlags.NonPublic |
                        BindingFlags.Static |
                        BindingFlags.FlattenHierarchy);
                    setOnlyMethodInfo.Invoke(null, new object[] { ignoreNoDeleteAttribute.IgnoreNoDeleteData });
                }
                catch { }
            }
        }

        /// <summary>
        /// SQLServerのサービスタイムアウトを考慮したDB接続処理を行う。
        /// </summary>
        private void TryConnect()
        {
            int sleepTime = 1; // スレープ秒
            int timeout = Properties.Settings.Default.DBServiceWaitTime; // 残り待機秒
            int waitTime = 0;
            // writeTime marks the last repeat log; it starts at the method's start time.
            DateTime writeTime = DateTime.Now;
            TimeSpan errorMessageWaitTime = new TimeSpan(0, 3, 0); // 3分待ったらエラーログあげる

            LogWriter.Information(Utility.GetMethodName(), Resource.IDM_START_TO_INITIALIZE);
            LogWriter.Information(Utility.GetMethodName(), GetConnectionLog(Resource.IDM_WAITING_START_DATABSE_SERVICE, true));
            while (true)
            {
                // 接続テスト
                try
                {
                    // Opening and disposing a connection is the whole test; ClearPool then empties
                    // the pool tied to this connection string.
                    using (SqlConnection conn = Connect())
                    {
                        SqlConnection.ClearPool(conn);
                    }
                    LogWriter.Information(Utility.GetMethodName(), GetConnectionLog(Resource.IDM_DB_CONNECTION_SUCCEEDED, true));
                    // テーブル一覧をログ出力
                    WriteStatus(DatabaseName.Pvminf);
                    WriteStatus(DatabaseName.Tempdb);
                    // Returning here is the only normal way out of the loop; every other path
                    // sleeps and retries, or throws.
                    return;
                }
                // SystemProvisioning.Common.LogWriter.Fatalのなかで
                // ThreadAbortException発生時にResetAbortしているため、
                // このcatch節が以下のcatch節で上position側に記載すると
                // catch(Exception ex)のcatch(Exception)の処理が走ってしまい
                // 再度スレッド中止例外が発生してしまうため
                // スレッドアボートの場合はそれをスローする。
                catch (ThreadAbortException)
                {
                    LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "ThreadAbortException");
                    throw;
                }
                catch
                {
                    // 起動完了まで待つ旨のメッセージは一度だけ記録する、
                    // ただし初めて記録したメッセージから一定時間経過した場合は、
                    // メッセージ出力
                    if ((waitTime == 0) || (DateTime.Now - writeTime > errorMessageWaitTime))
                    {
                        LogWriter.Information(Utility.GetMethodName(), GetConnectionLog(Resource.IDM_WAITING_START_DATABSE_SERVICE, true));
                        // On the first failure writeTime is not moved, so the first three minutes
                        // count from the start of the method.
                        if (waitTime != 0)
                        {
                            writeTime = DateTime.Now;
                        }
                    }

                    // 指定時間待っても上がらない場合はcatch節でログ記録
                    if (timeout <= 0)
                    {
                        throw new DataAccessException(
                            Utility.GetMethodName(),
                            GetConnectionLog(Resource.IDM_FAILED_CONNECT_DATABASE, false));
                    }
                    Thread.Sleep(sleepTime * 1000);

                    // 何度も試行しているか？なら感覚指数的に広げて。
                    timeout -= sleepTime;

                    // Each pause doubles the last one but is capped at the time still remaining.
                    // For example, with DBServiceWaitTime 10 the pauses are 1, 2, 4 and then 3,
                    // which leaves 0; the next failure throws, after exactly 10 seconds of sleep
                    // in total.
                    waitTime = (sleepTime << 1);
                    if (timeout <= waitTime)
                    {
                        sleepTime = timeout;
                    }
                    else
                    {
                        sleepTime = waitTime;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// ライセンスモードの設定を行う
        /// pvcommon.exe.configのOSLicenseGroupの値を見て、ライセンスモードを設定する
        /// </summary>
        private void SetOSLicenseGroup()
        {
            try
            {
                // ライセンスモードのクリア
                using (Transaction session = GetTransaction())
                {
                    ServerGroup serverGroupDao = session.GetDao<ServerGroup>();
                    // The clearing is committed in its own transaction before the file is read. If
                    // the file is missing, Group is null, the setting is disabled, or the later
                    // set fails, the server groups stay with no license mode.
                    serverGroupDao.ClearLicenseMode();
                    session.Commit();
                }

                // 構成定義からライセンスモードグループの情報を取得
                OSLicenseGroup oSLicenseGroup = ReadOSLicenseSetting();
                // Any exception, including a missing or unreadable OSLicenseGroup.xml, is logged
                // as a warning and not rethrown, so Initialize still returns normally.
                if ((oSLicenseGroup == null) || (oSLicenseGroup.Group == null))
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "oSLicenseGroup or oSLicenseGroup.Group");
                    return;
                }

                // Only the exact string "0" disables the setting; any other value, including null,
                // goes on to set the license mode.
                if (oSLicenseGroup.Group.Enable == "0")
                {
                    LogWriter.Information(Utility.GetMethodName(), "OSLicenseGroup is not enable.");
                    return;
                }

                // ライセンスモードをセットするサーバグループパスを作成
                List<string> oSLicenseGroupPathList = new List<string>();
                // Null and empty paths are skipped, and the others are trimmed; for example, "  A
                // " is logged and stored as "A".
                foreach (string oSLicenseGroupPath in oSLicenseGroup.Group.FullPath)
                {
                    if (!string.IsNullOrEmpty(oSLicenseGroupPath))
                    {
                        LogWriter.Information(Utility.GetMethodName(), string.Format("OSLicenseGroup path is [{0}]", oSLicenseGroupPath.Trim()));
                        oSLicenseGroupPathList.Add(oSLicenseGroupPath.Trim());
                    }
                }

                // ライセンスモードのセット
                using (Transaction session = GetTransaction())
                {
                    ServerGroup serverGroupDao = session.GetDao<ServerGroup>();
                    // The whole list goes to SetLicenseMode in one committed transaction; an empty
                    // list is passed on as well.
                    serverGroupDao.SetLicenseMode(oSLicenseGroupPathList);
                    session.Commit();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Warning(Utility.GetMethodName(), ex.Message);
            }
        }

        private OSLicenseGroup ReadOSLicenseSetting()
        {
            // 構成定義ファイル格納パス
            string oslicenseFilePath = ZenvoNor.Utility.GetStringRegistryValue(REGISTRY_CONFPATH, REGKEY_OSLICENSE_FILEPATH, ZenvoNor.Utility.GetConfDirectoryPath());
            // 設定情報
            OSLicenseGroup oSLicenseGroup;
            // 構成定義(ライセンスモードライセンスグループ設定)読込
            XmlSerializer portSettingSerializer = new XmlSerializer(typeof(OSLicenseGroup));
            // The directory comes from the registry value under REGISTRY_CONFPATH, with
            // GetConfDirectoryPath() passed as the third argument. XmlReader.Create throws when
            // the file is missing, and SetOSLicenseGroup logs this as a warning.
            using (XmlReader oSLicenseReader = XmlReader.Create(System.IO.Path.Combine(oslicenseFilePath, "OSLicenseGroup.xml")))
            {
                // If the XML does not match the OSLicenseGroup shape, Deserialize throws
                // InvalidOperationException, which the caller also logs as a warning.
                oSLicenseGroup = (OSLicenseGroup)portSettingSerializer.Deserialize(oSLicenseReader);
            }

            return oSLicenseGroup;
        }
    }

    #region メンテナンス機能用
    /// <summary>
    /// メンテナンス機能に提供するリソース情報管理データベースアクセスのインスタンスの作成および保持を行う。
    /// </summary>
    /// <remarks>
    /// <para>
    /// メンテナンス機能に提供するリソース情報管理データベースアクセスのインスタンスを作成および保持するクラスです
    /// </para>
    /// </remarks>
    /// <date>2013/04/03</date>
    /// <version>1.0</version>
    /// <since>2.0</since>
    public class Maintenance : CmdbBase
    {
        /// <summary>
        /// Maintenance keeps its own static counters and locks, so its traffic is counted apart
        /// from every Cmdb.
        /// </summary>
        private static int m_TryCount = 0;
        public override int TryCount
        {
            get
            {
                return m_TryCount;
            }
            protected set
            {
                m_TryCount = value;
            }
        }

        private static int m_SuccessCount = 0;
        public override int SuccessCount
        {
            get
            {
                return m_SuccessCount;
            }
            protected set
            {
                m_SuccessCount = value;
            }
        }

        private static int m_FailureCount = 0;
        public override int FailureCount
        {
            get
            {
                return m_FailureCount;
            }
            protected set
            {
                m_FailureCount = value;
            }
        }

        private static object lockTry = new object();
        protected override object LockTry
        {
            get
            {
                return Maintenance.lockTry;
            }
        }

        private static object lockSuccess = new object();
        protected override object LockSuccess
        {
            get
            {
                return Maintenance.lockSuccess;
            }
        }

        private static object lockFailure = new object();
        protected override object LockFailure
        {
            get
            {
                return Maintenance.lockFailure;
            }
        }

        public Maintenance(string host, string instance, string database, string user, string password, bool authentication)
            : base(host, instance, database, user, password, authentication)
        {
        }

        /// <summary>
        /// This separates maintenance connections from those of Cmdb, which uses
        /// DBConnectionPool.Default.
        /// </summary>
        public override DBConnectionPool DBConnectionPool
        {
            get
            {
                return DBConnectionPool.Maintenance;
            }
        }

        internal override string ConnectionString
        {
            get
            {
                if (Authentication)
                {
                    // This is the same format as Cmdb.ConnectionString, except that both results
                    // here end with a trailing space.
                    return string.Format(null, "{0} {1} ", string.Format(null, Resource.IDM_CONNECTIONSTRING_COMMON, Host, Instance, Database, Properties.Settings.Default.MaxPoolSize), Resource.IDM_CONNECTIONSTRING_WINDOWS);
                }
                return string.Format(null, "{0} {1} ", string.Format(null, Resource.IDM_CONNECTIONSTRING_COMMON, Host, Instance, Database, Properties.Settings.Default.MaxPoolSize), string.Format(null, Resource.IDM_CONNECTIONSTRING_SQL, User, Password));
            }
        }
    }
    #endregion
}
