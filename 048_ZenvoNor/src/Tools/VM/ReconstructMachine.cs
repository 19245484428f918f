/*
 * Implements the "reconfigure machine" command (also "reconstruct machine" and "reconfig machine")
 * for the virtual machines in one group. ParseParams reads the group path and options into fields:
 * a mode flag (reconstruct, revert or apply), the -target names and a condition dictionary of
 * numeric settings. Invoke reads those fields, so it depends on ParseParams having filled them. It
 * resolves the group path in the group or resource tree, collects the running virtual machines
 * under it, optionally narrows them to the named targets, and passes the machine IDs and the
 * condition dictionary to one server call. That call returns the operation ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.Tools.Util;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// 再構成を行うクラスです。
	/// </summary>
	[CommandConstantsAttribute(MinParamNumber = 1, MaxParamNumber = -1, PollingInterval = 5000,
		Options = new string[] { "-target", "-reconstruct", "-revert", "-concurrent", "-interval", "-turnoff", "-disksize", "-apply", "-shutdown" })]
	[Command("reconfigure machine", Help = "COMMANDReconfigureMachine", Description = "TargetReconfigureMachine")]
	[Command("reconstruct machine", Alias = "reconfigure machine")]
	[Command("reconfig machine", Alias = "reconfigure machine")]
	class ReconstructMachine : CommandBase
	{
		// Host or machine names from -target; an empty list means every running virtual machine in
		// the group.
		private List<string> machineList = new List<string>();
		// Settings sent to the server. Multiplicity and RunningInterval are always present.
		// TurnOff and DiskSize are added only for reconstruct or revert, and
		// ApplyProfileWithShutdown only for apply.
		private Dictionary<string, int> condition = new Dictionary<string, int>();
		private CultureInfo culture = CultureInfo.CurrentCulture;
		private string groupPath;
		private bool isRevert;
		private bool isReconstruct;
		private bool isApply;
		private bool isShutdown;
		private bool isTurnOff;
		private bool isDiskSize;
		private UniversalConnectorServerClient proxy = null;

		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">commandline</param>
		/// <returns>チェック結果</returns>
		protected override bool ParseParams(string[] args)
		{
			if (this.CommandParams.Length <= 0)
			{
				this.ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "GroupName");
				Logger.DebugLogging(this.ParameterCheckErrorString);
				return false;
			}

			// Forward slashes are treated as path separators, so "a/b" and "a\b" name the same
			// group.
			this.groupPath = this.CommandParams[0].Replace('/', '\\');

			if (this.OptionParamTable.ContainsKey("-target"))
			{
				this.machineList.AddRange(this.OptionParamTable["-target"]);
			}

			this.isReconstruct = this.OptionParamTable.ContainsKey("-reconstruct");
			this.isRevert = this.OptionParamTable.ContainsKey("-revert");
			this.isApply = this.OptionParamTable.ContainsKey("-apply");
			this.isShutdown = this.OptionParamTable.ContainsKey("-shutdown");
			this.isTurnOff = this.OptionParamTable.ContainsKey("-turnoff");
			this.isDiskSize = this.OptionParamTable.ContainsKey("-disksize");

			// The three modes are mutually exclusive, and only the first conflicting pair found is
			// reported.
			if (isReconstruct && isRevert)
			{
				this.ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "-reconstruct", "-revert");
				return false;
			}
			else if (isReconstruct && isApply)
			{
				this.ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "-reconstruct", "-apply");
				return false;
			}
			else if (isRevert && isApply)
			{
				this.ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "-revert", "-apply");
				return false;
			}

			// -shutdown belongs only to apply, while -turnoff and -disksize do not apply to it.
			if (!isApply && isShutdown)
			{
				this.ParameterCheckErrorString = string.Format(Resource.NotSpecify, "-shutdown");
				return false;
			}
			if (isApply && isTurnOff)
			{
				this.ParameterCheckErrorString = string.Format(Resource.NotSpecify, "-turnoff");
				return false;
			}
			if (isApply && isDiskSize)
			{
				this.ParameterCheckErrorString = string.Format(Resource.NotSpecify, "-disksize");
				return false;
			}

			// When no mode is given, reconstruct is the default.
			if (!isReconstruct && !isRevert && !isApply)
			{
				isReconstruct = true;
			}

			int num;
			if (this.OptionParamTable.ContainsKey("-concurrent"))
			{
				// The option needs exactly one integer value in the range 1 to 100; without the
				// option, one machine is processed at a time.
				if (this.OptionParamTable["-concurrent"].Length == 1 && int.TryParse(this.OptionParamTable["-concurrent"][0], out num))
				{
					if (num < 1 || num > 100)
					{
						this.ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, "-concurrent", num);
						return false;
					}
					this.condition["Multiplicity"] = num;
				}
				else
				{
					this.ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Parameter", "-concurrent");
					return false;
				}
			}
			else
			{
				this.condition["Multiplicity"] = 1;
			}

			if (this.OptionParamTable.ContainsKey("-interval"))
			{
				if (this.OptionParamTable["-interval"].Length == 1 && int.TryParse(this.OptionParamTable["-interval"][0], out num))
				{
					// The accepted range is 0 to 99999, and the default is 0.
					if (num < 0 || num > 99999)
					{
						this.ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, "-interval", num);
						return false;
					}
					this.condition["RunningInterval"] = num;
				}
				else
				{
					this.ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Parameter", "-interval");
					return false;
				}
			}
			else
			{
				this.condition["RunningInterval"] = 0;
			}

			if (isReconstruct || isRevert)
			{
				if (this.OptionParamTable.ContainsKey("-turnoff"))
				{
					// The accepted values are 0 or 1, and the default is 1.
					if (this.OptionParamTable["-turnoff"].Length == 1 && int.TryParse(this.OptionParamTable["-turnoff"][0], out num))
					{
						if (num < 0 || num > 1)
						{
							this.ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, "-turnoff", num);
							return false;
						}
						this.condition["TurnOff"] = num;
					}
					else
					{
						this.ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Parameter", "-turnoff");
						return false;
					}
				}
				else
				{
					this.condition["TurnOff"] = 1;
				}
			}

			if (isReconstruct || isRevert)
			{
				if (this.OptionParamTable.ContainsKey("-disksize"))
				{
					if (this.OptionParamTable["-disksize"].Length == 1 && int.TryParse(this.OptionParamTable["-disksize"][0], out num))
					{
						// The accepted range is 10 to 99999999; the default of 0 is sent when the
						// option is absent.
						if (num < 10 || num > 99999999)
						{
							this.ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, "-disksize", num);
							return false;
						}
						this.condition["DiskSize"] = num;
					}
					else
					{
						this.ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Parameter", "-disksize");
						return false;
					}
				}
				else
				{
					this.condition["DiskSize"] = 0;
				}
			}

			if (isApply)
			{
				if (this.OptionParamTable.ContainsKey("-shutdown"))
				{
					// -shutdown is a flag with no value, and giving it a value is a format error.
					if (this.OptionParamTable["-shutdown"].Length == 0)
					{
						this.condition["ApplyProfileWithShutdown"] = 1;
					}
					else
					{
						this.ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Parameter", "-shutdown");
						return false;
					}
				}
				else
				{
					this.condition["ApplyProfileWithShutdown"] = 0;
				}
			}

			Logger.DebugLogging("Group : " + this.groupPath);
			Logger.DebugLogging("IsRevert : " + isRevert.ToString());
			Logger.DebugLogging("IsApply : " + isApply.ToString());
			foreach (string m in this.machineList)
			{
				Logger.DebugLogging("Machine name : " + m);
			}
			foreach (KeyValuePair<string, int> c in this.condition)
			{
				Logger.DebugLogging(String.Format("{0} : {1}", c.Key, c.Value.ToString()));
			}

			return true;
		}

		/// <summary>
		/// 再構成を行い操作IDを取得します
		/// </summary>
		/// <returns>操作ID</returns>
		protected override string Invoke()
		{
			List<Guid> targetMachineList = new List<Guid>();
			Dictionary<string, int> matchCount = new Dictionary<string, int>();
			proxy = Context.Instance.Proxy;

			ViewType vType;
			// GetFullPath also reports whether the path belongs to the group view or the resource
			// view, and that decides which tree is searched.
			string path = Utility.GetFullPath(this.groupPath, ViewType.GroupView, out vType);
			// Empty segments are dropped, so leading, trailing or doubled separators do not create
			// extra levels.
			string[] pathArr = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			TreeNodeItem[] items = proxy.EnumerateTreeNodeItemAll(vType);

			TreeNodeItem node = null;
			Guid parentId = Guid.Empty;
			int quantity = 0;
			// Each segment is looked up under the node found for the previous one, and the walk
			// stops at the first missing segment. The quantity left over is the match count for
			// the last segment searched.
			foreach (string name in pathArr)
			{
				parentId = Utility.SearchNode(name, parentId, items, out quantity, out node);
				if (node == null)
				{
					break;
				}
			}

			if (node == null)
			{
				throw new ArgumentException(String.Format(culture, Resource.NotFound, "GroupName", this.CommandParams[0]));
			}
			// More than one node with the same name at the final level makes the group ambiguous.
			if (quantity > 1)
			{
				throw new ArgumentException(String.Format(culture, Resource.DuplicateSpecify, "GroupName", this.CommandParams[0]));
			}

			if (vType == ViewType.GroupView)
			{
				if (node.GroupType != ServerGroupType.General && node.GroupType != ServerGroupType.VM)
				{
					throw new ArgumentException(String.Format(culture, Resource.NotFound, "GroupName", this.CommandParams[0]));
				}

				// In the group view the server returns only running machines, and only virtual
				// ones are kept. -target names are compared with the host name from each machine's
				// server definition.
				foreach (Machine machine in proxy.EnumerateRunningMachineByServerGroupId(node.Guid))
				{
					if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
					{
						if (this.machineList.Count <= 0)
						{
							// 配下の全仮想マシン
							targetMachineList.Add(machine.Identifier);
						}
						else
						{
							// 指定した仮想マシンのみ
							ServerDefinition sd = proxy.GetServerDefinitionByMachineId(machine.Identifier);
							if (sd != null)
							{
								foreach (string name in this.machineList)
								{
									// Comparison ignores case. matchCount records how many
									// machines each requested name hit, keyed by the lower-case
									// name.
									if (name.ToLower() == sd.HostName.ToLower())
									{
										int hits;
										matchCount.TryGetValue(name.ToLower(), out hits);
										matchCount[name.ToLower()] = hits + 1;
										targetMachineList.Add(machine.Identifier);
										break;
									}
								}
							}
						}
					}
				}
			}
			else if (vType == ViewType.ResourceView)
			{
				if (node.PhysicalGroupType != PhysicalGroupType.UserSetting && node.PhysicalGroupType != PhysicalGroupType.Rack)
				{
					throw new ArgumentException(String.Format(culture, Resource.NotFound, "GroupName", this.CommandParams[0]));
				}

				foreach (MachineDetail machineDetail in proxy.EnumerateMachineDetailByPhysicalGroupId(node.Guid))
				{
					// In the resource view the running check is done here, and -target names are
					// compared with the machine name rather than a host name.
					if ((machineDetail.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine
						&& machineDetail.Machine.RunningStatus == RunningStatus.On)
					{
						if (this.machineList.Count <= 0)
						{
							// 配下の全仮想マシン
							targetMachineList.Add(machineDetail.Machine.Identifier);
						}
						else
						{
							// 指定した仮想マシンのみ
							foreach (string name in this.machineList)
							{
								if (name.ToLower() == machineDetail.Machine.Name.ToLower())
								{
									int hits;
									matchCount.TryGetValue(name.ToLower(), out hits);
									matchCount[name.ToLower()] = hits + 1;
									targetMachineList.Add(machineDetail.Machine.Identifier);
									break;
								}
							}
						}
					}
				}
			}
			else
			{
				throw new ArgumentException(String.Format(culture, Resource.TypeError, "ViewType", vType));
			}

			if (targetMachineList.Count <= 0)
			{
				throw new ArgumentException(String.Format(culture, Resource.NotFound4, machineList.Count == 0 ? this.CommandParams[0] : String.Join(", ", machineList.ToArray())));
			}
			// Every requested name must match exactly one machine; for example, if "vm1" matches
			// two machines, or none, the whole command fails even when other names matched.
			bool allResolved = true;
			foreach (string name in machineList)
			{
				int hits;
				if (!matchCount.TryGetValue(name.ToLower(), out hits) || hits != 1)
				{
					allResolved = false;
				}
			}
			if (machineList.Count > 0 && !allResolved)
			{
				throw new ArgumentException(String.Format(culture, Resource.NotFound4, machineList.Count == 0 ? this.CommandParams[0] : String.Join(", ", machineList.ToArray())));
			}

			// The mode chosen in ParseParams picks the server call, and reconstruct is the
			// fallback.
			if (isRevert)
			{
				return proxy.RevertMachine(targetMachineList.ToArray(), condition);
			}
			else if (isApply)
			{
				return proxy.ApplyMachineProfile(targetMachineList.ToArray(), condition);
			}
			else
			{
				return proxy.ReconstructMachine(targetMachineList.ToArray(), condition);
			}
		}
	}
}
