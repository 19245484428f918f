using System;
using System.Collections.Generic;
using WebConsole.Serialize;
using System.Web.SessionState;
using log4net;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;


namespace WebConsole.Perspective.Common
{
	public class TALTANORTreeView :  WebConsole.Plugins.DefaultTreeView
	{

		/// <summary>
		/// The logger takes its name from TALTANORTreeNodeProvider, not from this class.
		/// </summary>
		private static ILog logger = LogManager.GetLogger(typeof(TALTANORTreeNodeProvider).Name);

		/// <summary>
		/// Returns the nodes from the root down to the one with this id, built by following Parent
		/// links and then reversing. Returns null when no node has that id.
		/// </summary>
		public WebConsole.Serialize.TALTANORTreeNode[] GetTreeNodePath(string id)
		{
			List<WebConsole.Serialize.TALTANORTreeNode> path = new List<WebConsole.Serialize.TALTANORTreeNode>();
				
			WebConsole.Serialize.TALTANORTreeNode node = null;
			
			// A tree model that is not an TALTANORTree gives null here, and the next line then throws.
			WebConsole.Serialize.TALTANORTree treeModel = this[TreeModel] as WebConsole.Serialize.TALTANORTree;
			node = treeModel.GetTreeNodeById(id);
					
			if(node != null)
			{
				WebConsole.Serialize.TALTANORTreeNode current = node;
				
				while(current != null)
				{
					path.Add(current);
					current = current.Parent;

				}
						
				path.Reverse();
				return path.ToArray();
			}
				
			return null;

		}

        public WebConsole.Serialize.TALTANORTreeNode GetTreeNode(string id)
        {
           
            WebConsole.Serialize.TALTANORTree treeModel = this[TreeModel] as WebConsole.Serialize.TALTANORTree;
      
            WebConsole.Serialize.TALTANORTreeNode node = treeModel.GetTreeNodeById(id);

            return node;
        }
	}
}
