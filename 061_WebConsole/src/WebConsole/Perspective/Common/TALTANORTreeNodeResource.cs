/*
 * Holds the configuration for a location-tree node: its director, its maker, two URLs, an icon map
 * and a list of child node types. The director, maker and URLs can be reassigned. The icon map and
 * child-type list have only getters, so callers fill them in place.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Plugins;
namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// ロケーションツリーのノードリソース
    /// </summary>
    public class TALTANORTreeNodeResource : ITreeNodeResource
    {
        private ITreeNodeDirector nodeDirector;  // ノードディレクタ
        private ITreeNodeMaker nodeMaker;  // ノードメーカ
        private string detailUrl;  // 詳細情報URL
        private string detailActionUrl;  // 詳細情報を表示する画面のURL

        /// <summary>
        /// ロケーションツリーのノードディレクタを取得、設定します。
        /// </summary>
        public ITreeNodeDirector NodeDirector
        {
            get { return nodeDirector; }
            set { nodeDirector = value; }
        }

        /// <summary>
        /// ロケーションツリーのノードメーカを取得、設定します。
        /// </summary>
        public ITreeNodeMaker NodeMaker
        {
            get { return nodeMaker; }
            set { nodeMaker = value; }
        }

        /// <summary>
        /// 詳細情報URLを取得、設定します。
        /// </summary>
        public string DetailUrl
        {
            get { return detailUrl; }
            set { detailUrl = value; }
        }

        /// <summary>
        /// 詳細情報を表示する画面のURLを取得、設定します。
        /// </summary>
        public string DetailActionUrl
        {
            get { return detailActionUrl; }
            set { detailActionUrl = value; }
        }

        /// <summary>
        /// ツリーのアイコンを自動で付ける場合に必要な情報を取得します。
        /// </summary>
        public IDictionary<string, string> TreeIcons
        {
            get { return treeIcons; }
        }

        /// <summary>
        /// リソースQueryのチルドレンノードタイプを取得します。
        /// </summary>
        public IList<string> ChildNodeTypes
        {
            get { return childNodeTypes; }
        }

        /// <summary>
        /// Both collections are created with the object and never replaced. TreeIcons and
        /// ChildNodeTypes therefore return the same non-null instances for the object's whole life.
        /// </summary>
        private Dictionary<string, string> treeIcons = new Dictionary<string, string>();
        private List<string> childNodeTypes = new List<string>();
    }
}
