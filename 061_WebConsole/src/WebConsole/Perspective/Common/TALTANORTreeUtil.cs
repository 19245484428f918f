/*
 * Builds the web console's tree nodes for TALTANORNode objects. Each lookup reads the Spring
 * application context stored under "AppContext" in the current HTTP application state. It asks
 * that context for an ITreeNodeResource whose object name is built from the view type and the
 * node's type or name. CreateTreeNode uses the resource's TreeIcons to pick an icon, and takes the
 * label and tooltip from resource messages and the node's status flags. CheckNodeStatus sorts node
 * types into three status families, and both the icon code and the tooltip code branch on them.
 * Every path needs a live HttpContext.
 */
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using Spring.Context;
using Spring.Objects.Factory;
using System;
using System.ServiceModel;
using System.Web;
using System.Web.UI.WebControls;
using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using TALTANORTreeNode = WebConsole.Serialize.TALTANORTreeNode;

namespace WebConsole.Perspective.Common
{
    /// <summary>
    /// Every member is static. Each lookup re-reads the application context from application state
    /// instead of caching it.
    /// </summary>
    public class TALTANORTreeUtil
    {
        /// <summary>
        /// The logger is named after TALTANORTreeNodeProvider, not this class, so log output from here
        /// is filed under that name.
        /// </summary>
        private static readonly ILog logger =
            LogManager.GetLogger(typeof(TALTANORTreeNodeProvider).Name);

        /// <summary>
        /// Binds when the view type's static type is not ViewType, such as a string view name; a
        /// caller holding a ViewType binds to the ViewType overload instead. It forwards to
        /// GetTreeResourceOfObject unchanged.
        /// </summary>
        public static ITreeNodeResource GetTreeResource(Object viewType, Object obj)
        {
            ITreeNodeResource ret = null;

            ret = GetTreeResourceOfObject(viewType, obj);

            return ret;
        }

        /// <summary>
        /// Node type of TALTANOR get config file name
        /// </summary>
        /// <param name="obj">obj is a TALTANORNode or String,if is String fullName = viewType_String </param>
        /// <returns></returns>
        private static ITreeNodeResource GetTreeResourceOfObject(Object viewType, Object obj)
        {
            ITreeNodeResource ret = null;

            // The lookup depends on the Spring context that application state holds under
            // "AppContext". If that entry is absent or of another type, ctx is null and the
            // GetObject call below throws.
            HttpApplicationState appCache = HttpContext.Current.Application;
            IApplicationContext ctx = appCache["AppContext"] as IApplicationContext;

            /**
             * 在这里获取object的名称
             * */
            String configName = null;

            // A string argument is itself the node part of the name. Anything else contributes its
            // runtime class name, so a TALTANORNode gives "TALTANORNode" rather than its node
            // type. A null obj throws at GetType.
            configName = obj as String;

            if (configName == null)
           { 
                configName = obj.GetType().Name;
                
            }

            // A string view type is used verbatim; otherwise it goes through
            // ConvertEnumTypeToString. For example view "Physical" with an TALTANORNode gives
            // "Physical_TALTANORNode".
            if (viewType is String)
            {
                configName = viewType + "_" + configName; 
            }
            else
            {
                configName = TALTANORUtility.ConvertEnumTypeToString(viewType) + "_" + configName; 
            }

            // The as cast turns an object of another type into null, which is logged and returned.
            // No exception handler surrounds this lookup, unlike the ViewType overloads below.
            ret = ctx.GetObject(configName) as ITreeNodeResource;
            if (ret == null)
            {
                String msg = "No object named '" + configName
                    + "' is defined : Cannot find definition for object [" + configName + "]";
                logger.Error(msg);
            }
          return ret;
        }

        /// <summary>
        ///  以NodeType为索引获取setting资源信息
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ITreeNodeResource GetTreeResource(ViewType viewType, Object obj)
        {
            // Dispatches on the runtime type to the private overloads. Each branch casts to the
            // exact static type, so overload resolution picks the string, TALTANORNode or NodeType
            // version rather than this method again. Any other type, including null, returns null.
            if (obj is string)
            {
                string nodeName = (string)obj;
                return GetTreeResource(viewType, nodeName);
            }

            if (obj is TALTANORNode)
            {
                TALTANORNode taltanorNode = (TALTANORNode)obj;
                return GetTreeResource(viewType, taltanorNode);
            }

            if (obj is NodeType)
            {
                NodeType nodeType = (NodeType)obj;
                return GetTreeResource(viewType, nodeType);
            }

            return null;
        }

