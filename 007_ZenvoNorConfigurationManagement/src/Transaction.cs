/*
 * Wraps one SqlConnection and a ReadCommitted SqlTransaction opened on it, and hands out data
 * access objects and table adapters bound to that transaction. A static constructor runs once and
 * scans the ElementType and RelationType enums. For each member it resolves the DAO type, the
 * DAO's constructor that takes a Transaction and, when the DAO's attribute asks for one, a table
 * adapter constructor, and stores them in shared static dictionaries. Instances read those
 * dictionaries in GetDao, GetDaoFromModel, GetReloadableDaoFromModel and GetAdapter, and pass
 * themselves to each constructor. Commit or Rollback closes the connection, after which
 * CheckValidity rejects further calls. Dispose releases live adapters and the connection, then
 * updates the per-pool end counters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Reflection;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Properties;
using System.Threading;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// One instance covers one database transaction. It is built only from inside the assembly,
    /// because the constructor is internal, and it should be disposed once the caller is done with
    /// it.
    /// </summary>
    public sealed class Transaction : IDisposable
    {
        #region -- 引数の初期化 --
        // DefaultプールBegin関数アクセス用
        private static object lockDefaultBegin = new object();
        // Defaultプール用End関数アクセス用
        private static object lockDefaultEnd = new object();

        /// <summary>
        /// Advanced through Utility.Countup in the constructor, only for transactions on the
        /// Default pool. EndCount is advanced the same way in Dispose, so the two can be compared
        /// to see how many transactions began and how many were released.
        /// </summary>
        private static int m_BeginDefaultCount;
        public static int BeginCount { get { return m_BeginDefaultCount; } }

        private static int m_EndDefaultCount;
        public static int EndCount { get { return m_EndDefaultCount; } }

        // Maintenanceプールアクセス用
        private static object lockMaintenanceBegin = new object();

        // Maintenanceプール用End関数アクセス用
        private static object lockMaintenanceEnd = new object();

        /// <summary>
        /// Maintenance-pool counterparts of the Default counters. They are updated under separate
        /// locks, so the two pools never contend with each other.
        /// </summary>
        private static int m_BeginMaintenanceCount;
        public static int BeginMaintenanceCount { get { return m_BeginMaintenanceCount; } }

        private static int m_EndMaintenanceCount;
        public static int EndMaintenanceCount { get { return m_EndMaintenanceCount; } }

        /// <summary>
        /// Set only after the transaction has begun. Dispose uses it to measure how long the
        /// transaction was held.
        /// </summary>
        private DateTime m_BeginDate;
        /// <summary>
        /// Caller name taken from the stack in the constructor. It is used only in the
        /// slow-transaction warning written by Dispose.
        /// </summary>
        private string m_CallMethod;
        /// <summary>
        /// The caller supplies this connection and it must already be open, because
        /// BeginTransaction needs an open connection. From then on the Transaction owns it: Close
        /// closes it and Dispose disposes it.
        /// </summary>
        private readonly SqlConnection m_DbConnection;
        internal SqlConnection DbConnection { get { return m_DbConnection; } }

       
        /// <summary>
        /// Once the transaction is committed or rolled back, its Connection property becomes null,
        /// and IsValid depends on that.
        /// </summary>
        private readonly SqlTransaction m_DbTransaction;
        internal SqlTransaction DbTransaction { get { return m_DbTransaction; } }

        // モデルタイプとデータアクセスオブジェクトのタイプのディクショナリ
        private static readonly Dictionary<Type, Type> m_dicElementType = new Dictionary<Type, Type>();
        /// <summary>
        /// Maps a model class to its DAO class. It is filled only for ElementType members, so
        /// GetDaoFromModel cannot resolve relation models.
        /// </summary>
        private static Dictionary<Type, Type> ElementTypes { get { return m_dicElementType; } }

        // 各タイプのコンストラクタのディクショナリ
        private static readonly Dictionary<Type, ConstructorInfo> m_dicDaoConstructor = new Dictionary<Type, ConstructorInfo>();

        /// <summary>
        /// Keyed by the generated TableAdapter type, which is exactly what GetAdapter looks up by
        /// typeof(T).
        /// </summary>
        private static readonly Dictionary<Type, ConstructorInfo> m_dicAdapterConstructor = new Dictionary<Type, ConstructorInfo>();
        /// <summary>
        /// These dictionaries are written only during static construction, which the runtime runs
        /// once before first use. All later code only reads them.
        /// </summary>
        private static Dictionary<Type, ConstructorInfo> DaoConstructors { get { return m_dicDaoConstructor; } }
        private static Dictionary<Type, ConstructorInfo> AdapterConstructors { get { return m_dicAdapterConstructor; } }

        // 使用するDBコネクションプール
        private readonly DBConnectionPool m_DBConnectionPool;
        /// <summary>
        /// The pool chosen here decides which pair of begin and end counters is updated. For any
        /// other pool, no counters are updated.
        /// </summary>
        public DBConnectionPool DBConnectionPool { get { return m_DBConnectionPool; } }
        #endregion

        #region -- 初回呼び出し時に、子（DAO）のコンストラクタを取得しておく --
        /// <summary>
        /// If anything in here throws, for example Dictionary.Add on a duplicate or null key, first
        /// use of Transaction fails with a TypeInitializationException and every later use fails
        /// the same way.
        /// </summary>
        static Transaction()
        {
            // assemblyをロードしておく
            var assembly = typeof(ModelBase).Assembly;

            Type daoType;
            // The enum member names double as class names: they are used to find the DAO, the
            // model class and the adapter.
            foreach (ElementType element in Enum.GetValues(typeof(ElementType)))
            {
                if (element == ElementType.Unknown)
                    continue;

                // 汎用要素用
                daoType = Utility.GetDaoType(element.ToString());
                // another version's element kinds (053) have no DAO and no model
                if (daoType == null)
                    continue;
                // DaoConstructors.Add throws on a duplicate key, so each enum member must resolve
                // to a distinct DAO type.
                AddConstructors(daoType, element.ToString());
                // The model type is found by name, so each ElementType member must match a class
                // in the ZenvoNor.Model namespace. If the class is missing,
                // GetType returns null and Add throws on the null key.
                ElementTypes.Add(assembly.GetType("ZenvoNor.Model." + element.ToString()), daoType);
            }
            // Relation DAOs get their constructors registered but no model mapping, so they can be
            // reached only through GetDao with the concrete DAO type.
            foreach (RelationType relationType in Enum.GetValues(typeof(RelationType)))
            {
                if (relationType == RelationType.Unknown)
                    continue;

                daoType = Utility.GetDaoType(relationType.ToString());
                AddConstructors(daoType, relationType.ToString());
            }
        }

        /// <summary>
        /// The DAO constructor is registered every time. An adapter constructor is registered only
        /// when the DAO opts in, and className, the enum member name, is used to build the adapter
        /// type name.
        /// </summary>
        private static void AddConstructors(Type daoType, string className)
        {
            // DAOのコンストラクタを保存
            AddDaoConstructor(daoType);
            // アダプタのコンストラクタを保存
            if (HasAdapter(daoType))
            {
                AddAdapterConstructor(CmdbBase.Assembly, className);
            }
        }

        /// <summary>
        /// Because the inherit flag is true, an attribute on a base DAO class also counts. When the
        /// attribute is absent the answer is false, and only the first attribute found is
        /// consulted.
        /// </summary>
        private static bool HasAdapter(Type daoType)
        {
            var attrs = daoType.GetCustomAttributes(typeof(HasAdapterAttribute), true);
            if (attrs.Length == 0)
                return false;

            var attr = (HasAdapterAttribute)attrs[0];
            return attr.HasAdapter;
        }

        private static void AddDaoConstructor(Type type)
        {
            // The key is the concrete DAO type, so GetDao<T> succeeds only when T is exactly that
            // class, not an interface or a base class.
            DaoConstructors.Add(type, GetConstructorInfo(type));
        }

        private static void AddAdapterConstructor(Assembly cmdb, string name)
        {
            // For className Foo this builds
            // "<CmdbBase.Namespace>.Adapter.FooTableAdapters.TBL_FooTableAdapter", with the name
            // used twice.
            Type cmdbType = cmdb.GetType(string.Format("{0}.Adapter.{1}TableAdapters.TBL_{1}TableAdapter",
                CmdbBase.Namespace, name));
            // If no type has that name, GetType returns null and Add throws ArgumentNullException
            // during static construction.
            AdapterConstructors.Add(cmdbType, GetConstructorInfo(cmdbType));
        }

        private static ConstructorInfo GetConstructorInfo(Type type)
        {
            // Finds an instance constructor of any visibility that takes exactly one Transaction
            // parameter. It returns null when there is no such constructor.
            return type.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                null, new Type[] { typeof(Transaction) }, null);
        }
        #endregion

        #region -- Transaction起動時にマルチスレッドに対応する為OBJECTをロックするよう対応 --

        /// <summary>
        /// コンストラクタ(他のところから呼び出せないように)
        /// </summary>
        /// <param name="conn">DBコネクション</param>
        /// <param name="DBConnectionPool">DBのコネクションプール指定</param>
        private readonly Dictionary<Type, WeakReference> components = new Dictionary<Type, WeakReference>();
        /// <summary>
        /// Any failure other than a thread abort is wrapped in a DataAccessException, with the
        /// original exception kept as the inner exception.
        /// </summary>
        internal Transaction(SqlConnection conn, DBConnectionPool dbPool)
        {
            try
            {
                // DBの接続情報
                m_DBConnectionPool = dbPool;

                // DBコネクション生成
                m_DbConnection = conn;

                // Transactionを開く
                m_DbTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);

                // プール種別ごとにロックしてカウントアップ
                if (m_DBConnectionPool == DBConnectionPool.Default)
                {
                    // Each counter has its own lock, so Begin and End updates do not block each
                    // other. Pools other than Default and Maintenance are not counted.
                    lock (lockDefaultBegin)
                    {
                        // Countup receives the current value along with the lock name and the
                        // method name, and its result replaces the counter while the lock is held.
                        m_BeginDefaultCount = Utility.Countup(m_BeginDefaultCount,
                                                              "lockDefaultBegin",
                                                              Utility.GetMethodName());
                    }
                }
                else if (m_DBConnectionPool == DBConnectionPool.Maintenance)
                {
                    // Maintenanceプールの場合ロックする
                    lock (lockMaintenanceBegin)
                    {
                        m_BeginMaintenanceCount = Utility.Countup(m_BeginMaintenanceCount,
                                                                  "lockMaintenanceBegin",
                                                                  Utility.GetMethodName());
                    }
                }

                // スタックトレースから呼び出し元情報を取得(下でも使う)
                m_CallMethod = Utility.GetFullMethodName(3);

                // Begin成功なら、開始時間記録
                m_BeginDate = DateTime.Now;
            }
            catch (ThreadAbortException)
            {
                // The abort can arrive before the connection field is assigned, which is why the
                // null check is needed. Disposing the connection also ends the transaction that
                // was just started.
                if (DbConnection != null)
                {
                    DbConnection.Dispose();
                }
                LogWriter.Error(Utility.GetCallerMethodName(),
                                Utility.GetMethodName(),
                                "ThreadAbortException");
                // A ThreadAbortException is raised again at the end of the catch block in any
                // case. The explicit rethrow keeps the flow obvious.
                throw; // 処理中に操作を終了した場合スローする
            }
            catch (Exception ex)
            {
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ex.Message,
                    ex
                );
            }
        }
        #endregion

        /// <summary>
        /// コミット
        /// </summary>
        public void Commit()
        {
            // Throws a DataAccessException if the transaction was already committed or rolled
            // back, so a second Commit fails instead of reaching SqlTransaction.
            CheckValidity();

            try
            {
                // If Commit throws, Close is skipped and the connection stays open until Dispose.
                DbTransaction.Commit();
                Close();
            }
            catch (ThreadAbortException)
            {
                if (DbConnection != null)
                {
                    DbConnection.Dispose();
                }
                LogWriter.Error(Utility.GetCallerMethodName(),
                                Utility.GetMethodName(),
                                "ThreadAbortException");
                throw; // 処理中に操作を終了した場合スローする
            }
            catch (Exception ex)
            {
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ex.Message,
                    ex
                );
            }
        }

        /// <summary>
        /// ロールバック
        /// </summary>
        public void Rollback()
        {
            CheckValidity();

            try
            {
                // Mirrors Commit. A successful rollback closes the connection, after which IsValid
                // returns false.
                DbTransaction.Rollback();
                Close();
            }
            catch (ThreadAbortException)
            {
                if (DbConnection != null)
                {
                    DbConnection.Dispose();
                }
                LogWriter.Error(Utility.GetCallerMethodName(),
                                Utility.GetMethodName(),
                                "ThreadAbortException");
                throw; // 処理中に操作を終了した場合スローする
            }
            catch (Exception ex)
            {
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ex.Message,
                    ex
                );
            }
        }

        /// <summary>
        /// データアクセスコンポーネント取得
        /// </summary>
        /// <typeparam name="T">欲しいデータアクセスコンポーネント</typeparam>
        /// <returns>データアクセスコンポーネント</returns>
        public T GetDao<T>()
        {
            // A new DAO is built on every call and never cached. When T is not a registered DAO
            // type, default(T) is returned, which is null for classes.
            CheckValidity();

            ConstructorInfo info;
            if (DaoConstructors.TryGetValue(typeof(T), out info))
            {
                return (T)info.Invoke(new object[] { this });
            }
            return default(T);
        }

        /// <summary>
        /// CMDBのアダプタ取得
        /// </summary>
        /// <typeparam name="T">アダプタクラス</typeparam>
        /// <returns>アダプタ</returns>
        internal T GetAdapter<T>() where T : Component
        {
            // Adapters are cached per type through weak references. The same adapter is reused
            // while it is still reachable, and a new one is built once the garbage collector has
            // reclaimed it.
            CheckValidity();

            WeakReference weakRef;
            Component instance = null;
            if (components.TryGetValue(typeof(T), out weakRef))
            {
                instance = weakRef.Target as Component;
            }

            if (instance == null)
            {
                ConstructorInfo info;
                if (AdapterConstructors.TryGetValue(typeof(T), out info))
                {
                    // The constructor receives this Transaction, so the adapter can work on the
                    // same connection and transaction.
                    instance = (T)info.Invoke(new object[] { this });
                }
                else
                {
                    // An unregistered type yields null. A weak reference to null is cached, so the
                    // next call looks the type up again.
                    instance = default(T);
                }
                components[typeof(T)] = new WeakReference(instance);

            }
            // The cast through object is needed because C# does not allow a direct cast from
            // Component to a generic T.
            return (T)(object)instance;
        }

        public void Dispose()
        {
            try
            {
                // Only adapters that are still alive are disposed; collected ones are skipped.
                foreach (var component in components)
                {
                    var target = component.Value.Target as Component;
                    if (target != null)
                    {
                        target.Dispose();
                    }
                }
                components.Clear();

                // Disposing the connection also rolls back any transaction that was neither
                // committed nor rolled back.
                DbConnection.Dispose();

                // ログ出力
                var sec = (DateTime.Now - m_BeginDate).TotalSeconds;
                // For example, beginning at 10:00:00.000 and disposing at 10:00:02.500 gives 2.5
                // seconds. With a setting of 2, this logs KeepTime=2.500sec.
                if (sec > Settings.Default.LoggedTransactionTime)
                {
                    LogWriter.Warning(Utility.GetMethodName(),
                        string.Format(@"[Caller={0}, DBConnectionPool={1}, KeepTime={2:F3}sec]", 
                            m_CallMethod, 
                            DBConnectionPool.ToString(), 
                            sec));
                }

                // 呼び出しカウントをアップ
                if (m_DBConnectionPool == DBConnectionPool.Default)
                {
                    // The end counters move only when Dispose gets this far. An exception earlier
                    // in Dispose leaves them unchanged.
                    lock (lockDefaultEnd)
                    {
                        m_EndDefaultCount = Utility.Countup(m_EndDefaultCount, "lockDefaultEnd", Utility.GetMethodName());
                    }
                }
                else if (m_DBConnectionPool == DBConnectionPool.Maintenance)
                {
                    // Maintenanceを使う場合
                    lock (lockMaintenanceEnd)
                    {
                        m_EndMaintenanceCount = Utility.Countup(m_EndMaintenanceCount, "lockMaintenanceEnd", Utility.GetMethodName());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during cleanup, including one from an adapter's Dispose, is rethrown
                // as a DataAccessException.
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ex.Message,
                    ex
                );
            }
        }

        /// <summary>
        /// トランザクションが現在有効かを返します。
        /// </summary>
        /// <returns>True: トランザクションが有効 False: トランザクションが無効</returns>
        public bool IsValid()
        {
            // コミット・ロールバック後はConnectionがnullになる
            if (m_DbTransaction.Connection != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// クローズ
        /// </summary>
        private void Close()
        {
            // The connection is closed, not disposed, so that Dispose can still release it later,
            // and a connection that is already closed is left untouched.
            try
            {
                // Open中の場合のみ
                if (DbConnection.State == ConnectionState.Open)
                {
                    DbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    ex.Message,
                    ex
                );
            }
        }
        
        /// <summary>
        /// トランザクションが終了している場合の例外
        /// </summary> 
        internal void CheckValidity()
        {
            // Called at the start of Commit, Rollback, GetDao and GetAdapter, but not by the two
            // model-based getters.
            if (IsValid() == false)
            {
                throw new DataAccessException(
                    Utility.GetMethodName(),
                    Resource.IDM_INVALID_TRANSACTION
                );
            }
        }

        /// <summary>
        /// 指定データモデルに従ったデータアクセスコンポーネント取得
        /// </summary>
        /// <typeparam name="T">欲しいデータアクセスコンポーネントのモデル</typeparam>
        /// <returns>データアクセスコンポーネント</returns>
        public IDaoBase<T> GetDaoFromModel<T>() where T : IExtendedParameters
        {
            Type type;
            ConstructorInfo info = null;
            // The lookup takes two steps, from model type to DAO type and then from DAO type to
            // constructor. A miss at either step returns null.
            if (ElementTypes.TryGetValue(typeof(T), out type))
            {
                if (DaoConstructors.TryGetValue(type, out info))
                {
                    return (IDaoBase<T>)info.Invoke(new object[] { this });
                }
            }
            return null;
        }

        /// <summary>
        /// 指定データモデルに従ったデータアクセスコンポーネント取得
        /// </summary>
        /// <typeparam name="T">欲しいデータアクセスコンポーネントのモデル</typeparam>
        /// <returns>データアクセスコンポーネント</returns>
        public IReloadable<T> GetReloadableDaoFromModel<T>() where T : IExtendedParameters
        {
            Type type;
            ConstructorInfo info = null;
            if (ElementTypes.TryGetValue(typeof(T), out type))
            {
                if (DaoConstructors.TryGetValue(type, out info))
                {
                    var dao = info.Invoke(new object[] { this });
                    // The DAO is built before its type is checked. If it does not implement
                    // IReloadable<T>, it is discarded and null is returned.
                    if (dao is IReloadable<T>)
                    {
                        return dao as IReloadable<T>;
                    }
                }
            }
            return null;
        }
    }
}
