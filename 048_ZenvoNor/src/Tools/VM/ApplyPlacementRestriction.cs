/*
 * Applies the optimized placement rule to a VM server group, optionally narrowed to one host. The
 * first argument names the group, which is looked up among the group-view nodes of type VMServer.
 * The optional second argument names a host inside that group.
 */
namespace ZenvoNor.Tools.VM
{
    #region Using directives
    
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;
    #endregion

    /// <summary>
    /// Command "ApplyPlacementRestriction" execution class
    /// </summary>
    [Command("vmop apply-rule", Help = "COMMANDApplyPlacementRestriction", Description = "TargetApplyPlacementRestriction")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2)]
    internal class ApplyPlacementRestriction : CommandBase
    {
        /// <summary>
        /// Execute the command of ApplyPlacementRestriction
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            // Initialization.
            string vmserver = CommandParams[0];

            TreeNodeItem[] treeNodeItems = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            TreeNodeItem targetNode = VmOperationUtility.GetModelNode(treeNodeItems, ServerGroupType.VMServer, vmserver);

            // targetGroupId
            Guid targetGroupId = targetNode.Guid;
            //targetHostId;
            Guid targetHostId = new Guid();

            // With no second argument targetHostId stays Guid.Empty (new Guid()). Otherwise the
            // host is looked up under the group's parent and the group's own Guid.
            if (CommandParams.Length > 1)
            {
                // Get sourceHostId from sourceHostName
                targetHostId = VmOperationUtility.GetSourceHostId(treeNodeItems, CommandParams[1], targetNode.ParentId, targetNode.Guid);
            }

            // The job id returned by the proxy is the command's result.
            string jobid = Context.Instance.Proxy.ApplyOptimizedPlacementRule(targetGroupId, targetHostId);

            return jobid;
        }
    }
}
