/*
 * Builds the storage tree as a flat list of disk arrays. GetTopModels returns only the disk arrays
 * whose ManagedStatus is Active, and CreateTALTANORNode turns each one into a node through
 * CreateDiskArrayNode.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ストレージツリーのノード情報を返す操作
    /// </summary>
    internal class EnumerateStorageTreeNode : TALTANORNodeOperation
    {
        /// <summary>
        /// 権限レベルの取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateStorageTreeNode()
        {
        }

        /// <summary>
        /// ツリーノードを作成するために必要なストレージノード情報の取得
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        protected override List<Object> GetTopModels(Transaction session)
        {
            ConfigurationManagement.Dao.DiskArray dao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();

            //稼動ステータスがアクティブなディスクアレイのみ取得する
            List<Object> result = new List<object>();
            foreach (Model.DiskArray item in dao.Enumerate())
            {
                // Disk arrays with any other ManagedStatus are left out of the tree entirely.
                if (item.ManagedStatus == ManagedStatus.Active)
                {
                    result.Add(item);
                }
            }

            return result;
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
            // Only DiskArray models get filled in. Anything else becomes an empty default node.
            if (model is Model.DiskArray)
            {
                Model.DiskArray diskArray = model as Model.DiskArray;
                //ディスクアレイのノードを作成
                TALTANORNode.CreateDiskArrayNode(node, diskArray);
            }
            else
            {
                node = new TALTANORNode();
            }
            // Both role flags are set on every node returned, including the fallback.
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
