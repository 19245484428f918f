/*
 * Validates the options of a create-resource-pool command and then creates the pool through the
 * proxy. ParseParams runs first and chooses one of two paths. With -root, a root pool is tied to a
 * General group that has a VM server group somewhere beneath it. Otherwise a child pool is placed
 * under a parent pool found by name, with its resource limits read from -resource. Both paths fill
 * the shared resourcePoolCompound and the group or parent id, and Invoke sends them unchanged to
 * CreateResourcePool or CreateSubResourcePool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Resource Pool を作成するクラスです。
    /// </summary>
    [Command("create-resource-pool",
             Alias = "resourcepool create")]
    [Command("resourcepool create",
             Help = "COMMANDCreateResourcePool",
             Description = "TargetCreateResourcePool")]
    [Command("create resourcepool",
             Alias = "resourcepool create")]
    [CommandConstants(Options = new string[]{"-root", "-resource", "-private", "-desc"})]
    class CreateResourcePool : CommandBase
    {
        // These four keys match the Options list in the CommandConstants attribute; -private is
        // held as keyAssign.
        private const string keyRoot = "-root";
        private const string keyResource = "-resource";
        private const string keyAssign = "-private";
        private const string keyDesc = "-desc";
        // The unit suffixes are compared after the vCPU text is lowercased, so VPC and MHz are
        // accepted as well.
        private const string unitNum = "vpc";
        private const string unitFreq = "mhz";
        // ParseParams sets isRoot, and Invoke reads it to choose between the root and child
        // creation calls.
        private bool isRoot;
        // isParentRoot is filled only on the child path, and SetResourceInformation reads it to
        // allow or reject overcommit.
        private bool isParentRoot;
        // vmsGroupId is filled only on the root path and parentPoolId only on the child path; the
        // other one stays Guid.Empty.
        private Guid vmsGroupId = Guid.Empty;
        private Guid parentPoolId = Guid.Empty;
        // assignGroupId stays Guid.Empty unless -private names exactly one group; it is passed to
        // either creation call.
        private Guid assignGroupId = Guid.Empty;
        // Parsing fills in the name, pool type, description and either the vCPU setting (root) or
        // the ResourcePools array (child), and Invoke sends the object as it is.
        private ResourcePoolCompound resourcePoolCompound = new ResourcePoolCompound();

        /// <summary>
        /// パラメータ チェック
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // The mere presence of -root selects the path; the root path takes its values from
            // -root, and the child path takes them from the positional parameters.
            if (OptionParamTable.ContainsKey(keyRoot))
            {
                isRoot = true;
                // ルートのResourcePoolを登録する場合
                if (!ParseParamsForRootResourcePool())
                {
                    return false;
                }
            }
            else
            {
                isRoot = false;
                // ルートではない場合
                if (!ParseParamsForSubResourcePool())
                {
                    return false;
                }
            }

            if (OptionParamTable.ContainsKey(keyAssign))
            {
                // -private accepts zero or one value; two or more group names are rejected.
                if (OptionParamTable[keyAssign].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, Resource.FormatError,
                        "Parameter", keyAssign);
                    return false;
                }

                // With no value the pool still becomes Dedicated, but assignGroupId stays
                // Guid.Empty.
                if (OptionParamTable[keyAssign].Length == 1)
                {
                    int index;
                    // The single -private value is resolved as a group in the GroupView tree; a
                    // name that does not resolve fails the parse.
                    TreeNodeItem item = Util.Utility.GetTargetTreeNodeItem(ViewType.GroupView, OptionParamTable[keyAssign][0], out index);
                    if (item == null)
                    {
                        this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, Resource.NotFound, keyAssign,
                            OptionParamTable[keyAssign][0]);

                        return false;
                    }
                    assignGroupId = item.Guid;
                }
                resourcePoolCompound.ResourcePoolType = ResourcePoolType.Dedicated;
            }
            else
            {
                // Pools without -private are shared, at any depth of the tree (the connector tells
                // pools only as Dedicated or Shared).
                resourcePoolCompound.ResourcePoolType = ResourcePoolType.Shared;
            }

            if (OptionParamTable.ContainsKey(keyDesc))
            {
                // -desc must carry exactly one value, so a bare -desc or two words fail.
                if (OptionParamTable[keyDesc].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, Resource.FormatError,
                        "Parameter", keyDesc);
                    return false;
                }
                resourcePoolCompound.Description = OptionParamTable[keyDesc][0];
            }

            return true;
        }

        /// <summary>
        /// ルートの ResourcePool を登録する場合の入力チェック
        /// </summary>
        /// <returns>チェック成否</returns>
        private bool ParseParamsForRootResourcePool()
        {
            // -root carries the group path, the pool name and the vCPU value in that order, for
            // example a group path, Pool1 and 4vpc.
            if (OptionParamTable[keyRoot].Length != 3)
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // -root cannot be combined with -resource; a root pool gets only the vCPU setting and
            // no ResourcePools array.
            if (OptionParamTable.ContainsKey(keyResource))
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // グループ名（フルパス）を取得
            ViewType viewType;
            string groupNameKey = OptionParamTable[keyRoot][0];
            // Forward slashes become backslashes before the path is resolved; viewType reports the
            // view the path resolved in, and it must be GroupView.
            string GroupName = ZenvoNor.Tools.Util.Utility.GetFullPath(groupNameKey.Replace('/', '\\'), ViewType.GroupView, out viewType);

            // 指定されたパスがフルパスでもない場合
            if (viewType != ViewType.GroupView || string.IsNullOrEmpty(GroupName))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "GroupName", groupNameKey);

                return false;
            }

            // グループを取得
            int index;
            // A node with an empty Guid counts as not found, the same as a null result.
            TreeNodeItem target = ZenvoNor.Tools.Util.Utility.GetTargetTreeNodeItem(ViewType.GroupView, GroupName, out index, true);

            // グループが取得できなかった場合
            if (target == null || target.Guid == Guid.Empty)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                    "GroupName", groupNameKey);
                return false;
            }

            // 仮想サーバが直接指定された場合
            if (target.GroupType == ServerGroupType.VM || target.GroupType == ServerGroupType.Physical)
            {
                // The checks run in order: a VM or Physical group gets TypeError, and any other
                // typed or non-General group gets InvalidValueError.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError,
                    "GroupType", target.GroupType);
                return false;
            }
            else if (target.MachineType != MachineType.None 
                    || target.ManagerType != ManagerType.None 
                    || target.PhysicalGroupType != PhysicalGroupType.None)
            {
                // Only a General group whose MachineType, ManagerType and PhysicalGroupType are
                // all None passes these checks.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "GroupName", groupNameKey);
                return false;
            }
            else if (target.GroupType != ServerGroupType.General)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "GroupName", groupNameKey);
                return false;
            }

            // VMサーバグループを持つか確認
            if (!this.CheckGroupType(target.Guid, ServerGroupType.VMServer))
            {
                // CheckGroupType searches the whole subtree, so a VM server group at any depth
                // below the target is enough.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "GroupName", groupNameKey);
                return false;
            }

            vmsGroupId = target.Guid;

            // Root Pool Name
            resourcePoolCompound.Name = OptionParamTable[keyRoot][1];

            // 最大仮想CPU数
            bool valueTerm = true;
            // Trace: "2000MHz" lowercases to "2000mhz", takes the mhz branch, trims to "2000" and
            // is stored as VcpuSpeed 2000; "4" has no suffix and stays VcpusPerCore 4.
            string vCPU = OptionParamTable[keyRoot][2].ToLower();
            if (vCPU.EndsWith(unitNum)) {
                // TrimEnd removes every trailing character from the set v, p and c, not the exact
                // suffix, so "4vpc" becomes "4".
                vCPU = vCPU.TrimEnd(unitNum.ToCharArray());
            } else if (vCPU.EndsWith(unitFreq)) {
                valueTerm = false;
                vCPU = vCPU.TrimEnd(unitFreq.ToCharArray());
            }
            int vcpuNumber;
            // The value must be a whole number after trimming; "2.5vpc" fails, and the error shows
            // the trimmed text "2.5".
            if (!int.TryParse(vCPU, out vcpuNumber))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    "vCPU", vCPU);
                return false;
            }
            resourcePoolCompound.ResourcePoolSetting = new ResourcePoolSetting();
            resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue = vcpuNumber;
            // valueTerm stays true both for the vpc suffix and for a bare number, so both map to
            // VcpusPerCore.
            resourcePoolCompound.ResourcePoolSetting.Type = valueTerm ? VcpuAllocationType.VcpusPerCore : VcpuAllocationType.VcpuSpeed;
            
            return true;
        }

        /// <summary>
        /// ルートではない ResourcePool を登録する場合の入力チェック
        /// </summary>
        /// <returns>チェック成否</returns>
        private bool ParseParamsForSubResourcePool()
        {
          // 子ResourcePool登録の場合は、パラメータは２つのみ受け付ける
          if (CommandParams.Length != 2)
          {
            this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.ParameterNumberError);
            return false;
          }

          // 親ResourcePoolを取得し、存在チェックを行う
          Dictionary<ResourcePoolCompound, ServerGroup> rpTable 
            = Context.Instance.Proxy
                .GetResourcePoolByName(CommandParams[0]);

          // Only the first entry of the returned table is used; if several pools share the name,
          // which one is taken follows Dictionary enumeration order.
          foreach (ResourcePoolCompound rp in rpTable.Keys)
          {
            parentPoolId = rp.Identifier;
            // A parent whose ParentId is Guid.Empty is a root pool, and only under such a parent
            // is overcommit allowed.
            isParentRoot = rp.ParentId == Guid.Empty;
            break;
          }

          // An empty table leaves parentPoolId at Guid.Empty, which is reported as parent not
          // found.
          if (parentPoolId == Guid.Empty)
          {
              this.ParameterCheckErrorString = string.Format(
                      CultureInfo.CurrentCulture, Resource.NotFound,
                  "ParentResourcePoolName", CommandParams[0]);
              return false;
          }

          resourcePoolCompound.Name = CommandParams[1];

          // -resource is optional; null makes SetResourceInformation use the default pools.
          string[] parameter = OptionParamTable.ContainsKey(keyResource) ? OptionParamTable[keyResource] : null;
          if (!this.SetResourceInformation(parameter))
          {
            return false;
          }

          return true;
        }

        /// <summary>
        /// 駆動部
        /// </summary>
        protected override string Invoke()
        {
            // Both calls receive the same compound and assignGroupId; only the owner id differs.
            if (isRoot)
            {
                Context.Instance.Proxy.CreateResourcePool(vmsGroupId,
                                                          this.resourcePoolCompound,
                                                          assignGroupId);
            }
            else
            {
                Context.Instance.Proxy.CreateSubResourcePool(parentPoolId,
                                                             this.resourcePoolCompound,
                                                             assignGroupId);
            }
            return null;
        }

        /// <summary>
        /// Resource Pool 情報を設定します。
        /// </summary>
        /// <param name="parameter">登録する Resource Pool の設定情報</param>
        private bool SetResourceInformation(string[] parameter)
        {
            // OverCommit starts false, and only an "overcommit=on" entry turns it on.
            this.resourcePoolCompound.OverCommit = false;
            // Each pool starts at capacity 0 and excluded; the vm, vcpu and memory pools are
            // always sent, even if they are not named.
            ResourcePool computerSystem = NewResourcePool(ResourceType.ComputerSystem);
            ResourcePool vcpu = NewResourcePool(ResourceType.Vcpu);
            ResourcePool memory = NewResourcePool(ResourceType.Memory);
            ResourcePool logicalDisk = NewResourcePool(ResourceType.LogicalDisk);

            List<ResourcePool> resourcePools = new List<ResourcePool>();
            resourcePools.Add(computerSystem);
            resourcePools.Add(vcpu);
            resourcePools.Add(memory);

            // Resource Pool の構成情報の指定がなければ、デフォルト値を採用
            if (parameter == null)
            {
                // With no -resource, the default logical-disk pool is appended last, giving four
                // pools at capacity 0, all excluded.
                resourcePools.Add(logicalDisk);
                this.resourcePoolCompound.ResourcePools = resourcePools.ToArray();
                return true;
            }

            // Resource Pool の構成情報の指定情報の入力チェック
            Dictionary<string, string> inputParameter = Utility.GetParameterValue(parameter);
            if (inputParameter == null)
            {
                return false;
            }

            // isSetLogicalDisk turns true after any datastore, storage or datastore:Tag entry,
            // which keeps the default disk pool out of the list.
            bool isSetLogicalDisk = false;
            // done records each pool configured so far, and both duplicate checks search it.
            List<ResourcePool> done = new List<ResourcePool>();
            foreach (KeyValuePair<string, string> kv in inputParameter)
            {
                if (string.Equals(kv.Key, "overcommit", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The only accepted form is the value "on" under a root parent; "off", or any
                    // value under a non-root parent, is rejected.
                    if (!this.isParentRoot || !string.Equals(kv.Value, "on", StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture, Resource.InvalidValueError,
                            kv.Key, kv.Value);
                        return false;
                    }
                    this.resourcePoolCompound.OverCommit = true;
                }
                else if (string.Equals(kv.Key, "vm", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Example: vm=10 sets capacity 10 and clears Excluded; vm=0 leaves the pool
                    // excluded.
                    if (!this.CheckResourcePoolDuplication(done, kv.Key, computerSystem))
                    {
                        return false;
                    }
                    if (!this.SetResourcePoolData(computerSystem, kv.Key, kv.Value))
                    {
                        return false;
                    }
                    done.Add(computerSystem);
                }
                else if (string.Equals(kv.Key, "vcpu", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!this.CheckResourcePoolDuplication(done, kv.Key, vcpu))
                    {
                        return false;
                    }
                    if (!this.SetResourcePoolData(vcpu, kv.Key, kv.Value))
                    {
                        return false;
                    }
                    done.Add(vcpu);
                }
                else if (string.Equals(kv.Key, "memory", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!this.CheckResourcePoolDuplication(done, kv.Key, memory))
                    {
                        return false;
                    }
                    if (!this.SetResourcePoolData(memory, kv.Key, kv.Value))
                    {
                        return false;
                    }
                    done.Add(memory);
                }
                else if (string.Equals(kv.Key, "datastore", StringComparison.CurrentCultureIgnoreCase)
                      || string.Equals(kv.Key, "storage", StringComparison.CurrentCultureIgnoreCase))
                {
                    // datastore and storage configure the same logicalDisk object, so giving both
                    // fails as a duplicate.
                    if (!this.CheckResourcePoolDuplication(done, kv.Key, logicalDisk))
                    {
                        return false;
                    }
                    if (!this.SetResourcePoolDatastoreData(logicalDisk, kv.Key, kv.Value))
                    {
                        return false;
                    }
                    // The shared disk pool is added here, when it is configured, so the default
                    // append at the end is skipped.
                    resourcePools.Add(logicalDisk);
                    isSetLogicalDisk = true;
                    done.Add(logicalDisk);
                }
                else
                {
                    // datastore:Tag
                    Match match = Regex.Match(kv.Key, @"^datastore:(.+)$", RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        ResourceType t = ResourceType.LogicalDisk;
                        // The tag is everything after "datastore:"; for example "datastore:gold"
                        // gives the tag "gold". Tags are compared with ==, so "gold" and "Gold"
                        // count as different tags.
                        string tag = match.Groups[1].Value;
                        if (!this.CheckResourcePoolDuplication(done, kv.Key, t, null, tag))
                        {
                            return false;
                        }
                        // Each tagged datastore gets its own pool, so an untagged datastore and
                        // several tagged ones can be given together.
                        ResourcePool r = this.NewResourcePool(t);
                        r.AllocationCondition = tag;
                        if (!this.SetResourcePoolDatastoreData(r, kv.Key, kv.Value))
                        {
                            return false;
                        }
                        resourcePools.Add(r);
                        isSetLogicalDisk = true;
                        done.Add(r);
                    }
                    else
                    {
                        // lun:UnitGB or lun:UnitGB:Tag
                        match = Regex.Match(kv.Key,
                                            @"^lun:([0-9]|[1-9][0-9]+)GB$",
                                            RegexOptions.IgnoreCase);

                        // The size must be written without leading zeros: "lun:10GB" gives unit
                        // "10" and "lun:0GB" gives "0", but "lun:010GB" matches neither pattern
                        // and ends in the error branch.
                        if (match.Success)
                        {
                            ResourceType t = ResourceType.StorageVolume;
                            string unit = match.Groups[1].Value;
                            if (!this.CheckResourcePoolDuplication(done, kv.Key, t, unit, null))
                            {
                                return false;
                            }
                            ResourcePool r = this.NewResourcePool(t);
                            r.AllocationUnits = unit;
                            // LUN capacity is parsed as a whole number and stored unscaled, unlike
                            // datastore capacity.
                            if (!this.SetResourcePoolData(r, kv.Key, kv.Value))
                            {
                                return false;
                            }
                            resourcePools.Add(r);
                            done.Add(r);
                        }
                        else
                        {
                            // Example: "lun:20GB:fast" gives unit "20" and tag "fast"; the same
                            // size with a different tag is a separate pool.
                            match = Regex.Match(kv.Key,
                                                @"^lun:([0-9]|[1-9][0-9]+)GB:(.+)$",
                                                RegexOptions.IgnoreCase);
                            if (match.Success)
                            {
                                ResourceType t = ResourceType.StorageVolume;
                                string unit = match.Groups[1].Value;
                                string tag = match.Groups[2].Value;
                                if (!this.CheckResourcePoolDuplication(done, kv.Key, t, unit, tag))
                                {
                                    return false;
                                }
                                ResourcePool r = this.NewResourcePool(t);
                                r.AllocationUnits = unit;
                                r.AllocationCondition = tag;
                                if (!this.SetResourcePoolData(r, kv.Key, kv.Value))
                                {
                                    return false;
                                }
                                resourcePools.Add(r);
                                done.Add(r);
                            }
                            else
                            {
                                // Any key that no branch recognizes is reported against -resource
                                // with the key text.
                                this.ParameterCheckErrorString = string.Format(
                                        CultureInfo.CurrentCulture, Resource.InvalidValueError,
                                    keyResource, kv.Key);
                                return false;
                            }
                        }
                    }
                }
            }

            // Datastoreの登録がなければ、デフォルト値を設定
            if (!isSetLogicalDisk)
            {
                // When no datastore was given, the default disk pool goes after all pools from the
                // input.
                resourcePools.Add(logicalDisk);
            }

            // The final order is vm, vcpu and memory, then the entries in input order, then the
            // default disk pool if it was needed.
            this.resourcePoolCompound.ResourcePools = resourcePools.ToArray();
            return true;
        }

        // Parses an integer capacity using the current culture and rejects negative values; a
        // capacity of 0 marks the pool excluded, and anything above 0 includes it.
        private bool SetResourcePoolData(ResourcePool resourcePool,
                                         string typeString,
                                         string capacityString)
        {
            long capacity;
            if (!long.TryParse(capacityString, out capacity) || capacity < 0)
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    typeString, capacityString);
                return false;
            }

            resourcePool.Capacity = capacity;
            resourcePool.Excluded = resourcePool.Capacity == 0 ? true : false;

            return true;
        }

        /// <summary>
        /// データストアの容量文字列の処理
        /// </summary>
        /// <param name="resourcePool"></param>
        /// <param name="typeString"></param>
        /// <param name="capacityString"></param>
        /// <returns></returns>
        private bool SetResourcePoolDatastoreData(ResourcePool resourcePool,
                                                  string typeString,
                                                  string capacityString)
        {
            double capacity;
            // double.TryParse uses the current culture, so the decimal separator follows the
            // user's locale.
            if (!double.TryParse(capacityString, out capacity) || capacity < 0)
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError,
                    typeString, capacityString);
                return false;
            }

            // The capacity is scaled by 1024 and floored: "1.5" becomes 1536, while "0.0004"
            // becomes floor(0.4096) = 0 and so stays excluded.
            resourcePool.Capacity = (long)Math.Floor(capacity * 1024);
            resourcePool.Excluded = resourcePool.Capacity == 0 ? true : false;

            return true;
        }

        // This overload serves the fixed vm, vcpu, memory and disk pools, and catches a second key
        // that maps to the same pool object.
        private bool CheckResourcePoolDuplication(List<ResourcePool> done,
                                                  string typeString,
                                                  ResourcePool rp)
        {
            if (done.Contains(rp))
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.DuplicateSpecify,
                    "Parameter", typeString);
                return false;
            }
            return true;
        }

        // This overload serves the per-key pools. It matches on type, unit and tag with ==, where
        // null equals null, so "lun:10GB" and "lun:10GB:fast" do not collide.
        private bool CheckResourcePoolDuplication(List<ResourcePool> done,
                                                  string typeString,
                                                  ResourceType type,
                                                  string unit,
                                                  string tag)
        {
            foreach (ResourcePool r in done)
            {
                if (r.Type == type
                        && r.AllocationUnits == unit
                        && r.AllocationCondition == tag)
                {
                    this.ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, Resource.DuplicateSpecify,
                        "Parameter", typeString);
                    return false;
                }
            }

            return true;
        }

        // New pools start at capacity 0 and excluded with no unit or tag, so any pool that is
        // never configured is sent excluded.
        private ResourcePool NewResourcePool(ResourceType type)
        {
            return new ResourcePool()
            {
                Type = type,
                Capacity = 0,
                Reserved = 0,
                Excluded = true,
                AllocationUnits = null,
                AllocationCondition = null
            };
        }

        /// <summary>
        /// 入力されたグループにVMサーバグループが含まれるかチェックする
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="groupType"></param>
        /// <returns></returns>
        private bool CheckGroupType(Guid groupId, ServerGroupType groupType)
        {
            // Searches depth first, making one EnumerateSubgroup call for each group it visits,
            // and returns on the first group of the wanted type.
            ServerGroupCollection groupCollection = Context.Instance.Proxy.EnumerateSubgroup(groupId);

            foreach (ServerGroup group in groupCollection)
            {
                if (group.Type == groupType)
                    return true;

                if (this.CheckGroupType(group.Identifier, groupType))
                    return true;
            }

            return false;
        }
    }
}
