/*
 * Declares a tree factory whose parts are supplied through settable properties.
 */
using WebConsole.Serialize;

namespace WebConsole.Plugins
{
    /// <summary>
    /// TALTANORTree、およびその関連オブジェクトの生成を行う
    /// </summary>
    public interface ITreeNodeProvider
    {
        /// <summary>
        /// Node、Model、Filter、Makerを使用しSSCTreeを生成する
        /// </summary>
        /// <returns></returns>
        TALTANORTree CreateTree();
        /// <summary>
        /// All three parts are settable, so they have to be assigned before CreateTree is called.
        /// </summary>
        ITreeNodeFilter Filter { get; set; }
        ITreeNodeDirector Director { get; set; }
        ITreeNodeMaker NodeMaker { get; set; }
    }
}
