using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using System;
using ZenvoNor.Model;

namespace WebConsole.Business
{
    /// <summary>
    /// 統合トポロジーマネージャーメソッド群
    /// </summary>
    public class IntegratedTopologyManager : AbstractManager, IIntegratedTopologyManager
    {
        /// <summary>
        /// 統合トポロジーの取得
        /// </summary>
        /// <param name="nodeId">ノードID</param>
        /// <param name="nodeType">ノードタイプ</param>
        /// <returns></returns>
        public IntegratedTopology GetIntegratedTopology(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            // Only FaultException and its typed FaultException<T> subclasses are wrapped.
            // Communication and timeout errors from the channel pass through unchanged.
            try
            {
                // The node type is forwarded as given, so the service decides how nodeId is
                // interpreted for each node type.
                return WcfClient.GetIntegratedTopology(nodeId, nodeType);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                // The fault is wrapped so callers in the console handle one exception type,
                // TALTANORException, for service-reported errors.
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポップアップトポロジの取得
        /// </summary>
        /// <param name="nodeId">ノードID</param>
        /// <param name="nodeType">ルートノードタイプ</param>
        /// <returns></returns>
        public PopupTopology GetPopupTopology(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            try {
                // The same fault handling as GetIntegratedTopology applies, with the same nodeId
                // and nodeType pairing.
                return WcfClient.GetPopupTopology(nodeId, nodeType);
            }
            catch (System.ServiceModel.FaultException fe) {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// WCF経由で、マシンのサマリー情報を取得する.
        /// </summary>
        /// <param name="nodeId">ノードID</param>
        /// <returns></returns>
        public GroupMachineSummary GetMachineSummaryById(Guid nodeId)
        {
            try {
                // The summary comes from the group-machine query, so nodeId is passed to a call
                // keyed by group machine.
                return WcfClient.GetGroupMachineSummaryById(nodeId);
            }
            catch (System.ServiceModel.FaultException fe) {
                throw new TALTANORException(fe);
            }
        }
    }
}
