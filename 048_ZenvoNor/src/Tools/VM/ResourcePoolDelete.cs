/*
 * Deletes one resource pool, found either by name alone or by a group path plus a name, and fails
 * with an ArgumentException when no pool can be resolved. Invoke picks the lookup from how many
 * parameters were given: one parameter means a name-only lookup, and two mean the path comes first
 * and the name second. The path lookup checks that the group is a general group with a VM server
 * subgroup. It then looks for the name in that group's pools and, if needed, in the sub-pools of
 * one of them. The resolved identifier is passed to the proxy's delete call.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// resourcepool deleteを処理するクラス
    /// </summary>
    [Command("resourcepool delete", Help = "COMMANDResourcePoolDelete",Description="TargetResourcePoolDelete")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2)]
    [Command("delete-resource-pool", Alias = "resourcepool delete")]
    [Command("delete resourcepool", Alias = "resourcepool delete")]
    class ResourcePoolDelete : CommandBase
    {
        protected override string Invoke()
        {
            Logger.StartMessage();
            string resourcePoolName = string.Empty;
            Guid id = Guid.Empty;

            // With one parameter, a name that matches nothing gives Guid.Empty, which the check
            // below turns into a NotFound error.
            if (CommandParams.Length == 1)
            {
                resourcePoolName = CommandParams[0];
                id = GetResourcePoolCompoundId(resourcePoolName);
            }
            else if (CommandParams.Length > 1)
            {
                resourcePoolName = CommandParams[1];
                id = GetResourcePoolCompoundId(CommandParams[0], resourcePoolName);
            }

            if (id == Guid.Empty)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.NotFound, "ResourcePoolName", resourcePoolName));

            // The proxy takes an array of identifiers, so the single pool is wrapped in a
            // one-element array.
            Context.Instance.Proxy.DeleteResourcePool(new Guid[] { id });
            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// Returns the Identifier of the first key that the dictionary enumerates, or Guid.Empty
        /// when the name matches no pool. If several pools share the name, which one is deleted
        /// depends on dictionary order.
        /// </summary>
        private Guid GetResourcePoolCompoundId(string resourcePoolName)
        {
            Dictionary<ResourcePoolCompound, ServerGroup> dictionary =
                  Context.Instance.Proxy.GetResourcePoolByName(resourcePoolName);
            foreach (ResourcePoolCompound key in dictionary.Keys)
            {
                return key.Identifier;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Resolves the group at groupPath, checks it, and then matches resourcePoolName
        /// case-insensitively under the current culture. The match is tried first against the
        /// group's own pools and then against the sub-pools of the last pool enumerated. A name
        /// that matches in neither place raises NotFound2.
        /// </summary>
        private Guid GetResourcePoolCompoundId(string groupPath, string resourcePoolName)
        {
            int hitCount;
            ZenvoNor.DataAccess.TreeNodeItem node =
                ZenvoNor.Tools.Util.Utility.GetTargetTreeNodeItem(
                    ZenvoNor.DataAccess.ViewType.GroupView, groupPath, out hitCount);
            
            if (node == null)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.NotFound, "Path", groupPath));

            // Only a general group can hold the pool; any other group type is reported as a type
            // error that names the actual type.
            if (node.GroupType != ServerGroupType.General)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.TypeError, "Path", node.GroupType));

            // The error message quotes the raw first parameter, which is the same string as
            // groupPath.
            if (!CheckVMServerGroup(node.Guid))
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, "Path", CommandParams[0]));

            Dictionary<ResourcePoolCompound, ServerGroup> dictionary =
                  Context.Instance.Proxy.GetResourcePool(node.Guid);
            if (dictionary.Count <= 0)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                    Resource.ResourcePoolNotFound, groupPath));
            
            ResourcePoolCompound parentResourcePool = null;
            // Each pass overwrites parentResourcePool, so after the loop it holds the last key in
            // enumeration order. For example, with pools A and B and the name "C", the sub-pools
            // of B are searched next.
            foreach (ResourcePoolCompound rpc in dictionary.Keys)
            {
                parentResourcePool = rpc;
                if (string.Equals(rpc.Name, resourcePoolName, StringComparison.CurrentCultureIgnoreCase))
                    return rpc.Identifier;
            }
            if (parentResourcePool == null)
                return Guid.Empty;

            Dictionary<ResourcePoolCompound, ServerGroup> dictionary2 =
                  Context.Instance.Proxy.EnumerateSubResourcePool(parentResourcePool.Identifier);
            foreach (ResourcePoolCompound rpc in dictionary2.Keys)
            {
                if (string.Equals(rpc.Name, resourcePoolName, StringComparison.CurrentCultureIgnoreCase))
                    return rpc.Identifier;
            }

            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                Resource.NotFound2, "ResourcePoolName", resourcePoolName, groupPath));
        }

        /// <summary>
        /// Returns true as soon as one direct subgroup has type VMServer. Deeper levels are not
        /// examined.
        /// </summary>
        private bool CheckVMServerGroup(Guid id)
        {
            ServerGroupCollection sgc = Context.Instance.Proxy.EnumerateSubgroup(id);
            foreach (ServerGroup sg in sgc)
            {
                if (sg.Type == ServerGroupType.VMServer)
                    return true;
            }
            return false;
        }
    }
}
