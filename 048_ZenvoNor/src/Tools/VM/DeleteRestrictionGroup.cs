using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    /// <summary>
    /// [Description]
    /// 1.vmop delete-group
    ///   Deletes restriction groups
    /// 
    /// [Command format]
    /// taltanor vmop delete-group <vmServerGroupName> <restrictionGroupName>
    ///   <vmServerGroupName>
    ///     Path of the VMServer group.
    ///   <restrictionGroupName>
    ///     Name of the restriction group.
    /// 
    /// [StructuredOutputs]
    /// </summary>
    [Command("vmop delete-group", Help = "COMMANDDeleteRestrictionGroup",
        Description = "TargetDeleteRestrictionGroup")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class DeleteRestrictionGroup : CommandBase
    {
        // Group name.
        private string groupName;
        private string restGroupName;

        /// <summary>
        /// Gets and checks commande parameters.
        /// </summary>
        /// <param name="args">Parameters.</param>
        /// <returns>True for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }
            // Forward slashes are turned into backslashes, so "a/b" and "a\b" name the same group
            // path.
            groupName = (CommandParams[0]).Replace('/','\\');
            restGroupName = CommandParams[1];
            return true;
        }

        /// <summary>
        /// Performs delete restriction group. 
        /// </summary>
        /// <returns>Standard message string.</returns>
        protected override string Invoke()
        {
            TreeNodeItem[] groupAll = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView);
            // Get specified group
            TreeNodeItem mGroup = VmOperationUtility.GetGroupForRestrictionGroup(groupAll, groupName);

            // Restriction groups are listed for the resolved group only, so a name under another
            // group is not found.
            RestrictionGroup[] restGroupAll = Context.Instance.Proxy.EnumerateRestrictionGroup(mGroup.Guid, RestrictionGroupType.None);
            RestrictionGroup matchRestGroup = VmOperationUtility.SelectRestrictionGroup(restGroupAll, restGroupName);
            // A missing restriction group is an error rather than a silent no-op.
            if (matchRestGroup == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                  "RestrictionGroupName", restGroupName));
            }

            // The restriction group is deleted by identifier, not by name.
            Context.Instance.Proxy.DeleteRestrictionGroup(matchRestGroup.Identifier);

            return null;
        }
    }
}
