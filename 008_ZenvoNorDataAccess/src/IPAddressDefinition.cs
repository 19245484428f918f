/*
 * Reads IP address definitions from the configuration store, for a server definition or for a
 * running machine, either as a full list or as the single monitoring address used for snmptrap.
 * Every public method puts its work in a lambda passed to the inherited TryInvoke, then casts the
 * object that comes back with `as`, so a mismatched return type would arrive as null rather than
 * as an invalid cast. Each lambda checks its argument first, then opens a transaction from
 * Cmdb.Default and gets the IP address DAO from it. The result is returned after the transaction
 * is disposed, and nothing is committed because these methods only read.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using System.Globalization;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    /// <summary>
    /// IP FW関連モデルの入出力クラスです。
    /// </summary>
    public class IPAddressDefinition : DataAccessBase<IpAddressDefinition, IpAddressDefinitionCollection>
    {
        #region メソッド

        #region Enumerate

        /// <summary>
        /// IP 一覧を取得し、返送します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義モデル</param>
        /// <returns>IP 一覧</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static IpAddressDefinitionCollection Enumerate(Model.ServerDefinition serverDefinition)
        {
            // The argument checks run inside the lambda, so the argument exceptions are raised
            // from within TryInvoke, not before it is called.
            return TryInvoke(() =>
            {
                if (null == serverDefinition)
                {
                    throw new System.ArgumentNullException("serverDefinition");
                }

                // A definition that is not null but has Guid.Empty as its Identifier is rejected
                // with an ArgumentException whose text is Resource.NOT_APPOINT_IDENTIFIER filled
                // with the path "serverDefinition.Identifier".
                if (serverDefinition.Identifier == Guid.Empty)
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_APPOINT_IDENTIFIER, "serverDefinition.Identifier"));
                }

                IpAddressDefinitionCollection result = new IpAddressDefinitionCollection();

                // The DAO is obtained from this transaction, so it is only used while the using
                // block keeps the transaction open.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                    // Items are copied into a new collection inside the using block, so the DAO
                    // result is fully enumerated before the transaction is disposed; if the DAO
                    // yields nothing, the caller gets an empty collection, not null.
                    foreach (var ip in dao.Enumerate(serverDefinition))
                    {
                        result.Add(ip);
                    }
                }

                return result;
            })
            as IpAddressDefinitionCollection;
        }

        #endregion

        #region Read

        /// <summary>
        /// IP を取得し、返却します。
        /// </summary>
        /// <param name="targetId">IP 定義 Id</param>
        /// <returns>IP</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static IpAddressDefinition Read(Guid targetId)
        {
            return TryInvoke(() =>
            {
                // An empty Guid is reported as an ArgumentNullException named "targetId", not as
                // the ArgumentException that the model-based overloads raise for an empty
                // Identifier.
                if (targetId == Guid.Empty)
                {
                    throw new ArgumentNullException("targetId");
                }

                IpAddressDefinition result = new IpAddressDefinition();
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                    // The instance created above is replaced by whatever the DAO returns, so the
                    // caller gets the DAO result unchanged, including null if the DAO returns
                    // null.
                    result = dao.Read(targetId);
                }

                return result;
            })
            as IpAddressDefinition;
        }

        #endregion

        #region GetMonitoring

        /// <summary>
        /// サーバ定義のsnmptrap用の監視IPを取得します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義モデル</param>
        /// <returns>サーバ定義のsnmptrap用に紐づけられている監視IP</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static IpAddressDefinition GetMonitoring(Model.ServerDefinition serverDefinition)
        {
            // The argument checks match the server-definition Enumerate: null gives
            // ArgumentNullException, and an empty Identifier gives ArgumentException.
            return TryInvoke(() =>
            {
                if (null == serverDefinition)
                {
                    throw new System.ArgumentNullException("serverDefinition");
                }

                if (serverDefinition.Identifier == Guid.Empty)
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_APPOINT_IDENTIFIER, "serverDefinition.Identifier"));
                }

                IpAddressDefinition result = new IpAddressDefinition();

                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                    // The DAO's monitoring address for this server definition replaces the
                    // placeholder instance created above.
                    result = dao.GetMonitoring(serverDefinition);
                }

                return result;
            })
            as IpAddressDefinition;
        }

        #endregion

        #region Enumerate

        /// <summary>
        /// IP 一覧を取得し、返送します。
        /// </summary>
        /// <param name="machine">マシンモデル</param>
        /// <returns>IP 一覧</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static IpAddressDefinitionCollection Enumerate(Model.Machine machine)
        {
            return TryInvoke(() =>
            {
                if (null == machine)
                {
                    throw new System.ArgumentNullException("machine");
                }

                if (machine.Identifier == Guid.Empty)
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }

                // The machine overloads add a third check after null and Guid.Empty: if
                // Machine.IsRunning returns false, the call fails with an ArgumentException built
                // from Resource.NOT_RUNNING and machine.Name.
                if (false == Machine.IsRunning(machine))
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_RUNNING, machine.Name));
                }

                IpAddressDefinitionCollection result = new IpAddressDefinitionCollection();

                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    // The machine is first resolved to its server definition through a second DAO
                    // from the same transaction, and the IP DAO then enumerates by that
                    // definition.
                    var serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                    var nicDefinition = serverDefinitionDao.Read(machine);

                    var dao = transaction.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                    // Both DAO calls share one transaction, so looking up the definition and
                    // listing its addresses both happen while that single transaction is open.
                    foreach (var ip in dao.Enumerate(nicDefinition))
                    {
                        result.Add(ip);
                    }
                }

                return result;
            })
            as IpAddressDefinitionCollection;
        }

        #endregion

        #region GetMonitoring

        /// <summary>
        /// マシンのsnmptrap用の監視IPを取得します。
        /// </summary>
        /// <param name="machine">マシンモデル</param>
        /// <returns>マシンのsnmptrap用に紐づけられている監視IP</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static IpAddressDefinition GetMonitoring(Model.Machine machine)
        {
            return TryInvoke(() =>
            {
                if (null == machine)
                {
                    throw new System.ArgumentNullException("machine");
                }

                if (machine.Identifier == Guid.Empty)
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }

                if (false == Machine.IsRunning(machine))
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NOT_RUNNING, machine.Name));
                }

                // The server-definition overload starts from a new instance, but this one starts
                // from null, so the early return below hands back null.
                IpAddressDefinition result = null;

                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                    var nicDefinition = serverDefinitionDao.Read(machine);

                    // If the machine has no server definition, null is returned from inside the
                    // using block. The transaction is still disposed on the way out, and the IP
                    // DAO is never requested.
                    if (nicDefinition == null)
                    {
                        return result;
                    }

                    var dao = transaction.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                    result = dao.GetMonitoring(nicDefinition);
                }

                return result;
            })
            as IpAddressDefinition;
        }

        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// IPAddressDefinition クラスの新しいインスタンスを初期化します。
        /// </summary>
        public IPAddressDefinition()
            : base()
        {
        }

        #endregion
    }
}
