/*
 * Reads load balancer groups from the configuration store, either one group by Guid or all groups
 * of a server group. Both methods follow the same pattern: they check arguments inside a lambda
 * run by the inherited TryInvoke, read through a DAO from a Cmdb.Default transaction that is never
 * committed, and cast the returned object back with `as`.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// ロードバランサーグループモデルの入出力のためのクラスです。
    /// </summary>
    public class LoadBalancerGroup : DataAccessBase<Model.LoadBalancerGroup, LoadBalancerGroupCollection>
    {
        #region メソッド

        #region Read

        /// <summary>
        /// ロードバランサーグループを取得し、返送します。
        /// </summary>
        /// <param name="id">ロードバランサーグループ Id</param>
        /// <returns>ロードバランサーグループのインスタンス</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static Model.LoadBalancerGroup Read(Guid id)
        {
            return TryInvoke(() =>
            {
                // An empty Guid is reported as an ArgumentNullException named "id".
                if (id == Guid.Empty)
                {
                    throw new System.ArgumentNullException("id");
                }

                Model.LoadBalancerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.LoadBalancerGroup>();
                    // The DAO result is returned unchanged once the transaction is disposed;
                    // nothing is committed because nothing is written.
                    result = dao.Read(id);
                }

                return result;
            })
            as Model.LoadBalancerGroup;
        }

        #endregion

        #region Enumerate

        /// <summary>
        /// ロードバランサーグループの一覧を取得し、返送します。
        /// </summary>
        /// <param name="serverGroup">サーバーグループモデル</param>
        /// <returns>ロードバランサーグループの一覧</returns>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentNullException">
        /// 引数が null です。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static LoadBalancerGroupCollection Enumerate(Model.ServerGroup serverGroup)
        {
            return TryInvoke(() =>
            {
                // Only null is rejected here; the server group's identifier is not checked before
                // the DAO is queried.
                if (null == serverGroup)
                {
                    throw new System.ArgumentNullException("serverGroup");
                }

                LoadBalancerGroupCollection result = new LoadBalancerGroupCollection();

                using (ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.LoadBalancerGroup>();
                    // Groups are copied into a new collection while the transaction is still open,
                    // so the returned collection no longer depends on the transaction; if there
                    // are no matches, the collection is empty.
                    foreach (var balancerGroup in dao.Enumerate(serverGroup))
                    {
                        result.Add(balancerGroup);
                    }
                }

                return result;
            })
            as LoadBalancerGroupCollection;
        }
        #endregion
        #endregion
    }
}
