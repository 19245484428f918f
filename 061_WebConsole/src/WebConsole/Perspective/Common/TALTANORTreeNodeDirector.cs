/*
 * Builds a tree node's child list. It looks up the tree resource for the view type and parent,
 * then asks the node director of each child node type for its children. Items that ObjectFilter
 * rejects are dropped. Child type names are resolved as objects in the application context stored
 * under "AppContext" in HTTP application state, so this must run inside an HTTP request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

using log4net;

using ZenvoNor;
using ZenvoNor.Model;

using Spring.Context;
using Spring.Objects.Factory;

using WebConsole.Plugins;

using Resources;

namespace WebConsole.Perspective.Common
{
    public class TALTANORTreeNodeDirector:DefaultTreeNodeDirector
    {
        private static ILog logger = log4net.LogManager.GetLogger(typeof(TALTANORTreeNodeProvider).Name);

        /// <summary>
        /// Returns an empty list when no resource is found or it lists no child types. Results keep
        /// the order of ChildNodeTypes, and the filter runs only after every child type has been
        /// collected.
        /// </summary>
        public override IList GetChidren(object viewType, object parent)
        {
            IList selected = new List<object>();

            IList<string> childList = new List<string>();

            ITreeNodeResource resource = TALTANORTreeUtil.GetTreeResource(viewType, parent);

            if (resource != null)
            {
                childList = resource.ChildNodeTypes;

                List<object> tempList = new List<object>();
                //過濾 ChileNodeType 要 List 的 物件
                if (childList == null)
                {
                    return selected;
                }
                foreach (string type in childList)
                {
                    IList inside = GetResourceByType(type, parent);
                    foreach (object nodeItem in inside)
                    {
                        tempList.Add(nodeItem);
                    }
                }

                foreach (object nodeItem in tempList)
                {
                    if (!ObjectFilter.IsFiltered(nodeItem))
                    {
                        selected.Add(nodeItem);
                    }

                }
            }            
            return selected;
        }

        private IList GetResourceByType(string type, object parent)
        {
            List<object> rtn = new List<object>();

            HttpApplicationState app = HttpContext.Current.Application;
            IApplicationContext context = app["AppContext"] as IApplicationContext;
            // The type string is used as an object name in the application context, and that
            // object's NodeDirector supplies the children.
            ITreeNodeResource r = context.GetObject(type) as ITreeNodeResource;

            ITreeNodeDirector nd = r.NodeDirector;
            IList objs = nd.GetChidren(parent);
            // A null or empty result from the director gives an empty list, so the caller can
            // always iterate what comes back.
            if (objs != null && objs.Count > 0)
            {
                foreach (object o in objs)
                {
                    rtn.Add(o);
                }
            }

            return rtn;
        }
    }
}
