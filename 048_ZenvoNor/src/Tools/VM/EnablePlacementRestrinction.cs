/*
 * Turns placement restriction on for a VMServer group. It finds the group by name in the group
 * view tree and sends SetOptimizedPlacement a one-entry option dictionary that sets
 * "PlacementRestriction" to "Enabled". Any option on the command line is rejected in ParseParams
 * before Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    /// <summary>
    /// Processes a enable-rule subcommand.
    /// </summary>
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    [Command("vmop enable-rule", Help = "COMMANDEnablePlacementRestriction",
        Description = "TargetEnablePlacementRestriction")]
    class EnablePlacementRestrinction : CommandBase
    {
        // Gets and checks the command parameters.
        protected override bool ParseParams(string[] args)
        {
            // Any option at all fails the parse, because the command takes only the group name.
            if (OptionParamTable.Count > 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, "Parameter", "GroupName");
                return false;
            }
            return true;
        }

        // Executes an enable-rule command.
        protected override string Invoke()
        {
            string groupName = CommandParams[0];
            TreeNodeItem[] modelNode = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView);

            TreeNodeItem groupNode = VmOperationUtility.GetModelNode(modelNode,
                                                                     ServerGroupType.VMServer,
                                                                     groupName);
            Guid groupId = groupNode.Guid;

            Dictionary<string, string> options = new Dictionary<string, string>();
            // The dictionary holds only this key, so SetOptimizedPlacement is sent only the
            // restriction setting.
            options.Add("PlacementRestriction", "Enabled");
            Context.Instance.Proxy.SetOptimizedPlacement(groupId, options);
            // Null is returned once the service call has been made.
            return null;
        }
    }
}
