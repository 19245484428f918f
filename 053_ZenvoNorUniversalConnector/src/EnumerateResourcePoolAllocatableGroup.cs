/*
 * Lists the groups a resource pool compound can be assigned to, after checking that the compound
 * exists.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateResourcePoolAllocatableGroup : OperationContract<IEnumerable<Model.ServerGroup>>
    {
        private const string resourcePoolCompoundIdParamKey = "resourcePoolCompoundId";

        /// <summary>
        /// InvokeImpl reads the id from this field; the same value is also stored in ParameterList
        /// under resourcePoolCompoundIdParamKey.
        /// </summary>
        private Guid rpcId;

        /// <summary>
        /// 操作を行うために必要な権限を取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// クラスの新しいインスタンスを初期化する。
        /// </summary>
        public EnumerateResourcePoolAllocatableGroup(Guid rpcId)
        {
            ParameterList[resourcePoolCompoundIdParamKey] = rpcId;
            this.rpcId = rpcId;
        }

        protected override IEnumerable<Model.ServerGroup> InvokeImpl()
        {
            using(Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup gDao = t.GetDao<Dao.ServerGroup>();
                Dao.ResourcePoolCompound rpcDao = t.GetDao<Dao.ResourcePoolCompound>();
                Model.ResourcePoolCompound rpc = rpcDao.Read(this.rpcId);
                if (rpc == null)
                {
                    // A missing compound is reported as an ArgumentException naming ResourcePool
                    // instead of yielding an empty result.
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));
                }

                // Choosing the candidates is left to ResourcePoolUtility, which receives the
                // compound and both DAOs from this transaction.
                return ResourcePoolUtility.GetAssignCandidateGroups(rpc, rpcDao, gDao);
            }
        }
    }
}