        /// <summary>
        ///  以Name获取setting资源信息
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private static ITreeNodeResource GetTreeResource(ViewType viewType, string nodeName)
        {
            HttpApplicationState appCache = HttpContext.Current.Application;
            IApplicationContext ctx = appCache["AppContext"] as IApplicationContext;
            try
            {
                // The name is joined directly, with no family segment from GetConfigSectionName.
                // If the view converts to V and the name is "X", the object name is "V_X".
                string configName = TALTANORUtility.ConvertEnumTypeToString(viewType) + "_" + nodeName; 
                return ctx.GetObject(configName) as ITreeNodeResource;
            }
            catch (NoSuchObjectDefinitionException e)
            {
                logger.Error("Node name:" + nodeName + ". This node is unknown", e);
                logger.Error(string.Format("Node name:{0}.  This node is unknown.", nodeName), e);
                // An unknown name is reported to the caller as null, the same result the node
                // overloads give for model groups.
                return null;
            }
        }

        /// <summary>
        ///  以NodeType.Name为索引获取setting资源信息
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static ITreeNodeResource GetTreeResource(ViewType viewType, TALTANORNode treeNode)
        {
            HttpApplicationState appCache = HttpContext.Current.Application;
            IApplicationContext ctx = appCache["AppContext"] as IApplicationContext;

            //Model Group不设置资源信息
            if (NodeType.PhysicalModelGroup.Equals(treeNode.NodeType) ||
                NodeType.VMModelGroup.Equals(treeNode.NodeType) ||
                NodeType.VMSModelGroup.Equals(treeNode.NodeType))
            {
                // The three model-group types never get a resource, and the check runs before any
                // name is built. CreateTreeNode therefore returns null for them.
                return null;
            }

            try
            {
                // The node's type, not its name or class, chooses the object name, through the
                // family table in GetConfigSectionName.
                string configName = GetConfigSectionName(viewType, treeNode.NodeType);
                return ctx.GetObject(configName) as ITreeNodeResource;
            }
            catch (NoSuchObjectDefinitionException e)
            {
                logger.Error(string.Format("Node id:{0}.  This node is unknown.", treeNode.Identifier), e);
                // A missing Spring definition is logged with the node's identifier and turned into
                // null, so CreateTreeNode skips the node instead of failing.
                return null;
            }
        }

        /// <summary>
        ///  以NodeType为索引获取setting资源信息
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        private static ITreeNodeResource GetTreeResource(ViewType viewType, NodeType nodeType)
        {
            HttpApplicationState appCache = HttpContext.Current.Application;
            IApplicationContext ctx = appCache["AppContext"] as IApplicationContext;
            //Model Group不设置资源信息
            if (NodeType.PhysicalModelGroup.Equals(nodeType) ||
                NodeType.VMModelGroup.Equals(nodeType) ||
                NodeType.VMSModelGroup.Equals(nodeType))
            {
                // Same model-group exclusion as the TALTANORNode overload, so both routes return
                // null for these types.
                return null;
            }

            try
            {
                string configName = GetConfigSectionName(viewType, nodeType);
                return ctx.GetObject(configName) as ITreeNodeResource;
            }
            catch (NoSuchObjectDefinitionException e)
            {
                logger.Error(string.Format("Node type:{0}.  This node is unknown.", nodeType.ToString()), e);
                return null;
            }
        }

