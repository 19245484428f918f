/*
 * Builds the tree of TALTANORNode objects the current logon user may see, starting from models
 * that subclasses supply. InvokeImpl resets the per-call role cache and calls
 * ConvertToTALTANORNode. That method opens one CMDB transaction, binds the protected DAOs, groups
 * the user's role relations by target resource, converts each top model, and walks its descendants
 * depth first through GetTALTANORNodesByModel. GetNodeOrder then decides for each child whether it
 * is shown, hidden, promoted to a top node, or passes its role up or down. Subclasses override
 * GetTopModels, EnumerateUnderModel and CreateTALTANORNode, which run inside that transaction and
 * may read the DAOs and role cache. Filtering by start id and DoPostProcessing come after the
 * whole tree is built.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
using PhysicalGroupRelationDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroupRelation;
using BatchCollectorDao = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using RoleDao = ZenvoNor.ConfigurationManagement.Dao.Role;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using RoleRelationDao = ZenvoNor.ConfigurationManagement.Dao.RoleRelation;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// SSCからのSSCNodeを扱う全てのOperationの親となる抽象クラスです。
    /// </summary>
    abstract class TALTANORNodeOperation : OperationContract<List<TALTANORNode>>
    {
        /// <summary>
        /// Role relations of the logon user keyed by TargetResourceId, with relations on the system
        /// target left out. Two relations on the same resource A end up as one entry A holding a
        /// list of two.
        /// </summary>
        protected Dictionary<Guid, List<RoleRelation>> UsersRoleRelationList { get; private set; }
        /// <summary>
        /// Set only to true, and only in ConvertToTALTANORNode when
        /// RoleUtility.IsCheckNecessaryUserInRole returns true; otherwise it keeps the default
        /// false.
        /// </summary>
        protected bool IsRoleCheck { get; private set; }

        /// <summary>
        /// The DAO properties are assigned from the transaction opened in ConvertToTALTANORNode, so
        /// subclass hooks may use them only while that transaction is open.
        /// </summary>
        protected MachineDao MachineDao { get; set; }
        protected ManagerDao ManagerDao { get; set; }
        protected ServerGroupDao GroupDao { get; set; }
        protected PhysicalGroupDao PhysicalDao { get; set; }
        protected PhysicalGroupRelationDao PhysicalRelationDao { get; set; }
        protected BatchCollectorDao GroupMachineSummaryDao { get; set; }
        protected RoleDao RoleDao { get; set; }
        protected ServerDefinitionDao HostDao { get; set; }
        /// <summary>
        /// Modelの開始ID
        /// </summary>
        private Guid startModelId = Guid.Empty;

        /// <summary>
        /// 特定のOperation(GetCritical, GetChildrenImageなど)用に存在している。
        /// </summary>
        public TALTANORNodeOperation() { }

        /// <summary>
        ///  startModelIdからのModelのみを返す。特定のOperation(GetGroupChildren, GetManagerChildren, GetMachineChildrenなど)用に存在している。
        /// </summary>
        /// <param name="startModelId"></param>
        public TALTANORNodeOperation(Guid startModelId)
        {
            // A non-empty id makes ConvertToTALTANORNode pass the finished list through
            // TALTANORNode.FilterNodeListByStartNode.
            this.startModelId = startModelId;
        }

        /// <summary>
        /// データベースからSSCNodeに必要な情報を取得し、TALTANORNodeの取得を行う。
        /// </summary>
        /// <returns>TALTANORNodeのリスト</returns>
        protected override List<TALTANORNode> InvokeImpl()
        {
            // Rebuilt on every invocation so relations loaded by an earlier call on the same
            // instance are not mixed in.
            UsersRoleRelationList = new Dictionary<Guid, List<RoleRelation>>();
            return ConvertToTALTANORNode();
        }

        /// <summary>
        /// TALTANORNodeの取得
        /// </summary>
        /// <returns>TALTANORNode</returns>
        private List<TALTANORNode> ConvertToTALTANORNode()
        {
            List<TALTANORNode> nodeList = new List<TALTANORNode>();
            // 現在のログオンユーザを取得
            UserAccount user = UserManagement.GetLogOnUser();
            List<object> handledModels;
            // CMDB
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // 各Daoの取得
                MachineDao = session.GetDao<MachineDao>();
                ManagerDao = session.GetDao<ManagerDao>();
                GroupDao = session.GetDao<ServerGroupDao>();
                PhysicalDao = session.GetDao<PhysicalGroupDao>();
                PhysicalRelationDao = session.GetDao<PhysicalGroupRelationDao>();
                GroupMachineSummaryDao = session.GetDao<BatchCollectorDao>();
                RoleDao = session.GetDao<RoleDao>();
                HostDao = session.GetDao<ServerDefinitionDao>();
                // 一度に大量の情報を取得するExtendedParameterは取得しない
                MachineDao.ExtendedParameterFlag = false;
                ManagerDao.ExtendedParameterFlag = false;
                GroupDao.ExtendedParameterFlag = false;
                PhysicalDao.ExtendedParameterFlag = false;
                GroupMachineSummaryDao.ExtendedParameterFlag = false;
                RoleDao.ExtendedParameterFlag = false;
                HostDao.ExtendedParameterFlag = false;
                // ユーザに紐づくロールリレーションを取得
                RoleRelationDao roleRelationDao = session.GetDao<RoleRelationDao>();
                // Relations are grouped by resource before any node is created, because
                // CreateTALTANORNode and the access checks run afterwards and may rely on the
                // cache being complete.
                foreach (RoleRelation roleRelation in roleRelationDao.Enumerate(user))
                {
                    // 組織は除外
                    if (roleRelation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID)
                    {
                        continue;
                    }
                    // テーブルのキャッシュ用のリストにロールを格納します。
                    if (UsersRoleRelationList.ContainsKey(roleRelation.TargetResourceId))
                    {
                        UsersRoleRelationList[roleRelation.TargetResourceId].Add(roleRelation);
                    }
                    else
                    {
                        UsersRoleRelationList.Add(roleRelation.TargetResourceId, new List<RoleRelation>() { roleRelation });
                    }
                }
                // ユーザがロールチェックが必要かどうかを取得します。「~直下以下」判定で使用するフラグです。
                if (RoleUtility.IsCheckNecessaryUserInRole(session, user))
                {
                    IsRoleCheck = true;
                }
                // Nodeの算出に必要なトップのModelを取得
                handledModels = GetTopModels(session);
                if (handledModels == null || handledModels.Count <= 0)
                {
                    return nodeList;
                }
                // 確認
                foreach (object model in handledModels)
                {
                    // Nodeに変換
                    TALTANORNode node = CreateTALTANORNode(session, model, null);
                    // NodeがnullでなくNodeの持つIdが空でなく、NoAccessTakeOverでないなら
                    if (node != null && node.Identifier != Guid.Empty && node.IsNoAccessTakeOver == false)
                    {
                        // Nodeにアクセスできないとき
                        if (CanAccess(node) == false)
                        {
                            // The node has been a privilege by the control by the manager, and the role has role for the member.
                            // 管理者との権利によって、ノードに権限が付与されているが、メンバーからロールに関して役割が付与されている。
                            // この場合、自分が管理者の時、権限が付与される。
                            if (ManagerUtility.IsVirtualManager(model as Manager))
                            {
                                node.IsRoleEffective = true;
                                nodeList.Add(node);     // Add on a list 登録
                            }
                            // It is hidden when it does not correspond to the top node or role carries over to the inheritance.
                            // それでもトップのノードに該当しない、ロールが継承へ引き継がれている場合は非表示
                            else if (node.IsRoleTakeOver == false && node.IsNoAccessTakeOver == false)
                            {
                                // Setting node to null still lets GetTALTANORNodesByModel run, and it
                                // is passed the null node. Children found under it are decided
                                // with no parent, so they either become top nodes or take over the
                                // node.
                                node = null;
                            }
                        }
                        else
                        {
                            nodeList.Add(node);         // Add on a list 登録
                        }
                        // Enumerateに移行
                        GetTALTANORNodesByModel(session, node, model, nodeList);
                    }
                }
                // 引数に取得した場合のみ
                if (startModelId != Guid.Empty)
                {
                    // The filter runs on the complete tree so that nodes promoted to top level
                    // while walking the tree are included.
                    nodeList = TALTANORNode.FilterNodeListByStartNode(nodeList, startModelId);
                }
            }
            // Post-processing runs after the transaction has been disposed, so overrides must not
            // use the DAOs here.
            DoPostProcessing(nodeList);
            return nodeList;
        }

        /// <summary>
        /// modelの配下のModelから再帰的に取得する
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="parentNode">親ノード</param>
        /// <param name="model">再帰的に取得するModel</param>
        /// <param name="nodeList">上位ノードのリスト</param>
        private void GetTALTANORNodesByModel(Transaction session, TALTANORNode parentNode, object model, List<TALTANORNode> nodeList)
        {
            // 下に存在するModelを取得
            List<object> models = EnumerateUnderModel(session, model);
            // Modelが無ければ終了
            if (models == null || models.Count <= 0)
            {
                // EnumerateUnderModel returns an empty list by default, so without an override the
                // recursion stops after the top models.
                return;
            }
            else
            {
                // 下に存在するModel数繰り返す
                foreach (object underModel in models)
                {
                    // NodeTypeにより操作を変更する。
                    TALTANORNode node = CreateTALTANORNode(session, underModel, parentNode);
                    // A child that is null or has an empty Identifier is skipped together with
                    // everything below it.
                    if (node != null && node.Identifier != Guid.Empty)
                    {
                        // どのノードの下に属するかを決める。
                        // Determine the node to belong. This node and what are you whether a node that can be accepted but cannot summarize.
                        // どのノードの下に属するか、上位のノードにぶら下がるか、上位を残しこのノードを上位とするか、ということを決める。
                        // 同時にどのノードが上位ノードなのかを決める。
                        TALTANORNode parent = null;
                        // parent becomes the node under which the children of underModel are
                        // placed in the recursive call at the end of the loop.
                        switch (GetNodeOrder(parentNode, node))
                        {
                            // The node and its whole subtree are skipped, because the loop
                            // continues before the recursive call.
                            case NodeOrder.HideIncludeUnderNode:
                                // 非表示で下部の情報を表示しない
                                continue;
                            case NodeOrder.Display:
                                // 表示
                                parentNode.ChildNodes.Add(node);
                                parent = node;
                                break;
                            case NodeOrder.Hide:
                                // 非表示で下部は表示する
                                parent = parentNode;
                                break;
                            case NodeOrder.BecomesTop:
                                // ノードを上位ノードにする。上位ノードのリストに追加する。
                                node.ParentId = Guid.Empty;
                                nodeList.Add(node);
                                parent = node;
                                break;
                            case NodeOrder.TakeOverNode:
                                // ノードの引き継ぎ。
                                node.ParentId = Guid.Empty;
                                parent = node;
                                break;
                            case NodeOrder.TakeOverRole:
                                // ロールの引き継ぎ。
                                // NoAccessEffective, IsNoAccessTakeOverは変更しない。
                                parentNode.IsRoleEffective = true;
                                parentNode.IsRoleTakeOver = true;
                                parent = parentNode;
                                break;
                            // GetNodeOrder never returns NoOrder, so this branch only guards
                            // against unhandled values.
                            default:
                                continue;
                        }
                        // Depth-first recursion: the full subtree of one child is built before the
                        // next sibling is converted.
                        GetTALTANORNodesByModel(session, parent, underModel, nodeList);
                    }
                }
            }
        }

        /// <summary>
        /// 親ノードとノードのアクセス権限からノードの状態を決める
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="node">ノード</param>
        /// <returns>ノードの状態</returns>
        private NodeOrder GetNodeOrder(TALTANORNode parentNode, TALTANORNode node)
        {
            // Checks run in a fixed order. An accessible child is shown under an accessible parent
            // and otherwise promoted, including when the parent is null. An inaccessible Manager
            // or no-access-takeover child hides its subtree. An inaccessible role-takeover child
            // becomes TakeOverNode without a parent and TakeOverRole with one. Any other
            // inaccessible child is hidden while its children are still evaluated.
            if (CanAccess(node))
            {
                // 親にもアクセスできれば通常表示、できなければ自身を上位ノードにする
                if (CanAccess(parentNode))
                {
                    return NodeOrder.Display;
                }
                return NodeOrder.BecomesTop;
            }
            if (node.NodeType == NodeType.Manager)
            {
                return NodeOrder.HideIncludeUnderNode;
            }
            if (node.IsNoAccessTakeOver)
            {
                return NodeOrder.HideIncludeUnderNode;
            }
            if (node.IsRoleTakeOver)
            {
                if (parentNode == null)
                {
                    return NodeOrder.TakeOverNode;
                }
                return NodeOrder.TakeOverRole;
            }
            return NodeOrder.Hide;
        }

        /// <summary>
        /// ノードの状態
        /// ※NodeOrderの値は数を固定しているので追加する時は注意！
        /// </summary>
        private enum NodeOrder : int
        {
            //未設定
            NoOrder = 0,
            // 通常表示
            Display = 1,
            // 非表示（配下ノードは表示される）
            Hide = 2,
            // 自身を上位ノードにして引き継ぐ
            BecomesTop = 3,
            // 自身よりも上位の次のノードで引き継ぐ
            TakeOverNode = 4,
            // 自身を含める以降の情報を引き継ぐ
            TakeOverRole = 5,
            // 非表示 ※配下ノードは非表示
            HideIncludeUnderNode = 6,
        }

        /// <summary>
        /// モデルを取得します。
        /// 取得したこのモデルから、Enumerateが始まり、画面へ描写されるデータが取得されます。
        /// </summary>
        /// <param name="session">セッション</param>
        /// <returns>取得モデルの配列</returns>
        protected virtual List<object> GetTopModels(Transaction session)
        {
            // The default returns no models, so the operation yields an empty list unless a
            // subclass overrides this.
            return new List<object>();
        }

        /// <summary>
        ///  引数に渡されたモデルから、関連する全てを取得します。
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="model">モデル</param>
        /// <returns>関連するモデルの配列</returns>
        protected virtual List<object> EnumerateUnderModel(Transaction session, object model)
        {
            // Called once for each model reached in the tree. An empty or null result ends that
            // branch.
            return new List<object>();
        }

        /// <summary>
        /// モデルから、TALTANORNodeを取得します。TALTANORNodeの内容をOperationごとに詰めます。
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="model">モデル</param>
        /// <param name="parentNode">親ノード</param>
        /// <returns>変換後のSSCNode</returns>
        protected virtual TALTANORNode CreateTALTANORNode(Transaction session, object model, TALTANORNode parentNode)
        {
            // Called with a null parentNode for top models and with the current parent node for
            // descendants.
            return new TALTANORNode();
        }

        /// <summary>
        /// 後処理します。
        /// ソート、ロール内の集計、フルパスの生成を行います。
        /// </summary>
        /// <param name="nodeList">処理中のNodeのリスト</param>
        protected virtual void DoPostProcessing(List<TALTANORNode> nodeList)
        {
            // Sorting, role summaries and full paths are computed in this order over the top-level
            // list. An override replaces all three steps.
            TALTANORNode.SortTALTANORNode(nodeList);
            TALTANORNode.CalculateSummaryInRole(nodeList);
            TALTANORNode.GenerateNodeFullPath(nodeList);
        }

        /// <summary>
        /// ノードへのアクセス権限チェック
        /// </summary>
        /// <param name="node">ノード</param>
        /// <returns>権限有ならtrue</returns>
        protected bool CanAccess(TALTANORNode node)
        {
            // Returning false for null is what turns a null parent into BecomesTop in
            // GetNodeOrder. A node is accessible only when its role is effective and no no-access
            // flag is set.
            if (node == null) return false;
            // The role has the inheritance taken over and a role authority, and it confirmed NoEffective.
            // ロールの引き継ぎと権限があると継承 かつ NoEffectiveの無い場合を確認。
            return node.IsRoleEffective && !node.IsNoAccessEffective;
        }
    }
}
