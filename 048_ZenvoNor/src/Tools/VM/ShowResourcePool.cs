/*
 * Implements the resource pool show command. ParseParams checks the arguments and fills poolList,
 * subPoolList and parentPool from the connector proxy, and Invoke prints only what was stored
 * there. With no pool name it lists the pools of qualifying general server groups as lines
 * prefixed R or S, and with -all their sub pools depth first. With a name it prints base settings,
 * one CSV row per resource kind and one row per direct sub pool, in a legacy or current layout
 * chosen by a setting. The Get*Data helpers turn ResourcePool values into column-keyed
 * dictionaries for ShowUtility, and the Format* helpers clamp negative values to zero.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// Show Resource pool Command Class
	/// </summary>
	[Command("resourcepool show",
		Help = "COMMANDShowResourcePool",
		Description = "TargetShowResourcePool")]
	[Command("show-resource-pool", Alias = "resourcepool show")]
	[Command("show resourcepool", Alias = "resourcepool show")]
	[CommandConstants(MaxParamNumber = 1, Options = new string[] { keyAll })]
	internal class ShowResourcePool : CommandBase
	{
		// Flag option that takes no value; ParseParams rejects it if a value is attached.
		const string keyAll = "-all";

		// Column keys for the pool rows; the same strings are the dictionary keys the Get*Data
		// helpers fill, so renaming one changes both header and lookup.
		const string titleType = "type";
		const string titleCapacity = "capacity";
		const string titleConsumed = "consumed";
		const string titleUnused = "unused";
		const string titleReserved = "reserved";
		const string titleActuallyUsed = "actually-used";
		const string titleName = "name";
		const string titleVcpu = "vcpu";
		const string titleVcpuReserved = "vcpu-reserved";
		const string titleMemory = "memory";
		const string titleMemoryReserved = "memory-reserved";
		const string titleDatastore = "datastore";
		const string titleDatastoreReserved = "datastore-reserved";
		const string titleStorage = "storage";
		const string titleStorageReserved = "storage-reserved";
		const string titleVm = "vm";
		const string titleVmReserved = "vm-reserved";
		const string titleAppliedGroup = "applied-group";
		
		// Prefixes in list output: R when the pool's ParentId is empty, S otherwise.
		const string symbolRootPool  = "R";
		const string symbolSubPool = "S";

		const int maxResourcePoolDepth = 256;	// infinite recursion prevention

		// Pools to show, keyed by name; SortedList makes the list output alphabetical. Each value
		// holds one compound with its server group, or null for the group, and only its first
		// entry is ever read.
		private SortedList<string, Dictionary<ResourcePoolCompound, ServerGroup>> poolList = new SortedList<string, Dictionary<ResourcePoolCompound, ServerGroup>>();

		// Set only by -all; it makes ParseParams collect sub pools recursively and
		// ShowResourcePoolList print them.
		private bool allFlag;

		// Non-empty only when a positional pool name was given without -all; Invoke uses it to
		// choose list or detail output.
		private string targetPoolName;

		private ResourcePoolCompound targetPool;

		// Sub pools keyed by name in the same single-entry shape as poolList. Parent links are not
		// stored here; they are rebuilt from each compound's ParentId when printing.
		private SortedList<string, Dictionary<ResourcePoolCompound, ServerGroup>> subPoolList = new SortedList<string, Dictionary<ResourcePoolCompound, ServerGroup>>();

		// Stays null for a root target or in list mode; GetBaseData and both detail views treat
		// null as root, which adds the vCPU setting and the processor row.
		private ResourcePoolCompound parentPool;

		/// <summary>
		/// Parameter Parse processing
		/// </summary>
		/// <param name="args">Command args</param>
		/// <returns>Result of check</returns>
		protected override bool ParseParams(string[] args)
		{
			// check of -all option
			if (OptionParamTable.ContainsKey(keyAll) == true)
			{
				// "-all" with any attached value fails the parse, reporting the option name
				// through Resource.FormatError.
				if (OptionParamTable[keyAll].Length > 0)
				{
					this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", ShowResourcePool.keyAll);
					return false;
				}

				this.allFlag = true;
			}
			// check of pool-name param
			else if (CommandParams.Length > 0)
			{
				// Only reached without -all, so a pool name given together with -all is ignored
				// and the list is shown.
				this.targetPoolName = this.CommandParams[0];
			}

			if (string.IsNullOrEmpty(this.targetPoolName) == false)
			{
				ServerGroup poolServerGroup = null;

				// check existence target pool-name
				foreach (KeyValuePair<ResourcePoolCompound, ServerGroup> pool in Context.Instance.Proxy.GetResourcePoolByName(this.targetPoolName))
				{
					// The first pool with that name whose summary is non-null wins. The compound
					// is taken from the summary, not from the name lookup.
					ResourcePoolSummary rpSummary = Context.Instance.Proxy.GetResourcePoolSummary(pool.Key.Identifier, true);

					if (rpSummary != null)
					{
						this.targetPool = rpSummary.ResourcePoolCompound;
						poolServerGroup = pool.Value;
						break;
					}
				}

				// No pool by that name produced a summary, so the parse fails with a not-found
				// message.
				if (this.targetPool == null)
				{
					this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "ResourcePoolName", this.targetPoolName);
					return false;
				}

				var pools = new Dictionary<ResourcePoolCompound, ServerGroup>();
				pools[this.targetPool] = poolServerGroup;

				// poolList holds just this pool, which is why both detail views read
				// poolList.Values[0].
				this.poolList[this.targetPool.Name] = pools;

				// get parent pool
				if (targetPool.ParentId != Guid.Empty)
				{
					// Only the first result of the parent lookup is used; if nothing returns,
					// parentPool stays null and the pool is shown as a root.
					foreach (KeyValuePair<ResourcePoolCompound, ServerGroup> pool in Context.Instance.Proxy.GetResourcePool(targetPool.ParentId))
					{
						parentPool = pool.Key;
						break;
					}
				}

				// set sub pool
				foreach (KeyValuePair<ResourcePoolCompound, ServerGroup> pool in Context.Instance.Proxy.EnumerateSubResourcePool(this.targetPool.Identifier))
				{
					// One level of children only, unlike AddSubResourcePool. Two children with the
					// same name share a key, so the later one replaces the earlier.
					var subPools = new Dictionary<ResourcePoolCompound, ServerGroup>();
					subPools[pool.Key] = pool.Value;

					this.subPoolList[pool.Key.Name] = subPools;
				}

				return true;

			}

			// set data of all resource pool
			var allGroups = Context.Instance.Proxy.EnumerateGroup();
			// List mode: pools are discovered through server groups rather than by name.
			foreach (var serverGroup in allGroups)
			{
				if(serverGroup.Type != ServerGroupType.General)
				{
					continue;
				}

				// (a general group holds several models, its first its default VM model: one of them is a VM server model,
				// as a root pool's group's is; read from the list above instead of asking the connector again)
				if (!allGroups.Any(g => g.ParentGroupId == serverGroup.Identifier && g.Type == ServerGroupType.VMServer))
				{
					// The group has no VM server child group, so it is not treated as holding a
					// pool.
					continue;
				}

				// Groups without a summary, or whose summary has no compound, are skipped silently
				// rather than failing the parse.
				var rpSummary = Context.Instance.Proxy.GetResourcePoolSummary(serverGroup.Identifier, false);

				if (rpSummary == null)
				{
					continue;
				}

				var rpc = rpSummary.ResourcePoolCompound;

				if (rpc == null)
				{
					continue;
				}

				var pools = new Dictionary < ResourcePoolCompound, ServerGroup>();
				pools[rpc] = serverGroup;

				// Keyed by pool name, so a later group whose pool has the same name overwrites the
				// earlier entry.
				this.poolList[rpc.Name] = pools;
			}


			if (this.allFlag == true)
			{
				// set data of sub resource pools
				foreach (var rps in this.poolList.Values)
				{
					foreach (ResourcePoolCompound rpc in rps.Keys)
					{
						// Starts the recursive walk at depth 0 from each listed pool; the break
						// keeps to the single compound stored per entry.
						this.AddSubResourcePool(rpc, 0);
						break;
					}
				}
			}
			return true;
		}

		void AddSubResourcePool(ResourcePoolCompound parent, int depth)
		{
			// Depths 0 to 256 are walked, so at most 257 levels below each listed pool are
			// collected.
			if (depth > ShowResourcePool.maxResourcePoolDepth)
			{
				return;
			}

			foreach (KeyValuePair<ResourcePoolCompound, ServerGroup> pool in Context.Instance.Proxy.EnumerateSubResourcePool(parent.Identifier))
			{
				var subPools = new Dictionary<ResourcePoolCompound, ServerGroup>();
				subPools[pool.Key] = pool.Value;

				// All descendants land in one flat, name-keyed list; ShowSubResourcePoolList
				// rebuilds the tree by matching ParentId.
				this.subPoolList[pool.Key.Name] = subPools;

				this.AddSubResourcePool(pool.Key, depth + 1);
			}
		}

		/// <summary>
		/// Main process of command.
		/// </summary>
		/// <returns>Exit Code</returns>
		protected override string Invoke()
		{
			// No name means list mode; with a name, the LegacyResourcePoolFormat setting picks the
			// older detail layout.
			if (string.IsNullOrEmpty(this.targetPoolName) == true)
			{
				this.ShowResourcePoolList();
			}
			else if (Settings.Default.LegacyResourcePoolFormat)
			{
				this.ShowResourcePoolDetailOld();
			}
			else
			{
				this.ShowResourcePoolDetail();
			}

			// Returns null after printing, since output goes straight to the console.
			return null;
		}

		/// <summary>
		/// Show All Resource List
		/// </summary>
		private void ShowResourcePoolList()
		{
			// Nothing is printed when no qualifying pool was found.
			if (this.poolList.Count == 0)
			{
				return;
			}

			foreach (string name in this.poolList.Keys)
			{
				foreach (ResourcePoolCompound rpc in this.poolList[name].Keys)
				{
					// The prefix depends on ParentId, so a listed pool whose group has a parent
					// pool is still marked S.
					Console.WriteLine("{0} {1}", rpc.ParentId == Guid.Empty ? symbolRootPool : symbolSubPool, name);

					if (this.allFlag == false)
					{
						break;
					}

					// Only with -all: its descendants are printed directly beneath it, in name
					// order at each level.
					this.ShowSubResourcePoolList(rpc.Identifier, 0);

					break;
				}
			}
		}

		void ShowSubResourcePoolList(Guid parentId, int depth)
		{
			// Same depth limit as AddSubResourcePool, so printing cannot go deeper than collecting
			// did.
			if (depth > ShowResourcePool.maxResourcePoolDepth)
			{
				return;
			}

			foreach (var name in this.subPoolList.Keys)
			{
				foreach (var rpc in this.subPoolList[name].Keys)
				{
					// Every level rescans the whole subPoolList and keeps entries whose ParentId
					// matches. The break only leaves the one-entry inner loop, so a non-matching
					// entry is skipped, not the scan. Example: with A under the root and B under
					// A, the output is S A then S B, with no indentation.
					if (rpc.ParentId != parentId)
					{
						break;
					}

					Console.WriteLine("{0} {1}", symbolSubPool, name);
					this.ShowSubResourcePoolList(rpc.Identifier, depth + 1);

					break;
				}
			}
		}

		/// <summary>
		/// Show Data of pool contents
		/// </summary>
		private void ShowResourcePoolDetailOld()
		{
			if (this.poolList.Count == 0)
			{
				return;
			}

			// show data of target pool
			foreach (var map in this.poolList.Values[0])
			{
				// Each pass reads one compound with its server group; in detail mode the
				// dictionary holds only the target pool.
				var poolCompound = map.Key;

				// show base infomation
				var dataBase = GetBaseData(poolCompound);
				ShowUtility.ShowData(mode: null, info: dataBase, headerList: new List<string>(dataBase.Keys), sectionName: "Base");

				// show pool header
				ShowUtility.ShowData(mode: null, info: null, headerList: null, sectionName: "ResourcePool");
				var titles = new List<string>(new string[] {
					ShowResourcePool.titleType,
					ShowResourcePool.titleCapacity,
					ShowResourcePool.titleConsumed,
					ShowResourcePool.titleUnused,
					ShowResourcePool.titleReserved,
					ShowResourcePool.titleActuallyUsed
				});
				ShowUtility.ShowFormatHeader(titles);

				// show pool detail
				Dictionary<string, string> dataPool = null;
				var resourceTypes = new ResourceType[] {
					ResourceType.Processor,
					ResourceType.Vcpu,
					ResourceType.Memory,
					ResourceType.LogicalDisk,
					ResourceType.ComputerSystem,
				};
				foreach (var resourceType in resourceTypes)
				{
					// The processor row appears only for a root target; sub pools skip it.
					if (parentPool != null && resourceType == ResourceType.Processor )
					{
						continue;
					}
					dataPool = this.GetResourcePoolDataOld(resourceType, poolCompound);

					// GetResourcePoolDataOld returns an empty dictionary when the pool lacks that
					// resource type, so that row is omitted.
					if (dataPool.Count != 0)
					{
						ShowUtility.ShowData(ShowUtility.showMode_CSV, dataPool, titles, null);
					}
				}

				Console.WriteLine();
			}

			// show sub-pool of target pool
			ShowUtility.ShowData(mode: null, info: null, headerList: null, sectionName: "SubResourcePool");
			var listTitles = new List<string>(
				new string[] {
					ShowResourcePool.titleName,
					ShowResourcePool.titleVcpu,
					ShowResourcePool.titleVcpuReserved,
					ShowResourcePool.titleMemory,
					ShowResourcePool.titleMemoryReserved,
					ShowResourcePool.titleStorage,
					ShowResourcePool.titleStorageReserved,
					ShowResourcePool.titleVm,
					ShowResourcePool.titleVmReserved,
					ShowResourcePool.titleAppliedGroup
				});

			ShowUtility.ShowFormatHeader(listTitles);

			// The sub-pool header is printed even when there are no sub pools, giving an empty
			// section.
			if (this.subPoolList.Count == 0)
			{
				return;
			}

			foreach (KeyValuePair<string, Dictionary<ResourcePoolCompound, ServerGroup>> mapList in this.subPoolList)
			{
				// This local list shadows the poolList field; it holds the entry's compounds so
				// the first can be read by index, alongside its group.
				List<ResourcePoolCompound> poolList = new List<ResourcePoolCompound>(mapList.Value.Keys);
				List<ServerGroup> groupList = new List<ServerGroup>(mapList.Value.Values);

				var dataSubPool = GetSubResourcePoolDataOld(poolList[0]);
				// Add cannot collide here, because GetSubResourcePoolDataOld never writes the
				// applied-group key. A null group prints as an empty cell.
				dataSubPool.Add(titleAppliedGroup, groupList[0] == null ? string.Empty : groupList[0].Name);

				ShowUtility.ShowData(ShowUtility.showMode_CSV, dataSubPool, listTitles, null);
			}
		}

		/// <summary>
		/// Show Data of pool contents
		/// </summary>
		private void ShowResourcePoolDetail()
		{
			if (this.poolList.Count == 0)
			{
				return;
			}

			// show data of target pool
			foreach (var map in this.poolList.Values[0])
			{
				// Current layout: rows go VM count, processor for root pools only, vCPU, memory,
				// then any number of datastore and LUN rows.
				var poolCompound = map.Key;


				// show base infomation
				var dataBase = GetBaseData(poolCompound);
				ShowUtility.ShowData(mode: null, info: dataBase, headerList: new List<string>(dataBase.Keys), sectionName: "Base");

				// show pool header
				ShowUtility.ShowData(mode: null, info: null, headerList: null, sectionName: "ResourcePool");
				var titles = new List<string>(new string[] {
					ShowResourcePool.titleType,
					ShowResourcePool.titleCapacity,
					ShowResourcePool.titleConsumed,
					ShowResourcePool.titleUnused,
					ShowResourcePool.titleReserved,
					ShowResourcePool.titleActuallyUsed
				});
				ShowUtility.ShowFormatHeader(titles);


				// show resource data of vcount
				var vmCountData = GetResourcePoolVMCountData(poolCompound);
				// Each single-row helper returns null when the pool has no resource of that type,
				// and the row is then skipped.
				if (vmCountData != null)
				{
					ShowUtility.ShowData(ShowUtility.showMode_CSV, vmCountData, titles, null);
				}

				if (parentPool == null)
				{
					// show data of processor
					var processorData = GetResourcePoolProcessorData(poolCompound);
					if (processorData != null)
					{
						ShowUtility.ShowData(ShowUtility.showMode_CSV, processorData, titles, null);
					}
				}

				// show data of vcpu
				var vcpuData = GetResourcePoolVcpuData(poolCompound);
				if (vcpuData != null)
				{
					ShowUtility.ShowData(ShowUtility.showMode_CSV, vcpuData, titles, null);
				}

				// show data of memory
				var memoryData = GetResourcePoolMemoryData(poolCompound);
				if (memoryData != null)
				{
					ShowUtility.ShowData(ShowUtility.showMode_CSV, memoryData, titles, null);
				}

				// show data of datastore
				var datastoreDataList = GetResourcePoolDatastoreData(poolCompound);
				// Datastore and LUN helpers return lists, possibly empty, so any number of rows
				// can follow.
				foreach (var datastoreData in datastoreDataList)
				{
					ShowUtility.ShowData(ShowUtility.showMode_CSV, datastoreData, titles, null);
				}

				// show data of lun
				var lunDataList = GetResourcePoolLunData(poolCompound);
				foreach (var lunData in lunDataList)
				{
					ShowUtility.ShowData(ShowUtility.showMode_CSV, lunData, titles, null);
				}

				Console.WriteLine();
				// Only the first compound is shown, matching the single entry stored for the
				// target.
				break;
			}

			// show sub-pool of target pool
			ShowUtility.ShowData(mode: null, info: null, headerList: null, sectionName: "SubResourcePool");
			var listTitles = new List<string>(
				new string[] {
					ShowResourcePool.titleName,
					ShowResourcePool.titleVm,
					ShowResourcePool.titleVmReserved,
					ShowResourcePool.titleVcpu,
					ShowResourcePool.titleVcpuReserved,
					ShowResourcePool.titleMemory,
					ShowResourcePool.titleMemoryReserved,
					ShowResourcePool.titleDatastore,
					ShowResourcePool.titleDatastoreReserved,
					ShowResourcePool.titleAppliedGroup
				});

			ShowUtility.ShowFormatHeader(listTitles);

			// The current layout orders columns VM first and names disk columns datastore, not
			// storage as in the legacy layout.
			foreach (var mapList in this.subPoolList.Values)
			{
				foreach (var map in mapList)
				{
					var poolCompound = map.Key;
					var serverGroup = map.Value;

					var dataSubPool = GetSubResourcePoolData(poolCompound);
					// The indexer is used, so the applied-group cell is set even if the key were
					// present; a null group prints as empty.
					dataSubPool[titleAppliedGroup] = serverGroup == null ? string.Empty : serverGroup.Name;

					ShowUtility.ShowData(ShowUtility.showMode_CSV, dataSubPool, listTitles, null);

					break;
				}
			}
		}

		Dictionary<string, string> GetBaseData(ResourcePoolCompound rpc)
		{
			var dic = new Dictionary<string, string>();

			// A sub pool shows its parent's name; a root pool shows its vCPU allocation instead.
			// Both show type and overcommit in lower case.
			if( parentPool != null ){
				dic["Parent"] = this.parentPool.Name;
				dic["Type"] = rpc.ResourcePoolType.ToString().ToLower();
				dic["Overcommit"] = rpc.OverCommit.ToString().ToLower();
			}else {
				// pool is Root Pool.
				string unit = rpc.ResourcePoolSetting.Type == VcpuAllocationType.VcpusPerCore ? "vpc" : "MHz";
				dic["vCPU"] = rpc.ResourcePoolSetting.VcpuAllocationValue.ToString() + unit;
				dic["Type"] = rpc.ResourcePoolType.ToString().ToLower();
				dic["Overcommit"] = rpc.OverCommit.ToString().ToLower();
			}

			return dic;
		}

		Dictionary<string, string> GetResourcePoolVMCountData(ResourcePoolCompound rpc)
		{
			// Takes the first ComputerSystem resource regardless of allocation condition; the
			// sibling single-row helpers below follow the same rule for their type.
			foreach (var pool in rpc.ResourcePools)
			{
				if (pool.Type == ResourceType.ComputerSystem)
				{
					return GetResourcePoolData(pool, titleVm, new Func<long, string>(this.FormatCountValue));
				}
			}

			return null;
		}

		Dictionary<string, string> GetResourcePoolProcessorData(ResourcePoolCompound rpc)
		{
			foreach (var pool in rpc.ResourcePools)
			{
				if (pool.Type == ResourceType.Processor)
				{
					// The processor row is labelled "cpu", a string with no title constant, and
					// its values are formatted in MHz.
					return GetResourcePoolData(pool, "cpu", new Func<long, string>(this.FormatProcessorValue));
				}
			}

			return null;
		}

		Dictionary<string, string> GetResourcePoolVcpuData(ResourcePoolCompound rpc)
		{
			foreach (var pool in rpc.ResourcePools)
			{
				if (pool.Type == ResourceType.Vcpu)
				{
					return GetResourcePoolData(pool, titleVcpu, new Func<long, string>(this.FormatCountValue));
				}
			}

			return null;
		}

		Dictionary<string, string> GetResourcePoolMemoryData(ResourcePoolCompound rpc)
		{
			foreach (var pool in rpc.ResourcePools)
			{
				if (pool.Type == ResourceType.Memory)
				{
					return GetResourcePoolData(pool, titleMemory, new Func<long, string>(this.FormatMemoryValue));
				}
			}

			return null;
		}

		List<Dictionary<string, string>> GetResourcePoolDatastoreData(ResourcePoolCompound rpc)
		{
			var poolList = new List<ResourcePool>();
			foreach (var pool in rpc.ResourcePools)
			{
				if (pool.Type == ResourceType.LogicalDisk)
				{
					poolList.Add(pool);
				}
			}

			// Pools without an allocation condition sort first; the rest are ordered by
			// string.Compare of their condition.
			poolList.Sort(
				delegate(ResourcePool r1, ResourcePool r2) {
					return string.IsNullOrEmpty(r1.AllocationCondition) ? -1 : string.IsNullOrEmpty(r2.AllocationCondition) ? 1 : string.Compare(r1.AllocationCondition, r2.AllocationCondition);
				}
			);

			var dataList = new List<Dictionary<string, string>>();

			foreach (var pool in poolList)
			{
				dataList.Add(
					GetResourcePoolData(
						pool,
						string.IsNullOrEmpty(pool.AllocationCondition) ? titleDatastore : string.Format("datastore:{0}", pool.AllocationCondition),
						new Func<long, string>(this.FormatDatastoreValue)
					)
				);
			}

			return dataList;
		}
		
		List<Dictionary<string, string>> GetResourcePoolLunData(ResourcePoolCompound rpc)
		{
			var poolList = new List<ResourcePool>();
			foreach (var pool in rpc.ResourcePools)
			{
				// Only StorageVolume resources that carry an allocation size become LUN rows.
				if (pool.Type == ResourceType.StorageVolume && string.IsNullOrEmpty(pool.AllocationUnits) == false)
				{
					poolList.Add(pool);
				}
			}

			poolList.Sort(
				delegate(ResourcePool r1, ResourcePool r2) {
					// The size must parse as an int, or int.Parse throws a FormatException from
					// inside the sort.
					var unit1 = int.Parse(r1.AllocationUnits);
					var unit2 = int.Parse(r2.AllocationUnits);
					
					// Smaller sizes first; for equal sizes a pool without a condition comes before
					// one with a condition, and conditions are then compared as strings.
					if(unit1 < unit2){
						return -1;
					}

					if(unit1 > unit2){
						return 1;
					}
					
					if(string.IsNullOrEmpty(r1.AllocationCondition) == false){
						return string.IsNullOrEmpty(r2.AllocationCondition) ? 1 : string.Compare(r1.AllocationCondition, r2.AllocationCondition);
					}
					
					return -1;
				}
			);

			var dataList = new List<Dictionary<string, string>>();

			foreach (var pool in poolList)
			{
				dataList.Add(
					GetResourcePoolData(
						pool,
						string.IsNullOrEmpty(pool.AllocationCondition) ? string.Format("lun:{0}GB",pool.AllocationUnits) : string.Format("lun:{0}GB:{1}", pool.AllocationUnits, pool.AllocationCondition),
						new Func<long, string>(this.FormatCountValue)
					)
				);
			}

			return dataList;
		}

		Dictionary<string, string> GetResourcePoolData(ResourcePool rp, string type, Func<long, string> format)
		{
			var dic = new Dictionary<string, string>();

			dic[titleType] = type;
			dic[titleCapacity] = format(rp.Capacity);
			dic[titleConsumed] = format(rp.CurrentlyConsumed);
			// Unused is derived as capacity minus consumed. Example: capacity 8 and consumed 10
			// give -2, which every formatter clamps and prints as 0.
			dic[titleUnused] = format(rp.Capacity - rp.CurrentlyConsumed);
			dic[titleReserved] = format(rp.Reserved);
			dic[titleActuallyUsed] = format(rp.Used);

			return dic;
		}

		string FormatCountValue(long count)
		{
			// Negative counts print as 0, and the same clamping applies in all five formatters.
			return (count > 0L ? count : 0L).ToString();
		}

		string FormatProcessorValue(long mhz)
		{
			return string.Format("{0}MHz", (mhz > 0L ? mhz : 0L));
		}

		string FormatMemoryValue(long mb)
		{
			return string.Format("{0}MB", mb > 0L ? mb : 0L);
		}

		string FormatDatastoreValue(long mb)
		{
			// Megabytes become gigabytes with two decimals. Example: 1536 gives "1.50GB"; the
			// decimal mark follows the current culture.
			return string.Format("{0:F02}GB", (mb > 0L ? mb : 0L) / 1024d);
		}

		string FormatDatastoreValueWithoutUnit(long mb)
		{
			// Same conversion without the unit, used in the sub-pool "consumed/capacity" cells.
			return string.Format("{0:F02}", (mb > 0L ? mb : 0L) / 1024d);
		}

		Dictionary<string, string> GetSubResourcePoolData(ResourcePoolCompound rpc)
		{
			var dic = new Dictionary<string, string>();

			dic[titleName] = rpc.Name;

			foreach (var pool in rpc.ResourcePools)
			{
				// only pool of cluster
				if (string.IsNullOrEmpty(pool.AllocationUnits) == false || string.IsNullOrEmpty(pool.AllocationCondition) == false)
				{
					continue;
				}

				var consumed = string.Empty;
				var reserved = string.Empty;
				if (pool.Type == ResourceType.LogicalDisk)
				{
					// Disk cells are in GB without a unit. Example: consumed 2048 and capacity
					// 10240 give "2.00/10.00". Other types print raw values without clamping.
					consumed = string.Format("{0}/{1}", this.FormatDatastoreValueWithoutUnit(pool.CurrentlyConsumed), this.FormatDatastoreValueWithoutUnit(pool.Capacity));
					reserved = this.FormatDatastoreValueWithoutUnit(pool.Reserved);
				}
				else
				{
					consumed = string.Format("{0}/{1}", pool.CurrentlyConsumed, pool.Capacity);
					reserved = pool.Reserved.ToString();
				}

				switch (pool.Type)
				{
					// Processor values are computed but not shown in the sub-pool row.
					case ResourceType.Processor:
						break;
					case ResourceType.ComputerSystem:
						dic[titleVm] = consumed;
						dic[titleVmReserved] = reserved;
						break;
					case ResourceType.Vcpu:
						dic[titleVcpu] = consumed;
						dic[titleVcpuReserved] = reserved;
						break;
					case ResourceType.Memory:
						dic[titleMemory] = consumed;
						dic[titleMemoryReserved] = reserved;
						break;
					case ResourceType.LogicalDisk:
						dic[titleDatastore] = consumed;
						dic[titleDatastoreReserved] = reserved;
						break;
					default:
						break;
				}
			}

			return dic;
		}

		Dictionary<string, string> GetResourcePoolDataOld(ResourceType type, ResourcePoolCompound poolCompound)
		{
			// Only a resource with no allocation condition is used; the first such match of the
			// requested type is taken.
			var pool = Array.Find(poolCompound.ResourcePools, r => r.Type.Equals(type) && string.IsNullOrEmpty(r.AllocationCondition));

			if (pool == null)
			{
				return new Dictionary<string, string>();
			}

			switch (pool.Type)
			{
				case ResourceType.Processor:
					return GetResourcePoolData(pool, "cpu", new Func<long, string>(this.FormatProcessorValue));

				case ResourceType.Vcpu:
					return GetResourcePoolData(pool, titleVcpu, new Func<long, string>(this.FormatCountValue));

				case ResourceType.Memory:
					return GetResourcePoolData(pool, titleMemory, new Func<long, string>(this.FormatMemoryValue));

				case ResourceType.LogicalDisk:
					// The legacy layout labels disk as storage, with values in GB.
					return GetResourcePoolData(pool, titleStorage, new Func<long, string>(this.FormatDatastoreValue));

				case ResourceType.ComputerSystem:
					return GetResourcePoolData(pool, titleVm, new Func<long, string>(this.FormatCountValue));

				default:
					return new Dictionary<string, string>();
			}
		}

		Dictionary<string, string> GetSubResourcePoolDataOld(ResourcePoolCompound poolCompound)
		{
			var dic = new Dictionary<string, string>();

			// Add is used, so a second unqualified resource of the same type in one pool throws an
			// ArgumentException.
			dic.Add(titleName, poolCompound.Name);

			foreach (var pool in poolCompound.ResourcePools)
			{
				// only pool of cluster
				if (string.IsNullOrEmpty(pool.AllocationUnits) == false || string.IsNullOrEmpty(pool.AllocationCondition) == false)
				{
					continue;
				}

				string consumed = string.Empty;
				string reserved = string.Empty;
				if (pool.Type.Equals(ResourceType.LogicalDisk))
				{
					// Same "consumed/capacity" and reserved cell format as GetSubResourcePoolData,
					// with disk values in GB and no unit.
					consumed = this.FormatDatastoreValueWithoutUnit(pool.CurrentlyConsumed) + "/" + this.FormatDatastoreValueWithoutUnit(pool.Capacity);
					reserved = this.FormatDatastoreValueWithoutUnit(pool.Reserved);
				}
				else
				{
					consumed = pool.CurrentlyConsumed.ToString() + "/" + pool.Capacity.ToString();
					reserved = pool.Reserved.ToString();
				}

				switch (pool.Type)
				{
					case ResourceType.Processor:
						break;

					case ResourceType.Vcpu:
						dic.Add(titleVcpu, consumed);
						dic.Add(titleVcpuReserved, reserved);
						break;

					case ResourceType.Memory:
						dic.Add(titleMemory, consumed);
						dic.Add(titleMemoryReserved, reserved);
						break;

					case ResourceType.LogicalDisk:
						// Disk goes to the storage columns here, matching the legacy header.
						dic.Add(titleStorage, consumed);
						dic.Add(titleStorageReserved, reserved);
						break;

					case ResourceType.ComputerSystem:
						dic.Add(titleVm, consumed);
						dic.Add(titleVmReserved, reserved);
						break;

					default:
						break;
				}
			}

			return dic;
		}
	}
}
