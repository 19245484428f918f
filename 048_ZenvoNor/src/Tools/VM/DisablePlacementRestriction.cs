using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    // [Description]
    // 1. vmop disable-rule
    //   Disable placement restriction.
    // 2. vmop enable-rule
    //   Enable placement restriction.
    //
    // [Command format]
    // taltanor vmop (disable|enable)-rule <vmServerGroupName>
    //   <vmServerGroupName> Path of the VMServer group.
    //
    // [StructuredOutputs]

    /// <summary>
    /// Processes a disable-rule subcommand.
    /// </summary>
    [Command("vmop disable-rule", Help = "COMMANDDisablePlacementRestriction",
        Description = "TargetDisablePlacementRestriction")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    class DisablePlacementRestriction : CommandBase
    {
        /// <summary>
        /// Gets and checks the command parameters.
        /// </summary>
        /// <param name="args">Parameters.</param>
        /// <returns>true for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Options are not accepted; the only parameter is the group name.
            if (OptionParamTable.Count > 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", "GroupName");
                return false;
            }
            return true;
        }

        // Executes a disable-rule command.
        protected override string Invoke()
        {
            string groupName = CommandParams[0];
            TreeNodeItem[] modelNode = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView);

            // The VM server group is resolved by name within the group view.
            TreeNodeItem groupNode = VmOperationUtility.GetModelNode(modelNode,
                                                                     ServerGroupType.VMServer,
                                                                     groupName);
            Guid groupId = groupNode.Guid;

            Dictionary<string, string> options = new Dictionary<string, string>();
            // Disabling is a single option, sent with the same key that enable-rule sets to
            // "Enabled".
            options.Add("PlacementRestriction", "Disabled");
            Context.Instance.Proxy.SetOptimizedPlacement(groupId, options);
            return null;
        }
    }
}
