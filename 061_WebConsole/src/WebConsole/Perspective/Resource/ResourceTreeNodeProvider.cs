using ZenvoNor;

using WebConsole.Serialize;
using WebConsole.Perspective.Common;
using ZenvoNor.DataAccess;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;


namespace WebConsole.Perspective.Resource
{
    /// <summary>
    /// Resourcesビューの為のツリー情報の取得アルゴリズム
    /// </summary>
    public class ResourceTreeNodeProvider : TALTANORTreeNodeProvider
    {

        /// <summary>
        /// Resource 情報
        /// </summary>
        public override TALTANORTree CreateTree()
        {
            // instance root node
            TALTANORTreeNode root = NodeMaker.CreateTreeNode(ViewType.ResourceView,"Root");

            // root node's id string
            root.id = TreeNodeIdUtility.GetNodeIdByType(0);
            // root node's text string
            root.text = Resources.Messages.TreeNode_Resource_Root;


            //
            // ==============================================================
            // Machine node settings
            // ==============================================================
            //

            // Machine node 
            TALTANORTreeNode machine = NodeMaker.CreateTreeNode(ViewType.ResourceView, "Machines");

            // machine node's id string
            machine.id = TreeNodeIdUtility.GetNodeIdByType(1);
            
            // machine node's text string
            machine.text = Resources.Messages.TreeNode_Resource_Machine;

            // add machine node to root node
            root.Add(machine);

            // node create
            CreateTreeByTreeNode(ViewType.ResourceView, NodeType.MachineGroupTop, machine);


            //
            // ==============================================================
            // Storage node settings
            // ==============================================================
            //

            // Storage node 
            TALTANORTreeNode storage = NodeMaker.CreateTreeNode(ViewType.ResourceView, "Storage");

            // Storage node's id string
            storage.id = TreeNodeIdUtility.GetNodeIdByType(2);
            
            // Storage node's text string
            storage.text = Resources.Messages.TreeNode_Resource_Storage;

            // add Storage node to root node
            root.Add(storage);

            // node create
            CreateTreeByTreeNode(ViewType.ResourceView, NodeType.StorageGroupTop, storage);


            //
            // ==============================================================
            // NetworkDevice node settings
            // ==============================================================
            //

            // NetworkDevice node 
            TALTANORTreeNode network = NodeMaker.CreateTreeNode(ViewType.ResourceView, "NetworkDevice");

            // NetworkDevice node's id string
            network.id = TreeNodeIdUtility.GetNodeIdByType(9);

            // NetworkDevice node's text string
            network.text = Resources.Messages.TreeNode_Resource_NetworkDevice;

            // add NetworkDevice node to root node
            root.Add(network);

            // node create
            CreateTreeByTreeNode(ViewType.ResourceView, NodeType.NetworkGroupTop, network);

            //
            // ==============================================================
            // CustomObject node settings
            // ==============================================================
            //

            // CustomObject node の作成
            TALTANORTreeNode customObject;

            // CustomObject 配下にあるノードが存在するかチェック
            ITreeProviderManager tManager = (TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name)) as ITreeProviderManager;
            // The manager comes from a lookup by interface name and an as-cast. If the lookup
            // returns null or another type, tManager is null and this call throws
            // NullReferenceException.
            TALTANORNode[] customList = tManager.EnumerateCustomObjectTreeNode();

            // CustomObject 配下にあるノードが存在する場合 ツリーに CustomObject 配下のノードを入れる
            if ((customList != null) && (customList.Length > 0))
            {
                // CustomObject node ノードを作成
                customObject = NodeMaker.CreateTreeNode(ViewType.ResourceView, "CustomObjectGroupTop");

                // CustomObject node's id string
                customObject.id = TreeNodeIdUtility.GetNodeIdByType(21);
                // The custom-object group is labelled with the Device message and given id type
                // 21. It is added only when at least one custom object exists, so the tree has no
                // empty Device branch.
                customObject.text = Resources.Messages.TreeNode_Resource_Device;

                // add CustomObject node to root node
                root.Add(customObject);

                // CustomObject 配下にあるノードを入れる
                CreateTreeByTreeNode(ViewType.ResourceView, NodeType.CustomObjectGroupTop, customObject);

            }

            //
            // ==============================================================
            // Software node settings
            // ==============================================================
            //

            // Software node
            TALTANORTreeNode software = NodeMaker.CreateTreeNode(ViewType.ResourceView, "Software");

            // Software node's id string
            software.id = TreeNodeIdUtility.GetNodeIdByType(5);
            // Software is added to root here but filled only near the end, after the profile
            // nodes. Root order is therefore Machine, Storage, NetworkDevice, Device (if any),
            // Software, Profile.
            software.text = Resources.Messages.TreeNode_Resource_Software;

            // add Software node to root node
            root.Add(software);

            //
            // ==============================================================
            // Profile node settings
            // ==============================================================
            //

            // Profile node
            TALTANORTreeNode profile = NodeMaker.CreateTreeNode(ViewType.ResourceView, "Profile");

            // Profile node's id string
            profile.id = TreeNodeIdUtility.GetNodeIdByType(13);
            // The Profile node and its three children get no CreateTreeByTreeNode call, so they
            // are leaf categories in this tree.
            profile.text = Resources.Messages.TreeNode_Resource_Profile;

            // add Profile node to root node
            root.Add(profile);

            // 
            // ==============================================================
            // Machine Profile node settings
            // ==============================================================
            //
            // MachineProfile node
            TALTANORTreeNode machineProfile = NodeMaker.CreateTreeNode(ViewType.ResourceView, "MachineProfile");

            // MachineProfile node's id string
            machineProfile.id = TreeNodeIdUtility.GetNodeIdByType(14);
            // Ids 14, 15 and 17 are passed to GetNodeIdByType for the profile children. Each node
            // id must stay unique within the tree.
            machineProfile.text = Resources.Messages.TreeNode_Resource_MachineProfile;

            // add MachineProfile node to Profile node
            profile.Add(machineProfile);

            // 
            // ==============================================================
            // Host Profile node settings
            // ==============================================================
            //
            // HostProfile node
            TALTANORTreeNode hostProfile = NodeMaker.CreateTreeNode(ViewType.ResourceView, "HostProfile");

            // HostProfile node's id string
            hostProfile.id = TreeNodeIdUtility.GetNodeIdByType(15);
            hostProfile.text = Resources.Messages.TreeNode_Resource_HostProfile;

            // add HostProfile node to Profile node
            profile.Add(hostProfile);

            // 
            // ==============================================================
            // Monitor Profile node settings
            // ==============================================================
            //
            // MonitorProfile node
            TALTANORTreeNode monitorProfile = NodeMaker.CreateTreeNode(ViewType.ResourceView, "MonitorProfile");

            // MonitorProfile node's id string
            monitorProfile.id = TreeNodeIdUtility.GetNodeIdByType(17);
            monitorProfile.text = Resources.Messages.TreeNode_Resource_MonitorProfile;

            // add MonitorProfile node to Profile node
            profile.Add(monitorProfile);

            // This fills the Software node created above. Because root.Add already ran, children
            // appear under the node already attached to root.
            CreateTreeByTreeNode(ViewType.ResourceView, NodeType.SoftwareGroupTop, software);
         
            // The filter runs after every branch is built, so it can see and prune the whole tree,
            // including the Software children just added.
            NodeFilter(root);
          
            // return create root node
            TALTANORTree tree = new TALTANORTree
            {
                rootnode = root
            };

            // Only rootnode is set on TALTANORTree; any other members keep their defaults.
            return tree;
        }

    }
}
