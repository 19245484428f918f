namespace ZenvoNor.Tools.VM
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;

    #endregion

    /// <summary>
    /// Command "AddMemberToRestrictionGroup" execution class
    /// </summary>
    [Command("vmop add-member", Help = "COMMANDAddMemberToRestrictionGroup", Description = "TargetAddMemberToRestrictionGroup")]
    [CommandConstants(MinParamNumber = 3)]
    internal class AddMemberToRestrictionGroup : CommandBase
    {
        #region Member variables
        /// <summary>
        /// Server group name.
        /// </summary>
        private string groupName;

        /// <summary>
        /// Restriction group name.
        /// </summary>
        private string restGroupName;

        /// <summary>
        /// Parameters of location information for member.
        /// </summary>
        private string[] addMemberLocations;
        #endregion

        /// <summary>
        /// Execute the command to check the parameters
        /// </summary>
        /// <param name="args">Input parameter list</param>
        /// <returns>true : successful the check false : Failed to check</returns>
        protected override bool ParseParams(string[] args)
        {
            // Check the minimum command params
            if (CommandParams.Length < 3)
            {
                // Needs a group, a restriction group and at least one member.
                this.ParameterCheckErrorString = String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Retrieve group name.
            this.groupName = CommandParams[0].Replace('/', '\\');

            // Retrieve restriction group name.
            this.restGroupName = CommandParams[1];

            // Retrieve "member" parameter.
            this.addMemberLocations = new string[CommandParams.Length - 2];
            // Every positional after the second is a member location, so the member list is never
            // empty.
            Array.Copy(CommandParams, 2, this.addMemberLocations, 0, CommandParams.Length - 2);

            return true;
        }

        /// <summary>
        /// Execute the command of AddMemberToRestrictionGroup
        /// </summary>
        /// <returns>Command execution error character string</returns>
        protected override string Invoke()
        {
            // Enumerate tree node items of group view.
            TreeNodeItem[] treeNodeItemsGroup = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            
            // Search group node.
            TreeNodeItem treeNodeItemServerGroup = VmOperationUtility.GetGroupForRestrictionGroup(treeNodeItemsGroup, this.groupName);

            // Validate restriction group node by input parameter group node.
            RestrictionGroup inputRestrictionGroup = VmOperationUtility.SelectRestrictionGroup(Context.Instance.Proxy.EnumerateRestrictionGroup(treeNodeItemServerGroup.Guid, RestrictionGroupType.None), restGroupName);
            // The restriction group is looked up only inside the resolved server group.
            if (inputRestrictionGroup == null)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "RestrictionGroupName", restGroupName));
            }

            // Retrieve tree node items of member.
            Dictionary<Guid, string> treeNodeItemsMember = VmOperationUtility.GetMemberMap(treeNodeItemsGroup, treeNodeItemServerGroup, addMemberLocations);

            // Create member list to change restriction group.
            List<Guid> listAllMembers = new List<Guid>(treeNodeItemsMember.Keys);
            // The call replaces the whole member set, so the existing members are merged in.
            // Members already present in the new map are not added twice.
            ServerDefinition[] serverDefinitions = Context.Instance.Proxy.EnumerateServerDefinitionByRestrictionGroup(inputRestrictionGroup.Identifier);
            foreach (ServerDefinition server in serverDefinitions)
            {
                if (!treeNodeItemsMember.ContainsKey(server.Identifier))
                {
                    listAllMembers.Add(server.Identifier);
                }
            }

            // Returns null because no job id is produced; the change is made directly.
            Context.Instance.Proxy.SetRestrictionGroup(inputRestrictionGroup.Identifier, treeNodeItemServerGroup.Guid, null, listAllMembers.ToArray());
            return null;
        }
    }
}
