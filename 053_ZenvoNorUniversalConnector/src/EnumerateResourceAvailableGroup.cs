/*
 * Returns the tenant groups reported by the server group DAO, copied into a new list so the
 * sequence is fully read while the transaction is still open.
 */
using System.Collections.Generic;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 使用可能なグループを列挙するクラス
    /// </summary>
    internal class EnumerateResourceAvailableGroup : OperationContract<IEnumerable<ZenvoNor.Model.ServerGroup>>
    {
        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateResourceAvailableGroup()
        {
        }

        #endregion Constructor

        #region InvokeImpl

        /// <summary>
        /// すべてのグループを列挙する
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ZenvoNor.Model.ServerGroup> InvokeImpl()
        {
            // The list is returned even when nothing is added, so callers get an empty list rather
            // than null.
            List<ZenvoNor.Model.ServerGroup> list = new List<ZenvoNor.Model.ServerGroup>();
            using (C.Transaction t = C.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                
                // EnumerateTenantGroup is consumed inside the using block; the caller receives
                // this List, not the DAO's sequence.
                foreach (ZenvoNor.Model.ServerGroup group in dao.EnumerateTenantGroup())
                {
                    list.Add(group);
                }
            }

            return list;
        }
        #endregion InvokeImpl
    }
}
