/*
 * Builds the software tree. GetTopModels reads every scenario image and scenario, groups images by
 * scenario id and scenarios by node type, and returns the node types that have something to show.
 * The three dictionaries are state shared with EnumerateUnderModel, which reads them to list a
 * category's scenarios or a scenario's images, and returns nothing while softwareList or imageList
 * is still null. CreateTALTANORNode turns each model, whether a NodeType, a scenario or an image,
 * into a node. A scenario whose ManagedName is "System_Backup" is also copied as a BackupBase
 * scenario under DetailBackupScenario, and that copy's children come from a separate backup image
 * map.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Security.Principal;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ソフトウェアツリーのノード情報を返す操作
    /// </summary>
    internal class EnumerateSoftwareTreeNode : TALTANORNodeOperation
    {
        //ノードリスト
        Dictionary<NodeType, List<Model.Scenario>> softwareList;

        /// <summary>
        /// Every registered image, grouped by its ScenarioId. It is rebuilt in GetTopModels and
        /// read by EnumerateUnderModel for scenarios with an install or backup type bit.
        /// </summary>
        Dictionary<Guid, List<Model.ScenarioImage>> imageList;
        //バックアップイメージの情報
        Dictionary<Guid, List<Model.ScenarioImage>> backupImageList;

        /// <summary>
        /// 権限レベルの取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateSoftwareTreeNode()
        {
        }

        /// <summary>
        /// ツリーノードを作成するために必要なソフトウェアノード情報の取得
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        protected override List<Object> GetTopModels(Transaction session)
        {
            ConfigurationManagement.Dao.Scenario scDao = session.GetDao<ConfigurationManagement.Dao.Scenario>();
            ConfigurationManagement.Dao.ScenarioImage imDao = session.GetDao<ConfigurationManagement.Dao.ScenarioImage>();

            // New dictionaries on each call, so a second GetTopModels drops the previous grouping
            // instead of appending to it.
            softwareList = new Dictionary<NodeType, List<Model.Scenario>>();
            imageList = new Dictionary<Guid,List<Model.ScenarioImage>>();
            backupImageList = new Dictionary<Guid, List<Model.ScenarioImage>>();

            //登録されているイメージを取得する
            foreach (Model.ScenarioImage item in imDao.Enumerate())
            {
                // Grouping step: the first image of a scenario creates its list and later ones
                // append, so a scenario with three images ends with one key holding three entries.
                if (imageList.ContainsKey(item.ScenarioId))
                {
                    imageList[item.ScenarioId].Add(item);
                }
                else
                {
                    imageList.Add(item.ScenarioId, new List<Model.ScenarioImage> { item });
                }
            }

            //ノードリストの初期化
            softwareList.Add(NodeType.ClusterInstallScenario, new List<Model.Scenario>());
            // These groups start empty so the keys always exist. In the top-level pass, an empty
            // group other than DetailBackupScenario is left out of the result.
            softwareList.Add(NodeType.ApplicationScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.AppendDataScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.SoftwareInstallScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.StorageInstallScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.BackupScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.DetailBackupScenario, new List<Model.Scenario>());
            softwareList.Add(NodeType.OperationScenario, new List<Model.Scenario>());

            NodeType key;
            Model.Scenario backupScenario;
            //ソフトウェアシナリオ情報を取得する
            foreach (Model.Scenario item in scDao.Enumerate())
            {
                // this version's software groups, which the console's tree takes (another version's keys were made here)
                key = TALTANORNode.GetSoftwareNodeType(item.Type, true);

                //ノードリストに追加
                if (softwareList.ContainsKey(key))
                {
                    // A key from GetSoftwareNodeType that is one of the pre-seeded groups lands
                    // here. Any other key takes the else branch.
                    softwareList[key].Add(item);
                }
                else
                {
                    // A group's first scenario starts its list.
                    softwareList.Add(key, new List<Model.Scenario>{item});
                }

                //バックアップイメージの場合
                if (item.ManagedName == "System_Backup")
                {
                    //詳細バックアップ管理用のノードを登録
                    key = NodeType.DetailBackupScenario;
                    // The original scenario stays in its own group, so a System_Backup scenario
                    // appears twice: once normally and once as this BackupBase copy.
                    backupScenario = new Model.Scenario();
                    backupScenario.Copy<Model.Scenario>(item);
                    // Setting BackupBase is what makes EnumerateUnderModel list this copy's
                    // children from backupImageList instead of from imageList.
                    backupScenario.Type = ScenarioType.BackupBase;

                    //先にキーを確認する
                    if (softwareList.ContainsKey(key))
                    {
                        //シナリオ情報を登録
                        softwareList[key].Add(backupScenario);
                    }
                    else
                    {
                        //シナリオ情報を登録
                        softwareList.Add(key, new List<Model.Scenario>{backupScenario});
                    }

                    //情報を複写
                    if (imageList.ContainsKey(item.Identifier))
                    {
                        // Every image in this list has ScenarioId equal to item.Identifier, so all
                        // of them go under that one key in backupImageList.
                        foreach (Model.ScenarioImage imageItem in imageList[item.Identifier])
                        {
                            if (backupImageList.ContainsKey(imageItem.ScenarioId))
                            {
                                backupImageList[imageItem.ScenarioId].Add(imageItem);
                            }
                            else
                            {
                                backupImageList.Add(imageItem.ScenarioId, new List<Model.ScenarioImage> { imageItem });
                            }
                        }
                    }
                }
            }

            //最上位のノードを作成
            List<object> result = new List<object>();

            foreach (NodeType nodeType in softwareList.Keys)
            {
                // Ordinary groups show only when they hold at least one scenario.
                if (softwareList[nodeType] != null && softwareList[nodeType].Count > 0
                    && nodeType != NodeType.DetailBackupScenario)
                {
                    // The NodeType value itself is the model for a category node; CreateTALTANORNode
                    // and EnumerateUnderModel both branch on it.
                    result.Add(nodeType);
                }
                else if (nodeType == NodeType.DetailBackupScenario
                    && softwareList[nodeType] != null && backupImageList.Count > 0)
                {
                    //バックアップイメージが存在する場合には表示する
                    result.Add(nodeType);
                }
            }

            // Each entry is a NodeType value, not a scenario. The scenarios come one level down,
            // through EnumerateUnderModel.
            return result;
        }

        /// <summary>
        /// ノードの下一階層のオブジェクト情報を列挙する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        protected override List<Object> EnumerateUnderModel(Transaction session, Object model)
        {

            List<Object> result = new List<Object>();
            if (model is NodeType)
            {
                NodeType key = (NodeType)model;
                // softwareList is only filled by GetTopModels. Before that runs, a category yields
                // no children instead of throwing.
                if (softwareList == null)
                {
                    return result;
                }
                if (!softwareList.ContainsKey(key) || softwareList[key] == null)
                {
                    return result;
                }
                // Returns the group's scenarios in the order the scenario DAO enumerated them,
                // including the BackupBase copies under DetailBackupScenario.
                foreach (Model.Scenario item in softwareList[key])
                {
                    result.Add(item);
                }
                return result;
            }
            else if (model is Model.Scenario)
            {
                Model.Scenario scenario = model as Model.Scenario;
                // Only scenarios whose type has the StorageInstall, SoftwareInstall or BackupBase
                // bit set can have image children. For any other type, no bit matches and the
                // result is empty.
                if (scenario == null
                    || ((((int)scenario.Type & (int)ScenarioType.StorageInstall) != (int)ScenarioType.StorageInstall)
                    && (((int)scenario.Type & (int)ScenarioType.SoftwareInstall) != (int)ScenarioType.SoftwareInstall)
                    && (((int)scenario.Type & (int)ScenarioType.BackupBase) != (int)ScenarioType.BackupBase)))
                {
                    return result;
                }
                // This check runs for BackupBase copies too, so a backup copy lists images only if
                // imageList also has an entry for its Identifier.
                if (imageList == null
                    || !imageList.ContainsKey(scenario.Identifier)
                    || imageList[scenario.Identifier] == null)
                {
                    return result;
                }
                
                //バックアップシナリオの場合はバックアップしたイメージのみ取得する
                if (((int)scenario.Type & (int)ScenarioType.BackupBase) != (int)ScenarioType.BackupBase)
                {
                    foreach (Model.ScenarioImage item in imageList[scenario.Identifier])
                    {
                        result.Add(item);
                    }
                }
                else
                {
                    foreach (Model.ScenarioImage item in backupImageList[scenario.Identifier])
                    {
                        result.Add(item);
                    }
                }
                return result;
            }

            // Models that are neither a NodeType nor a Scenario, such as images, are leaves.
            return new List<object>();
        }

        /// <summary>
        /// ノード情報の作成
        /// </summary>
        /// <param name="session"></param>
        /// <param name="model"></param>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        protected override TALTANORNode CreateTALTANORNode(Transaction session, Object model, TALTANORNode parentNode)
        {
            TALTANORNode node = new TALTANORNode();
            if (model is NodeType)
            {
                NodeType nodeType = (NodeType)model;
                Guid id = Guid.Empty;
                // Each category has a fixed node ID, so it keeps the same identity across separate
                // enumerations.
                switch (nodeType)
                {
                    case NodeType.DetailBackupScenario:
                        // DetailBackupScenario uses its own literal identifier instead of the
                        // computed pattern below.
                        id = new Guid("{ED293489-F964-43AE-A220-C4037E9661AC}");
                        break;
                    default:
                        // this version's software groups: a fixed identifier of each group's type, this tree's own
                        id = new Guid((int)nodeType, 0x5f7e, 0x1d, 0, 0, 0, 0, 0, 0, 0, 0);
                        break;
                }
                // The display name is the enum member's name, and the NodeType itself is kept as
                // the node's model.
                node = new TALTANORNode(id, nodeType.ToString(), Guid.Empty, nodeType);
            }
            else if (model is Model.Scenario)
            {
                Model.Scenario scenario = model as Model.Scenario;

                //ソフトウェアシナリオノードを作成する
                TALTANORNode.CreateSoftwareNode(node, scenario, parentNode);

                //イメージの場合はアクセス不可
                if (node.NodeType == NodeType.ImageInScenario)
                {
                    node.IsNoAccessEffective = true;
                }
            }
            else if (model is Model.ScenarioImage)
            {
                Model.ScenarioImage image = model as Model.ScenarioImage;
                TALTANORNode.CreateScenarioImageNode(node, image, parentNode);
            }
            else
            {
                // An unrecognised model still yields a node, an empty default one.
                node = new TALTANORNode();
            }
            // Set on every node returned, including the empty fallback.
            node.IsRoleEffective = node.IsRoleTakeOver = true;
            return node;
        }

        /// <summary>
        /// ノードの作成終了後の処理
        /// </summary>
        /// <param name="nodeList"></param>
        protected override void DoPostProcessing(List<TALTANORNode> nodeList)
        {
        }
    }
}