        /// <summary>
        /// Builds the Spring object name as view, family and type. The switch picks a family
        /// pattern, and string.Format fills {0} with the converted view type and {1} with the
        /// converted node type. If those conversions give V and T, a Blade becomes "V_Machine_T", a
        /// DiskArray "V_Storage_T", and a type outside every case "V_T". Moving a NodeType between
        /// cases changes which Spring definition its nodes need.
        /// </summary>
        private static string GetConfigSectionName(ViewType viewType, NodeType nodeType)
        {
            string configName = "";
            switch (nodeType)
            {
                case NodeType.Unitary:
                case NodeType.Blade:
                case NodeType.Partition:
                case NodeType.VMwareVM:
                case NodeType.VMwareVMS:
                case NodeType.VMwareMasterVM:
                case NodeType.VMwareMasterReplicaVM:
                case NodeType.VMwareEdgeCacheReplicaVM:
                case NodeType.VMwareDifferentialCloneVM:
                case NodeType.XenVM:
                case NodeType.XenVMS:
                case NodeType.XenMasterVM:
                case NodeType.XenMasterReplicaVM:
                case NodeType.XenEdgeCacheReplicaVM:
                case NodeType.XenDifferentialCloneVM:
                case NodeType.HyperVVM:
                case NodeType.HyperVVMS:
                case NodeType.HyperVMasterVM:
                case NodeType.HyperVMasterReplicaVM:
                case NodeType.HyperVEdgeCacheReplicaVM:
                case NodeType.HyperVDifferentialCloneVM:
                case NodeType.LostVM:
                case NodeType.KvmVM:
                case NodeType.KvmVMS:
                case NodeType.KvmMasterVM:
                case NodeType.KvmMasterReplicaVM:
                case NodeType.KvmEdgeCacheReplicaVM:
                case NodeType.KvmDifferentialCloneVM:
                    // Hardware machines and each hypervisor's VM variants, including the VMS types
                    // and LostVM, share the Machine family.
                    configName = "{0}_Machine_{1}";
                    break;

                case NodeType.UserGroup:
                case NodeType.RackGroup:
                case NodeType.DataCenter:
                case NodeType.SmartGroup:
                    // Physical grouping containers.
                    configName = "{0}_PhysicalGroup_{1}";
                    break;

                case NodeType.CategoryGroup:
                case NodeType.OperationGroup:
                case NodeType.OrganizationGroup:
                    // Server groups by category, operation and organization.
                    configName = "{0}_ServerGroup_{1}";
                    break;

                case NodeType.DiskArray:
                    configName = "{0}_Storage_{1}";
                    break;

                case NodeType.SwitchGroup:
                case NodeType.LBGroup:
                case NodeType.FirewallGroup:
                case NodeType.SwitchBlade:
                case NodeType.GeneralSwitch:
                case NodeType.LoadBalancer:
                case NodeType.DistributedVirtualSwitch:
                    // Network device groups and the devices themselves share one family.
                    configName = "{0}_NetworkDevice_{1}";
                    break;

                case NodeType.VirtualCenter:
                case NodeType.XenPoolMaster:
                case NodeType.HyperVManager:
				case NodeType.HyperVCluster:
                case NodeType.StandaloneEsxManager:
                case NodeType.KvmManager:
                    // Hypervisor managers and clusters; IsVMManager tests this same set of six
                    // types.
                    configName = "{0}_Manager_{1}";
                    break;
                case NodeType.OSImageGroup:
                case NodeType.TemplateGroup:
                case NodeType.BackupTaskGroup:
                case NodeType.AppAndUpdateGroup:
                case NodeType.ScriptGroup:
                case NodeType.OtherSoftwareGroup:
                case NodeType.OSImageScenario:
                case NodeType.BackupTaskScenario:
                case NodeType.AppAndUpdateScenario:
                case NodeType.Script:
                case NodeType.LocalScript:
                case NodeType.FullCloneTemplate:
                case NodeType.HWProfileCloneTemplate:
                case NodeType.DifferentialCloneTemplate:
                case NodeType.DiskCloneTemplate:
                case NodeType.OtherSoftware:
                case NodeType.ScenarioImage:
                case NodeType.DeployFileGroup:
                case NodeType.DeployFile:
                case NodeType.BackupImageGroup:
                case NodeType.BackupImageScenario:
                    // Software groups and their items share one family; each group's label also
                    // comes from GetCurrentNameByTALTANORNode.
                    configName = "{0}_Software_{1}";
                    break;
                default:
                    // Any type not listed above, such as SigmaBlade or UPS, gets a name with no
                    // family segment.
                    configName = "{0}_{1}";
                    break;
            }

            return string.Format(configName, TALTANORUtility.ConvertEnumTypeToString(viewType), TALTANORUtility.ConvertEnumTypeToString(nodeType));
        }

