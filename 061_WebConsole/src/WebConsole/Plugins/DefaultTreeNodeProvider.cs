/*
 * Holds the three collaborators a tree node provider uses (a node filter, a director and a node
 * maker) as plain settable properties, and leaves building the tree to subclasses through
 * CreateTree. The properties only store and return references, with no checks, so each stays null
 * until something assigns it.
 */
using log4net;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using Spring.Context;
using WebConsole.Plugins;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;
using ZenvoNor;
using System.Web.UI.WebControls;
using System.ServiceModel;
using WebConsole.Web.Util;
using ZenvoNor.Model;
namespace WebConsole.Plugins
{
    /// <summary>
    /// Tree Provider的默认实现，提供缺省的Tree Node Provider工作模式
    /// </summary>
    public abstract class DefaultTreeNodeProvider : ITreeNodeProvider
    {
        /// <summary>
        /// 节点过滤对象。
        /// <remarks>所有节点生成前，都需要通过该对象的确认。</remarks>
        /// </summary>
        private ITreeNodeFilter filter = null;
        /// <summary>
        /// Tree对象。
        /// <remarks>Tree对象用于表示Web界面的树列表。</remarks>
        /// </summary>
        private ITreeNodeDirector director = null;
        /// <summary>
        /// 节点构建对象。
        /// <remarks>节点构建对象用于创建树列表中的节点。</remarks>
        /// </summary>
        private ITreeNodeMaker nodeMaker = null;

        /// <summary>
        /// Each subclass returns its TALTANORTree here. Any use of Filter, Director or NodeMaker
        /// happens in the override, since this class never reads them.
        /// </summary>
        abstract public TALTANORTree CreateTree();

        /// <summary>
        /// 节点过滤对象。
        /// </summary>
        /// <value>The filter.</value>
        public ITreeNodeFilter Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        /// <summary>
        /// 树构建对象。
        /// </summary>
        /// <value>树构建对象.</value>
        public ITreeNodeDirector Director
        {
            get { return director; }
            set { director = value; }
        }

        /// <summary>
        /// 节点构建对象。
        /// </summary>
        /// <value>节点构建对象.</value>
        public ITreeNodeMaker NodeMaker
        {
            get { return nodeMaker; }
            set { nodeMaker = value; }
        }
    }
}
