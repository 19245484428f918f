/*
 * Reads a resource pool by ID and decides which pool record to hand back. A pool with an owner
 * group is replaced by the pool from a GetResourcePoolSummary run for that group. A pool without
 * an owner is replaced by the first key that GetSubResourcePool yields for it. The ID travels from
 * the constructor to InvokeImpl through ParameterList. All DAO reads share one transaction, which
 * the using block disposes on every return path, including the early ones.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ModelDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプール情報取得処理
    /// </summary>
    internal class GetResourcePoolCompound : ResourcePoolMonitoringOperation<ResourcePoolCompound>
    {
        /// <summary>
        /// CallTcpServer実行時のパラメタのキー
        /// リソースプールID
        /// </summary>
        private const string KEY_RESOURCEPOOL_ID = "resourcePoolCompoundId";

        /// <summary>
        /// コンストラクタ - CallTcpServerの実行
        /// </summary>
        /// <param name="resourcePoolCompoundId">情報取得対象のリソースプールのID</param>
        public GetResourcePoolCompound(Guid resourcePoolCompoundId)
            : base()
        {
            ParameterList[GetResourcePoolCompound.KEY_RESOURCEPOOL_ID] 
                = resourcePoolCompoundId;
        }

        /// <summary>
        /// リソースプールの情報を取得
        /// </summary>
        /// <returns>リソースプールの情報</returns>
        protected override ResourcePoolCompound InvokeImpl()
        {
            // This stays null when the summary operation returns null, so the caller receives null
            // in that case.
            ResourcePoolCompound distResourcePoolCompound = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var daoResourcePoolCompound 
                    = transaction.GetDao<ModelDao.ResourcePoolCompound>();

                var currentResourcePoolCompound = daoResourcePoolCompound
                    .Read((Guid)ParameterList[GetResourcePoolCompound.KEY_RESOURCEPOOL_ID]);

                if (currentResourcePoolCompound == null)
                {
                    Logger.DebugLogging(DLevel.INFORMATION, string.Format(
                        "Not found resource pool. ID={0}"
                        , ParameterList[GetResourcePoolCompound.KEY_RESOURCEPOOL_ID]));
                    return null;
                }

                // Guid.Empty as OwnerId marks a pool with no owning group and sends control to the
                // sub-pool branch below.
                if(!object.Equals(Guid.Empty, currentResourcePoolCompound.OwnerId))
                {
                    var daoServerGroup = transaction.GetDao<ModelDao.ServerGroup>();
                    var group = daoServerGroup.Read(currentResourcePoolCompound.OwnerId);
                    if(group == null)
                    {
                        Logger.DebugLogging(DLevel.WARNING, string.Format(
                            "Can not get group. ID={0}", currentResourcePoolCompound.OwnerId));
                        // When the owner group cannot be read, the pool as read from the store is
                        // returned unchanged. The other failure paths return null instead.
                        return currentResourcePoolCompound;
                    }

                    var getResourcePoolSummary = new GetResourcePoolSummary(group.Identifier, true);
                    ResourcePoolSummary ret = getResourcePoolSummary.Invoke();
                    distResourcePoolCompound = 
                        ret == null ? null : ret.ResourcePoolCompound;
                }
                else
                {
                    var getSubResourcePool = new GetSubResourcePool(currentResourcePoolCompound.Identifier);
                    // Only the first pair is used. If the enumeration is empty the variable stays
                    // null, and the method logs and returns null.
                    foreach (var pair in getSubResourcePool.Invoke())
                    {
                        distResourcePoolCompound = pair.Key;
                        break;
                    }
                    if (distResourcePoolCompound == null)
                    {
                        Logger.DebugLogging(DLevel.WARNING, string.Format(
                            "Can not get sub resource pool. ID={0}"
                            , currentResourcePoolCompound.Identifier));
                        return null;
                    }
                }
            }
            return distResourcePoolCompound;
        }
    }  // end of class
}
