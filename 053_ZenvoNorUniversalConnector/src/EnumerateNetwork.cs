/*
 * Lists the networks available to a server group or resource pool. The search is handed to
 * NetworkUtility inside one CMDB transaction, and the results are copied into a list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// 指定対象で利用可能なネットワークを列挙します。
    /// </summary>
    internal class EnumerateNetwork : OperationContract<IEnumerable<Model.Network>> {
        private ElementType targetType;

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        /// <summary>
        /// Returns the name captured from Utility.GetMethodName(2) in the constructor instead of a
        /// fixed string.
        /// </summary>
        protected override string Name {
            get {
                return apiName;
            }
        }

        private Guid targetId = Guid.Empty;
        private string apiName = string.Empty;

        public EnumerateNetwork(ElementType type, Guid targetId) {
            this.targetId = targetId;
            targetType = type;
            apiName = Utility.GetMethodName(2);
        }

        /// <summary>
        /// Throws ArgumentException for any target type other than ServerGroup or ResourcePool.
        /// </summary>
        protected override void ValidateParameter() {
            if (targetType != ElementType.ServerGroup && targetType != ElementType.ResourcePool && targetType != ElementType.ResourcePool) {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "TargetType"));
            }
        }

        protected override IEnumerable<Model.Network> InvokeImpl() {
            List<Model.Network> networks = new List<Model.Network>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                // Results are copied while the session is open, so nothing is read after the
                // transaction is disposed.
                foreach (Model.Network network in NetworkUtility.EnumerateAvailableNetworkByTragetId(session, targetType, targetId)) {
                    networks.Add(network);
                }
            }
            return networks;
        }
    }
}
