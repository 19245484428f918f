/*
 * Lists the server dependencies of one dependency setting, limited to hosts the caller can see.
 * InvokeImpl reads every dependency stored for the setting id and gets the group and host tree
 * from the EnumerateGroupAndHost operation. It flattens that tree into its host nodes and keeps
 * only dependencies whose source and destination are both among those hosts, setting their node
 * paths on the way. The result is empty when either list is empty. The path assignment changes the
 * dependency objects read from the DAO in place.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ServerDependencyDao = ZenvoNor.ConfigurationManagement.Dao.ServerDependency;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のサーバ情報を列挙するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class EnumerateServerDependency : OperationContract<IEnumerable<ServerDependency>>
    {
        /// <summary>
        /// Key for the setting id that the constructor boxes and InvokeImpl unboxes with a Guid
        /// cast.
        /// </summary>
        private const string KEY_DEPENDENCYSETTING = "dependencySettingId";

        ///
        /// <summary>
        /// The authority.
        /// </summary>
        ///
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateServerDependency class.
        /// </summary>
        ///
        /// <param name="dependencySettingId">
        /// Identifier for the dependency setting.
        /// </param>
        ///
        public EnumerateServerDependency(Guid dependencySettingId)
        {
            ParameterList[KEY_DEPENDENCYSETTING] = dependencySettingId;
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// An IEnumerable&lt;ServerDependency&gt;
        /// </returns>
        ///
        protected override IEnumerable<ServerDependency> InvokeImpl()
        {
            // 依存関係Listの取得
            List<ServerDependency> dependencyList = this.GetServerDependencyList((Guid)ParameterList[KEY_DEPENDENCYSETTING]);

            // ユーザが参照可能なサーバのみリスト化
            List<TALTANORNode> canAccessNodeList = this.EnumrateAccessibleHost();

            // 依存関係ListとサーバListで再作成
            if (dependencyList.Count <= 0 || canAccessNodeList.Count <= 0)
            {
                // With no dependencies or no visible hosts no pair can match, so the matching loop
                // is skipped.
                return new List<ServerDependency>();
            }

            return this.GetCanAccessDependency(dependencyList, canAccessNodeList);
        }

        /// <summary>
        /// 依存関係Listの取得
        /// </summary>
        /// <param name="dependencySettingId">dependencySettingId</param>
        /// <returns>依存関係List</returns>
        private List<ServerDependency> GetServerDependencyList(Guid dependencySettingId)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The DAO's Enumerate takes a DependencySetting, so a new one is built that
                // carries only the requested identifier.
                var setting = new DependencySetting();
                setting.Identifier = dependencySettingId;
                return new List<ServerDependency>(transaction.GetDao<ServerDependencyDao>().Enumerate(setting));
            }
        }

        /// <summary>
        /// ユーザが参照可能なサーバのみをリスト化する
        /// </summary>
        /// <returns>サーバリスト</returns>
        private List<TALTANORNode> EnumrateAccessibleHost()
        {
            var groupAndMachine = new EnumerateGroupAndHost();
            // The nested operation's result is the only source of hosts that count as visible; a
            // dependency pointing at any host outside it is dropped.
            var elements = groupAndMachine.Invoke();
            // Runs over the whole returned tree before the walk below picks out host nodes, whose
            // NodePath is later copied into each matched dependency.
            TALTANORNode.GenerateNodeFullPath(elements);

            List<TALTANORNode> returnValue = new List<TALTANORNode>();

            elements.ForEach(node =>
            {
                // Each top-level element starts its own depth-first walk. The list passed by ref
                // collects hosts from every root in walk order.
                this.EnumrateHostNode(node, ref returnValue);
            });

            return returnValue;
        }

        /// <summary>
        /// リスト化されたサーバの中から、サーバのみをリスト化する
        /// </summary>
        /// <param name="node">サーバノード</param>
        /// <param name="hostList">サーバリスト</param>
        private void EnumrateHostNode(TALTANORNode node, ref List<TALTANORNode> hostList)
        {
            // The tree is walked depth-first. Only host (ServerDefinition) nodes are kept, but the children of
            // every node are still visited.
            if (node.NodeType == NodeType.ServerDefinition)
            {
                hostList.Add(node);
            }

            foreach (var child in node.ChildNodes)
            {
                this.EnumrateHostNode(child, ref hostList);
            }
        }

        /// <summary>
        /// 依存関係Listとサーバリストを比較し、
        /// ServerDependencyリストを作成する
        /// </summary>
        /// <param name="dependencyList">依存関係List</param>
        /// <param name="nodeList">サーバリスト</param>
        /// <returns>ServerDependencyリスト</returns>
        private List<ServerDependency> GetCanAccessDependency(List<ServerDependency> dependencyList, List<TALTANORNode> nodeList)
        {
            var returnValue = new List<ServerDependency>();

            foreach (var dependency in dependencyList)
            {
                // Find scans the list and returns the first node whose Identifier matches. Each
                // dependency costs up to two scans, so 50 dependencies and 200 hosts take up to
                // 20,000 comparisons.
                var source = nodeList.Find(node => dependency.SourceId == node.Identifier);
                if (source != null)
                {
                    // The destination is looked up only when the source was found. A dependency
                    // missing either end is left out without any error.
                    var destination = nodeList.Find(node => dependency.DestinationId == node.Identifier);
                    if (destination != null)
                    {
                        // Paths are written onto the same objects the DAO returned, and those
                        // objects are then returned.
                        dependency.SourcePath = source.NodePath;
                        dependency.DestinationPath = destination.NodePath;
                        returnValue.Add(dependency);
                    }
                }
            }

            return returnValue;
        }
    }
}
