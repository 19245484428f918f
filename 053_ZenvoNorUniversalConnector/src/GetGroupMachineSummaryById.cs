/*
 * Builds a machine summary for a node ID that may belong to a server group, a physical group or a
 * manager. Each kind is tried in that order within one transaction. The first one found decides
 * which BatchCollector method collects the summary.
 */
using System;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// グループサマリー情報取得処理
    /// </summary>
    internal class GetGroupMachineSummaryById : OperationContract<Model.GroupMachineSummary>
    {
        /// <summary>一覧情報取得ノードID</summary>
        private Guid NodeId;

        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nodeId">グループID</param>
        public GetGroupMachineSummaryById(Guid nodeId)
            : base()
        {
            // 一覧情報取得対象のNodeId
            NodeId = nodeId;
        }

        /// <summary>
        /// 処理実施本体
        /// </summary>
        /// <returns>
        /// 一覧情報
        /// </returns>
        protected override Model.GroupMachineSummary InvokeImpl()
        {
            // トランザクション開始
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // 対象の情報取得
                ServerGroup daoSg = tx.GetDao<ServerGroup>();
                Model.ServerGroup server = daoSg.Read(NodeId);
                // Server groups are checked first, so an ID found here never reaches the physical
                // group or manager lookups.
                if (server != null)
                {
                    BatchCollector daoBc = tx.GetDao<BatchCollector>();
                    return daoBc.CollectSummaryServerGroup(server);
                }

                PhysicalGroup dao = tx.GetDao<PhysicalGroup>();
                Model.PhysicalGroup phg = dao.Read(NodeId);
                if (phg != null)
                {
                    BatchCollector daoBc = tx.GetDao<BatchCollector>();
                    return daoBc.CollectSummaryPhysicalGroup(phg);
                }

                // A manager is the last fallback before the empty result.
                Manager mgr = tx.GetDao<Manager>();
                Model.Manager m = mgr.Read(NodeId);
                if (m != null)
                {
                    BatchCollector daoBc = tx.GetDao<BatchCollector>();
                    return daoBc.CollectSummaryManager(m);
                }
            }

            // An ID that matches none of the three gives an empty GroupMachineSummary, not null,
            // so callers cannot detect an unknown ID with a null check.
            return new Model.GroupMachineSummary();
        }
    }
}
