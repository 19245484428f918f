using System;
using WebConsole.Serialize;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Plugins
{
    /// <summary>
    /// TALTANORTreeNodeを作成する機能を提供する
    /// </summary>
    public interface ITreeNodeMaker
    {
        /// <summary>
        /// 指定objectの名称、アイコン等を使用し作成する。
        /// baseIconをNullにすればTreeNodeにiconパスを設定したクラスはiconパスを設定しない
        /// 
        ///  TALTANORTreeNode::Node     :   TALTANORNodeが設定されている
        ///                            Detail.Urlを作成する
        /// 
        ///  TALTANORTreeNode::Object   :  objectが設定されている
        ///                           Name、Iconが設定されている
        ///                           Detail.Action、Detail.Urlを作成する
        ///                           IconはObject.GetType().Nameのアイコンを指定する
        ///  
        ///  TALTANORTreeNode::Tag      :  Tagが設定されている
        ///                           TagByObject作成メソッドではこのフィールドより、Objectを作成する
        ///                           Name、Iconが設定されている
        ///                           Detail.Action、Detail.Urlを作成する
        ///                           IconはObject.GetType().Nameのアイコンを指定する
        ///                            
        /// </summary>
        /// <returns></returns>
        TALTANORTreeNode CreateTreeNode();
        /// <summary>
        /// Overloads build a node from an object, a tree id with an object, or a view type with a
        /// name or TALTANORNode.
        /// </summary>
        TALTANORTreeNode CreateTreeNode(object obj);
        TALTANORTreeNode CreateTreeNode(object treeIdentifier, object obj);
        TALTANORTreeNode CreateTreeNode(ViewType viewType, string nodeName);
        TALTANORTreeNode CreateTreeNode(ViewType viewType, TALTANORNode node);
        /// <summary>
        /// Hook called once a node has been built.
        /// </summary>
        void AfterCreateNode(TALTANORTreeNode node);
        /// <summary>
        /// Hook called after the node has been attached to its parent, so the parent is in place by
        /// then.
        /// </summary>
        void AfterAppendToParentNode(TALTANORTreeNode node);
    }
}
