/*
 * Holds integrated topology data for display as plain serializable holders with no behaviour. The
 * outer type carries flat AllNodes and AllLinks lists, a CustomValue for layout strings and an
 * OperationNumber. Its nested classes describe the items that go into those lists. Node can hold
 * its own Nodes list, so nodes can nest into a tree. Link refers to its two ends only by id and
 * name strings, not by object references. Every public property is marked
 * SerializeAttribute(true), while the private backing fields in Node carry no attribute.
 */
using System.Collections;
using System.Collections.Generic;
using ZenvoNor;

namespace WebConsole.Serialize
{
    /// <summary>
    /// 統合構成情報の表示用DataType
    /// </summary>
    public class TALTANORIntegratedTopology : TALTANORDataType
    {

        /// <summary>
        /// 接続関係を持っていない構成要素群のリストIListのためSerializeAttribute
        /// </summary>
        [SerializeAttribute(true)]
        public IList AllNodes { get; set; }

        /// <summary>
        /// 接続関係のリストIListのためSerializeAttribute
        /// </summary>
        [SerializeAttribute(true)]
        public IList AllLinks { get; set; }

        /// <summary>
        /// Topologyの拡張情報です。DataType「Custom」
        /// </summary>
        [SerializeAttribute(true)]
        public CustomValue Custom { get; set; }
        /// <summary>
        /// Topologyの表示用データの取得用に保持します。
        /// </summary>
        [SerializeAttribute(true)]
        public int OperationNumber { get; set; }

        #region 内部クラス

        /// <summary>
        /// Topologyの構成情報です。Dataの中の接続関係を持っているリストNodes[x]にあたります。
        /// </summary>
        public class Link
        {
            /// <summary>
            /// 接続の始点のID
            /// </summary>
            [SerializeAttribute(true)]
            public string SourceId { get; set; }

            /// <summary>
            /// 接続の終点のID
            /// </summary>
            [SerializeAttribute(true)]
            public string TargetId { get; set; }

            /// <summary>
            /// 接続の始点の名前
            /// </summary>
            [SerializeAttribute(true)]
            public string SourceName { get; set; }

            /// <summary>
            /// 接続の終点の名前
            ///</summary>
            [SerializeAttribute(true)]
            public string TargetName { get; set; }

            /// <summary>
            ///  接続の線の種類
            ///  VSNODETYPE の中を参照する。
            /// </summary>
            [SerializeAttribute(true)]
            public string TopologyLinkType { get; set; }

        }

        /// <summary>
        /// A bare container whose only member is a Nodes list, with no id or name of its own, so
        /// the list itself carries the grouping.
        /// </summary>
        public class HierarchyNodes
        {
            /// <summary>
            /// IList is untyped, so any object can be added here; consumers must know what element
            /// type was stored.
            /// </summary>
            [SerializeAttribute(true)]
            public IList Nodes { get; set; }
        }

        /// <summary>
        /// Customの表示用データを保持するDataType
        /// </summary>
        public class CustomValue
        {
            /// <summary>
            /// トポロジ表示エリアの画面座標
            /// 値の書式は"rect(x,y)"とする
            /// </summary>
            [SerializeAttribute(true)]
            public string Point { get; set; }
            /// <summary>
            /// ノードの間隔情報
            /// </summary>
            [SerializeAttribute(true)]
            public string Heightinterval { get; set; }
        }

        /// <summary>
        /// Topologyの大元になるノードの情報です。VSNODEのTOPOLOGYの中の一部の表示に使用する情報を抜き出しています。
        /// Dataの中の接続関係を持っていないリストNodes[x]と[x].Nodes[x]にあたります。
        /// </summary>
        public class Node
        {
            /// <summary>
            /// ノードの状態
            /// VSNODETYPE の中を参照する。
            /// </summary>
            [SerializeAttribute(true)]
            public string TopologyNodeType
            {
                // The getter and setter only read and write the field, with no conversion, so any
                // string, including null, round-trips unchanged.
                get { return topologyNodeType; }
                set { topologyNodeType = value; }
            }
            /// <summary>
            /// This backing field has no SerializeAttribute of its own; only the public property
            /// above is marked.
            /// </summary>
            private string topologyNodeType;

            /// <summary>
            /// ノードの状態
            /// VSNODETYPE の中を参照する。
            /// </summary>
            [SerializeAttribute(true)]
            public string TopologyNodeStatus
            {
                get { return topologyNodeStatus; }
                set { topologyNodeStatus = value; }
            }
            private string topologyNodeStatus;

            /// <summary>
            /// ノードの種類
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string NodeType
            {
                get { return nodeType; }
                set { nodeType = value; }
            }
            private string nodeType;
            /// <summary>
            /// ノードの名前が入る
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string Name
            {
                // The setter comes before the getter here, unlike the other properties; accessor
                // order has no effect on behaviour.
                set { name = value; }
                get { return name; }
            }
            private string name;

            /// <summary>
            /// TargetInfluenceのためのステータスが入る
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string NodeStatus
            {
                get { return nodeStatus; }
                set { nodeStatus = value; }
            }
            private string nodeStatus;

            /// <summary>
            /// ノードの説明(明示的にDescriptionで書いた文のみ)
            /// </summary>
            [SerializeAttribute(true)]
            public string Description
            {
                get { return description; }
                set { description = value; }
            }
            private string description;

            /// <summary>
            /// ノードのグローバルID
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string Id
            {
                get { return id; }
                set { id = value; }
            }
            /// <summary>
            /// Link.SourceId and TargetId are also strings, so any matching against this Id is done
            /// by string comparison wherever it happens.
            /// </summary>
            private string id;

            /// <summary>
            /// アイコンに表示するビューID,型(TopologyNodeIcon)
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string Icon
            {
                get { return icon; }
                set { icon = value; }
            }
            private string icon;

            /// <summary>
            /// 親ノードの名前が入る。トップの時はnullが入る。
            /// 取りたい情報
            /// </summary>
            [SerializeAttribute(true)]
            public string ParentId
            {
                get { return parentId; }
                set { parentId = value; }
            }
            /// <summary>
            /// ParentId is a plain string with no link to another Node object, so nothing here
            /// keeps it consistent with the nesting in Nodes.
            /// </summary>
            private string parentId;

            /// <summary>
            /// 影響度の重いものをTargetInfluenceにいれなくてはいけないため、子ノードの影響度を調べたい
            /// for文でまわすため。
            /// </summary>
            [SerializeAttribute(true)]
            public bool TargetInfluence { get; set; }

            /// <summary>
            /// ToptionというステータスがOperationのものを表示する。
            /// 表示するときでかい資源が邪魔なため。
            /// </summary>
            [SerializeAttribute(true)]
            public bool OperationTop { get; set; }

            /// <summary>
            /// 子ノード群のリスト
            /// </summary>
            [SerializeAttribute(true)]
            public IList Nodes { get; set; }
        }

        #endregion
    }
}
