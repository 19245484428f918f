/*
 * Builds the navigation tree for the control view. It creates a root node with five children
 * (license, user manager, policy, link manager and options), and each child gets an id derived
 * from its node type plus a localized label. The root then goes through NodeFilter, and the result
 * is wrapped in a tree object. The children keep the order of the Add calls.
 */
using WebConsole.Serialize;
using WebConsole.Perspective.Resource;
using ZenvoNor.DataAccess;

public class ControlTreeNodeProvider : WebConsole.Perspective.Common.TALTANORTreeNodeProvider
{
    public override TALTANORTree CreateTree()
    {
        TALTANORTreeNode rootNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "Root");
        {
            // The id comes only from the node type, so a given node gets the same id on every call
            // to CreateTree.
            rootNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.RootNode).ToString("N");
            rootNode.text = Resources.Messages.TreeNode_Control_Root;

            TALTANORTreeNode licenseNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "License");
            licenseNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.LicenseNode).ToString("N");
            licenseNode.text = Resources.Messages.TreeNode_Control_License;
            rootNode.Add(licenseNode);

            TALTANORTreeNode userNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "UserManager");
            userNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.UserNode).ToString("N");
            userNode.text = Resources.Messages.TreeNode_Control_Usermgr;
            rootNode.Add(userNode);

            TALTANORTreeNode policyNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "Policy");
            policyNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode).ToString("N");
            policyNode.text = Resources.Messages.TreeNode_Control_Policy;
            rootNode.Add(policyNode);

            TALTANORTreeNode linkManagerNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "LinkManager");
            // The id comes from SubSystemNode, and the options node below uses EnvironmentNode, so
            // ids follow these types rather than the names passed to CreateTreeNode.
            linkManagerNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.SubSystemNode).ToString("N");
            linkManagerNode.text = Resources.Messages.TreeNode_Control_LinkManager;
            rootNode.Add(linkManagerNode);

            TALTANORTreeNode optionsNode = NodeMaker.CreateTreeNode(ViewType.ControlView, "Options");
            optionsNode.id = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.EnvironmentNode).ToString("N");
            optionsNode.text = Resources.Messages.TreeNode_Control_Options;
            rootNode.Add(optionsNode);
        }

        // The filter runs on the finished tree, so any node it drops is missing from the returned
        // tree.
        NodeFilter(rootNode);
        return new TALTANORTree()
        {
            rootnode = rootNode
        };
    }
}
