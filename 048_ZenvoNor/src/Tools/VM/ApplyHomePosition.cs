namespace ZenvoNor.Tools.VM
{
    #region Using directives

    using System;
    using System.Globalization;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;

    #endregion

    /// <summary>
    /// Command "ApplyHomePosition" execution class
    /// </summary>
    [Command("vmop apply-position", Help = "COMMANDApplyHomePosition", Description = "TargetApplyHomePosition")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 4, Options = new string[] { "-key" })]
    internal class ApplyHomePosition : CommandBase
    {
        /// <summary>
        /// The keyword for commad execution.
        /// </summary>
        private string keyword;

        /// <summary>
        /// Execute the command to check the parameters
        /// </summary>
        /// <param name="args">Input parameter list</param>
        /// <returns>true : successful the check false : Failed to check</returns>
        protected override bool ParseParams(string[] args)
        {
            // Check the minimum and maximum command params
            if (CommandParams.Length < 1 || CommandParams.Length > 2)
            {
                // One or two positionals, the group and an optional host. The attribute's 3..4
                // range also counts "-key" and its value.
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Check the option table contains the "-key" option.
            if (OptionParamTable.ContainsKey("-key"))
            {
                // Check the option format
                if (OptionParamTable["-key"].Length != 1)
                {
                    this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-key");
                    return false;
                }

                this.keyword = OptionParamTable["-key"][0];
            }
            else
            {
                // "-key" is mandatory; leaving it out fails the parse.
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-key");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Execute the command of ApplyHomePosition
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            // Initialization.
            string groupName = this.CommandParams[0].Replace('/', '\\');
            Guid targetGroupId; // The group ID to be applied of TreeNodeItem.Guid.
            Guid groupId; // The group ID of TreeNodeItem.Guid.
            Guid modelId = Guid.Empty; // The model ID of TreeNodeItem.Guid.
            Guid targetHostId = Guid.Empty; // The host ID of TreeNodeItem.Guid.

            // Enumerate tree node items of group view.
            TreeNodeItem[] treeNodeItemsGroup = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            
            // Search group node by arguments 1.
            TreeNodeItem treeNodeItemGroup = SelectGroupNode(treeNodeItemsGroup, groupName);

            // Get the group and model ids.
            targetGroupId = treeNodeItemGroup.Guid;
            // A general group is its own group id. For any other node the node is a model, so its
            // parent becomes the group and the node itself the model.
            if (treeNodeItemGroup.GroupType == ServerGroupType.General)
            {
                groupId = targetGroupId;
            }
            else
            {
                groupId = treeNodeItemGroup.ParentId;
                modelId = targetGroupId;
            }

            // Search host node by arguments 2
            if (this.CommandParams.Length > 1)
            {
                // With no host argument the id stays empty, which applies to the whole target
                // group.
                targetHostId = VmOperationUtility.GetSourceHostId(treeNodeItemsGroup, CommandParams[1], groupId, modelId);
            }

            // Apply the home position.
            string jobId = Context.Instance.Proxy.ApplyHomePosition(targetGroupId, targetHostId, this.keyword);

            return jobId;
        }

        /// <summary>
        /// Select tree node items of group
        /// </summary>
        /// <param name="treeNode">tree node items of group</param>
        /// <param name="groupName">server group name</param>
        /// <returns>tree node items of group</returns>
        private TreeNodeItem SelectGroupNode(TreeNodeItem[] treeNode, string groupName)
        {
            TreeNodeItem treeNodeItemsGroup = VmOperationUtility.SelectGroupNode(treeNode, groupName, ServerGroupType.Unknown);

            ValidateGroupNodeType(treeNodeItemsGroup, treeNode);

            return treeNodeItemsGroup;
        }

        /// <summary>
        /// Validate server group type of tree node items
        /// </summary>
        /// <param name="groupNode">node of server group</param>
        /// <param name="treeNodeAll">all nodes of tree</param>
        private void ValidateGroupNodeType(TreeNodeItem groupNode, TreeNodeItem[] treeNodeAll)
        {
            // The node passes if it is a VM or host group itself, or if any direct child is.
            // Deeper descendants are not checked.
            if (groupNode.GroupType == ServerGroupType.VM ||
                groupNode.GroupType == ServerGroupType.VMServer)
            {
                return;
            }

            foreach (TreeNodeItem tempNode in treeNodeAll)
            {
                if (tempNode.ParentId != groupNode.Guid)
                {
                    continue;
                }

                if (tempNode.GroupType == ServerGroupType.VM ||
                    tempNode.GroupType == ServerGroupType.VMServer)
                {
                    return;
                }
            }

            throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupName", groupNode.Name));
        }
    }
}
