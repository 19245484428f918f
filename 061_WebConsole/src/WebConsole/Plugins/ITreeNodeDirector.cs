using System.Collections;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Plugins
{
    /// <summary>
    /// Treeの親オブジェクトから子オブジェクトの一覧を取得する
    /// </summary>
    public interface ITreeNodeDirector
    {
        /// <summary>
        /// When set, objects it filters are dropped from the returned children.
        /// </summary>
        IObjectFilter ObjectFilter { get; set; }
        /// <summary>
        /// Overloads take the parent as a plain object, with a tree id, as an TALTANORNode, or with a
        /// view type. Each returns an untyped list.
        /// </summary>
        IList GetChidren(object parent);
        IList GetChidren(object treeIdentifier, object parent);
        IList GetChidren(TALTANORNode parent);
        IList GetChidren(ViewType viewType, TALTANORNode parent);
    }
}