        /// <summary>
        /// create ExtJs tree node by TALTANOR node
        /// </summary>
        /// <param name="taltanorNode">taltanorNode</param>
        /// <returns></returns>
        public static TALTANORTreeNode CreateTreeNode(ViewType viewType, TALTANORNode taltanorNode)
        {

            TALTANORTreeNode node = new TALTANORTreeNode();

            // The resource lookup decides whether a node is built. Model groups, a failed lookup
            // and a missing Spring definition all give null, and then no tree node is returned at
            // all.
            ITreeNodeResource nodeResource = TALTANORTreeUtil.GetTreeResource(viewType, taltanorNode);

            //physical or setting allow empty
            if (nodeResource == null)
            {
                return null;
            }

            node.id = taltanorNode.Identifier.ToString("N");
            // Group nodes get a fixed localized label; other nodes show their own Name.
            node.text = GetCurrentNameByTALTANORNode(taltanorNode);
            node.Value = taltanorNode;
            // The tooltip is appended directly after the label. For example, a Unitary server with
            // status Normal and no summary gets its name followed by " [<normal text>] ".
            node.title = GetCurrentNameByTALTANORNode(taltanorNode) + GetTreeNodeToolTip(taltanorNode.GroupMachineSummary, taltanorNode.NodeType, taltanorNode.NodeStatus);
            node.icon = GetTreeNodeIconUrl(taltanorNode, nodeResource);
            // True only when the PartsStatusNotified bit is set, whatever other status bits are
            // present.
            node.hasStatusChange = (taltanorNode.NodeStatus & NodeStatus.PartsStatusNotified) == NodeStatus.PartsStatusNotified;

            return node;
        }

        /// <summary>
        /// 获取不国际化的树节点当前名称：配置里有定义标签名的取标签定义值，需要动态赋值的标签，略过该标签
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static string GetCurrentNameByTALTANORNode(TALTANORNode treeNode)
        {
            // Only the group types listed here take a resource string. Items inside those groups,
            // and all other types, fall through to their own Name.
            switch (treeNode.NodeType)
            {
                case NodeType.OSImageGroup:
                    return Resources.Messages.TreeNode_Resource_OsImage;
                case NodeType.BackupTaskGroup:
                    return Resources.Messages.TreeNode_Resource_BackupTask;
                case NodeType.BackupImageGroup:
                    return Resources.Messages.TreeNode_Resource_BackupImage;
                case NodeType.AppAndUpdateGroup:
                    return Resources.Messages.TreeNode_Resource_AppUpdate;
                case NodeType.ScriptGroup:
                    return Resources.Messages.Text_Script;
                case NodeType.DeployFileGroup:
                    return Resources.Messages.Text_File;
                case NodeType.TemplateGroup:
                    return Resources.Messages.Text_Template;
                case NodeType.OtherSoftwareGroup:
                    return Resources.Messages.TreeNode_Resource_Other;
                case NodeType.SwitchGroup:
                    return Resources.Messages.TreeNode_Resource_Switch;
                case NodeType.LBGroup:
                    return Resources.Messages.TreeNode_Resource_LoadBalancer;
                case NodeType.FirewallGroup:
                    return Resources.Messages.TreeNode_Resource_Firewall;
                default:
                    return treeNode.Name;
            }
        }
        
        /// <summary>
        /// Summary counts override the node's own status: a node with any child error or warning
        /// shows Error or Warning before its own flags are consulted. Nodes with no summary, or
        /// with zero errors and zero warnings, fall through to GetIconByNodeStatus.
        /// </summary>
        private static string GetTreeNodeIconUrl(TALTANORNode taltanorNode, ITreeNodeResource nodeResource)
        {
            // 含故障或警告的组、笔记本电脑、台式电脑的节点
            if (taltanorNode.GroupMachineSummary != null)
            { 
                if (taltanorNode.GroupMachineSummary.Error > 0 || taltanorNode.GroupMachineSummary.Warning > 0)
                {
                    //机器或组下面子都Error 或 自己本身状态为Error 显示Error
                    if (taltanorNode.GroupMachineSummary.Error > 0 || ((taltanorNode.NodeStatus & NodeStatus.Error) == NodeStatus.Error))
                    {
                        // Error wins when any child is in error or the node's own Error bit is
                        // set. For example, Error 0 and Warning 3 with the node's own status
                        // Normal gives the Warning icon below.
                        return nodeResource.TreeIcons["Error"];
                    }

                    return nodeResource.TreeIcons["Warning"];
                }
            }

            return GetIconByNodeStatus(taltanorNode, nodeResource);
        }

        /// <summary>
        /// 获取按照节点状态的图标
        /// </summary>
        private static string GetIconByNodeStatus(TALTANORNode taltanorNode, ITreeNodeResource nodeResource)
        {
            // 只有Normal，Pool, Lost, DeletePending, Discovered，Unknown状态的资源采用
            if ("hasOnlyOneStatus".Equals(CheckNodeStatus(taltanorNode.NodeType)))
            {
                // Types outside both CheckNodeStatus lists always get the Normal icon, whatever
                // bits NodeStatus holds.
                return nodeResource.TreeIcons["Normal"];
            }
            // 只有normal状态和deletepending状态的资源采用（服务通知状态，网卡，cpu，内存，开关机器状态等资源类型）
            if ("hasTwoStatus".Equals(CheckNodeStatus(taltanorNode.NodeType)))
            {
                // Software items distinguish only DeletePending from everything else.
                if ((taltanorNode.NodeStatus & NodeStatus.DeletePending) == NodeStatus.DeletePending)
                {
                    return nodeResource.TreeIcons["DeletePending"];
                }

                return nodeResource.TreeIcons["Normal"];
            }

            // From here the order of tests is the priority, and the first match decides. A status
            // carrying both the Normal and Error bits shows Normal, PowerOn or Suspend, and
            // PowerOn beats PowerSuspend. Each test requires every bit of its flag to be set.
            if ((taltanorNode.NodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
            {
                if ((taltanorNode.NodeStatus & NodeStatus.PowerOn) == NodeStatus.PowerOn)
                {
                    return nodeResource.TreeIcons["PowerOn"];
                }
                else if ((taltanorNode.NodeStatus & NodeStatus.PowerSuspend) == NodeStatus.PowerSuspend)
                {
                    return nodeResource.TreeIcons["Suspend"];
                }

                return nodeResource.TreeIcons["Normal"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Error) == NodeStatus.Error)
            {
                return nodeResource.TreeIcons["Error"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Warning) == NodeStatus.Warning)
            {
                return nodeResource.TreeIcons["Warning"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Maintenance) == NodeStatus.Maintenance)
            {
                return nodeResource.TreeIcons["Maintenance"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Execute) == NodeStatus.Execute)
            {
                return nodeResource.TreeIcons["Execute"];
            }

            // Pool nodes show their power state first and fall back to the Pool icon only when
            // neither PowerOn nor PowerSuspend is set.
            if ((taltanorNode.NodeStatus & NodeStatus.Pool) == NodeStatus.Pool)
            {
                if ((taltanorNode.NodeStatus & NodeStatus.PowerOn) == NodeStatus.PowerOn)
                {
                    return nodeResource.TreeIcons["PowerOn"];
                }
                else if ((taltanorNode.NodeStatus & NodeStatus.PowerSuspend) == NodeStatus.PowerSuspend)
                {
                    return nodeResource.TreeIcons["Suspend"];
                }
                return nodeResource.TreeIcons["Pool"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Lost) == NodeStatus.Lost)
            {
                return nodeResource.TreeIcons["Lost"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.DeletePending) == NodeStatus.DeletePending)
            {
                return nodeResource.TreeIcons["DeletePending"];
            }

            if ((taltanorNode.NodeStatus & NodeStatus.Discovered) == NodeStatus.Discovered)
            {
                return nodeResource.TreeIcons["Discovered"];
            }

            // Reached when none of the tested flags match.
            return nodeResource.TreeIcons["Unknown"];
        }

        /// <summary>
        /// 获取tooltip
        /// </summary>
        private static string GetTreeNodeToolTip(GroupMachineSummary summary, NodeType nodeType, NodeStatus status)
        {
            // Stays "" when nothing applies, so the title is just the label. This happens, for
            // example, for a hasOnlyOneStatus type with no summary, or with a summary that has
            // zero errors and zero warnings.
            string tip = "";
            // 是组，台式机，笔记本电脑，VMS，VM Manager的节点
            if (summary != null)
            {
                // 是组，台式机，笔记本电脑，VMS，VM Manager的节点并且子节点有异常或警告的情况
                if (summary.Error > 0 || summary.Warning > 0)
                {
                    // With child errors or warnings, only VMS and VM-manager nodes describe their
                    // own status: VMS always, managers only when their own Error bit is set. Every
                    // node in this branch then gets the counts; for example, Error 2 and Warning 1
                    // append " [<error text>:2] [<warning text>:1]".
                    if (IsVMS(nodeType))
                    {
                        tip += GetTooltipByNodeStatus(status);
                        tip += string.Format(" {0} ", Resources.Messages.Text_OwnedVM);
                    }
                    else if (IsVMManager(nodeType))
                    {
                        if ((status & NodeStatus.Error) == NodeStatus.Error)
                        {   //又异常,又警告显示 （Error: 2 Warning: 1）
                            tip += GetTooltipByNodeStatus(status);
                            tip += string.Format(" {0} ", Resources.Messages.Text_OwnedVMVMS);
                        }
                    }

                    tip += string.Format(" [{0}:{1}] [{2}:{3}]", Resources.Messages.Text_MachineStatus_Error, summary.Error.ToString(), Resources.Messages.Text_MachineStatus_Warning, summary.Warning.ToString());
                }
                else
                {
                    // Without child problems the summary adds nothing, and the text matches the
                    // no-summary branch below. CheckNodeStatus returns one family, so at most one
                    // of these two blocks adds text.
                    if ("hasMultiStatus".Equals(CheckNodeStatus(nodeType)))
                    {
                        tip += GetTooltipByNodeStatus(status);
                    }
                    if ("hasTwoStatus".Equals(CheckNodeStatus(nodeType)))
                    {
                        if ((status & NodeStatus.DeletePending) == NodeStatus.DeletePending)
                        {
                            // Software items in DeletePending show the Warning status text, the
                            // same text GetTooltipByNodeStatus uses for Lost and DeletePending.
                            tip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning"));
                        }
                    }
                }
            }
            else
            {
                if ("hasMultiStatus".Equals(CheckNodeStatus(nodeType)))
                {
                    tip += GetTooltipByNodeStatus(status);
                }
                if ("hasTwoStatus".Equals(CheckNodeStatus(nodeType)))
                {
                    if ((status & NodeStatus.DeletePending) == NodeStatus.DeletePending)
                    {
                        tip += string.Format(" [{0}] ", (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning"));
                    }
                }
            }

            return tip;
        }

        /// <summary>
        /// True for the four per-hypervisor VMS types, which also belong to the Machine family and
        /// the hasMultiStatus list.
        /// </summary>
        private static bool IsVMS(NodeType nodeType)
        {
            if (nodeType == NodeType.VMwareVMS ||
                nodeType == NodeType.XenVMS ||
                nodeType == NodeType.HyperVVMS ||
                nodeType == NodeType.KvmVMS)
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Sorts node types into three status families, returned as strings that callers compare
		/// with Equals. hasMultiStatus covers machines, groups, devices, VMs and managers;
		/// hasTwoStatus covers software items; hasOnlyOneStatus covers everything else, including
		/// the software groups. A type left out of both lists gets only the Normal icon and no
		/// status tooltip.
		/// </summary>
		private static string CheckNodeStatus(NodeType nodeType)
        {
            switch (nodeType)
            {
                case NodeType.Unitary:
                case NodeType.Blade:
                case NodeType.Partition:
                case NodeType.CategoryGroup:
                case NodeType.OperationGroup:
                case NodeType.UserGroup:
                case NodeType.RackGroup:
                case NodeType.DataCenter:
                case NodeType.SwitchBlade:
                case NodeType.GeneralSwitch:
                case NodeType.LoadBalancer:
                case NodeType.DiskArray:
                case NodeType.SigmaBlade:
                case NodeType.AsAmA:
                case NodeType.VMwareVM:
                case NodeType.VMwareVMS:
                case NodeType.VMwareMasterVM:
                case NodeType.VMwareMasterReplicaVM:
                case NodeType.VMwareEdgeCacheReplicaVM:
                case NodeType.VMwareDifferentialCloneVM:
                case NodeType.XenVM:
                case NodeType.XenVMS:
                case NodeType.XenMasterVM:
                case NodeType.XenMasterReplicaVM:
                case NodeType.XenEdgeCacheReplicaVM:
                case NodeType.XenDifferentialCloneVM:
                case NodeType.HyperVVM:
                case NodeType.HyperVVMS:
                case NodeType.HyperVMasterVM:
                case NodeType.HyperVMasterReplicaVM:
                case NodeType.HyperVEdgeCacheReplicaVM:
                case NodeType.HyperVDifferentialCloneVM:
                case NodeType.LostVM:
                case NodeType.VirtualCenter:
                case NodeType.XenPoolMaster:
                case NodeType.HyperVManager:
				case NodeType.HyperVCluster:
                case NodeType.StandaloneEsxManager:
                case NodeType.KvmVM:
                case NodeType.KvmVMS:
                case NodeType.KvmMasterVM:
                case NodeType.KvmMasterReplicaVM:
                case NodeType.KvmEdgeCacheReplicaVM:
                case NodeType.KvmDifferentialCloneVM:
                case NodeType.KvmManager:
                case NodeType.DistributedVirtualSwitch:
                case NodeType.OrganizationGroup:
                case NodeType.CustomObject:
                case NodeType.CustomPhysicalSwitch:
                case NodeType.CustomDiskArray:
                case NodeType.FCSwitch:
                case NodeType.UPS:
                case NodeType.EMCard:
                    return "hasMultiStatus";
                case NodeType.OSImageScenario:
                case NodeType.BackupTaskScenario:
                case NodeType.AppAndUpdateScenario:
                case NodeType.Script:
                case NodeType.LocalScript:
                case NodeType.FullCloneTemplate:
                case NodeType.HWProfileCloneTemplate:
                case NodeType.DifferentialCloneTemplate:
                case NodeType.DiskCloneTemplate:
                case NodeType.OtherSoftware:
                case NodeType.DeployFile:
                case NodeType.BackupImageScenario:
                    return "hasTwoStatus";
                default:
                    break;
            }
            return "hasOnlyOneStatus";
        }

        /// <summary>
        /// 判断是不是VCMS
        /// </summary>
        /// <param name="nodeType">节点类型</param>
        /// <returns></returns>
        private static bool IsVMManager(NodeType nodeType)
        {
            //是VCMS
            if (nodeType == NodeType.VirtualCenter ||
                nodeType == NodeType.XenPoolMaster ||
                nodeType == NodeType.HyperVManager ||
                nodeType == NodeType.StandaloneEsxManager ||
                nodeType == NodeType.HyperVCluster ||
                nodeType == NodeType.KvmManager)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same priority as GetIconByNodeStatus, except that Lost and DeletePending share
        /// one test that yields the Warning text. The chosen text is wrapped as " [text] " with a
        /// space on each side, so appended pieces stay separated.
        /// </summary>
        private static string GetTooltipByNodeStatus(NodeStatus nodeStatus)
        {
            string toolTip = "";
            if ((nodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
            {
                if ((nodeStatus & NodeStatus.PowerOn) == NodeStatus.PowerOn)
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_PowerOn");
                }
                else if ((nodeStatus & NodeStatus.PowerSuspend) == NodeStatus.PowerSuspend)
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Suspend");
                }
                else
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Normal");
                }
            }
            else if ((nodeStatus & NodeStatus.Error) == NodeStatus.Error)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Error");
            }
            else if ((nodeStatus & NodeStatus.Warning) == NodeStatus.Warning)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning");
            }
            else if ((nodeStatus & NodeStatus.Maintenance) == NodeStatus.Maintenance)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Maintenance");
            }
            else if ((nodeStatus & NodeStatus.Execute) == NodeStatus.Execute)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Execute");
            }
            else if ((nodeStatus & NodeStatus.Pool) == NodeStatus.Pool)
            {
                if ((nodeStatus & NodeStatus.PowerOn) == NodeStatus.PowerOn)
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_PowerOn");
                }
                else if ((nodeStatus & NodeStatus.PowerSuspend) == NodeStatus.PowerSuspend)
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Suspend");
                }
                else
                {
                    toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Pool");
                }
            }
            else if ((nodeStatus & NodeStatus.Lost) == NodeStatus.Lost || (nodeStatus & NodeStatus.DeletePending) == NodeStatus.DeletePending)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Warning");
            }
            else if ((nodeStatus & NodeStatus.Discovered) == NodeStatus.Discovered)
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Discovered");
            }
            else
            {
                toolTip = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_SummaryStatus_Unknown");
            }

            return string.Format(" [{0}] ", toolTip);
        }
    }
}
