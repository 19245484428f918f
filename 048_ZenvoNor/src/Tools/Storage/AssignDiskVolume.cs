/*
 * Implements the "assign diskvolume" command, which connects volumes of one disk array to a single
 * machine or to the running machines of a group. ParseParams checks the two positional parameters
 * and the options and stores them in fields; Invoke depends on those fields. Invoke resolves the
 * target and finds exactly one disk array. It applies rules that depend on the array's storage
 * type and picks the array's volumes that match the requested names or numbers. For each machine
 * it builds a MachineProfile with one StorageProfile per selected volume and per path, then sends
 * everything to the proxy in a single connect call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using Parts = ZenvoNor.Model.Parts;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// MinParamNumber 2 is the lower bound; ParseParams additionally rejects anything other than
	/// exactly two positional parameters.
	/// </summary>
	[CommandAttribute("assigndiskvolume", Alias="assign diskvolume")]
	[CommandConstants(MinParamNumber = 2, Options = new string[]{"-num", "-name", "-ostype", "-lun", "-hbanumber", "-serialno", "-hostip", "-host", "-force"})]
	[Command("assign diskvolume", Help = "COMMANDAssignDiskVolume", Description = "TargetAssignDiskVolume")]
	internal class AssignDiskVolume : CommandBase
	{
		private const string ForceAssignDiskVolume = "ForceAssignDiskVolume";

		// First positional parameter, naming either a machine or a group; when it is searched as a
		// group, '/' separators are turned into '\\' first.
		private string machinePath = "";

		// Second positional parameter; together with serialNum it must identify exactly one disk
		// array.
		private string diskArrayName = "";

		// Nonnegative, distinct volume numbers from -num; cannot be combined with -name.
		private List<int> diskVolumeNumList = new List<int>();

		// Names from -name, free of exact duplicates; Invoke additionally rejects names differing
		// only in case, except for NetApp and SMI-S arrays.
		private List<string> diskVolumeNameList = new List<string>();

		// Set by Invoke when the target resolves to one machine; it decides whether per-machine
		// errors are rethrown and which connect call is made.
		private bool machineTarget;

		// Starts from -ostype (WN or LX) and is overwritten with the type derived from each host
		// profile, so a value found for one machine is still set for the next machine in a group
		// loop.
		private DiskType ldType = DiskType.None;

		// Starting LUN from -lun; -1 when the option is absent, which gives every profile IndexId
		// -1 and stops the per-volume increment.
		private int lun = -1;

		// HBA location numbers kept as their original text; an empty list means every HBA of the
		// machine is used.
		private List<string> hbaNumList = new List<string>();

		private string serialNum = "";

		private CultureInfo culture = CultureInfo.CurrentCulture;

		// Text of -hostip, already validated as an IP address; Invoke accepts it only for NetApp
		// arrays.
		private string hostIp = "";

		public AssignDiskVolume()
		{
		}

		// Returns the proxy's result string; every validation failure is reported as an
		// ArgumentException.
		protected override string Invoke()
		{
			UniversalConnectorServerClient proxy = Context.Instance.Proxy;
			int matchCount = 0;
			TreeNodeItem targetTreeNodeItem = Utility.GetTargetTreeNodeItem(ViewType.GroupView, machinePath, out matchCount, true);
			if (targetTreeNodeItem == null)
			{
				throw new ArgumentException(string.Format(culture, Resource.NotFound, new object[] { "Target", machinePath }));
			}
			// With -host, GetHost replaces the found node; a null result reports the parameter
			// error text.
			if (OptionParamTable.ContainsKey("-host"))
			{
				targetTreeNodeItem = GetHost(targetTreeNodeItem);
				if (targetTreeNodeItem == null)
				{
					throw new ArgumentException(ParameterCheckErrorString);
				}
			}
			Machine machine = null;
			// A node with a machine type is queried as a machine. A node whose machine, group,
			// physical group and manager types are all unset but has a Guid is treated as a server
			// definition and mapped to its machine. Any other node leaves machine null, so the
			// path is then tried as a group.
			if (targetTreeNodeItem.MachineType != default(MachineType))
			{
				machine = proxy.QueryMachine(targetTreeNodeItem.Guid);
			}
			else if ((targetTreeNodeItem.MachineType == default(MachineType) && targetTreeNodeItem.GroupType == default(ServerGroupType) && targetTreeNodeItem.PhysicalGroupType == default(PhysicalGroupType) && targetTreeNodeItem.ManagerType == ManagerType.None ? true : false) && targetTreeNodeItem.Guid != Guid.Empty)
			{
				machine = proxy.GetMachineByServerDefinitionId(targetTreeNodeItem.Guid);
			}
			ServerGroup serverGroup = null;
			List<Machine> machines = new List<Machine>();
			if (machine == null)
			{
				// Group fallback: VM groups are refused, and only running machines are collected.
				// An empty result skips the loop and ends in the NotFound6 error below.
				serverGroup = Utility.SearchGroup(machinePath.Replace('/', '\\'));
				if (serverGroup == null)
				{
					throw new ArgumentException(string.Format(culture, Resource.NotFound, new object[] { "Target", machinePath }));
				}
				if (Utility.GetModelType(serverGroup) == ServerGroupType.VM)
				{
					throw new ArgumentException(string.Format(culture, Resource.TypeError, new object[] { serverGroup.Name, ServerGroupType.VM }));
				}
				machines.AddRange(proxy.EnumerateRunningMachineByServerGroupId(serverGroup.Identifier));
			}
			else
			{
				// Flag test, so any machine type that includes the VirtualMachine bit is refused.
				if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
				{
					throw new ArgumentException(string.Format(culture, Resource.TypeError, new object[] { machine.Name, ShowUtility.GetMachineTypeString(machine) }));
				}
				machineTarget = true;
				machines.Add(machine);
			}
			int diskArrayCount = 0;
			// The lookup returns a match plus the number of matches. Zero matches is "not found"
			// and more than one is a duplicate error, which -serialno can resolve.
			DiskArray diskArrayByName = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref diskArrayCount);
			if (diskArrayByName == null)
			{
				throw new ArgumentException(string.Format(culture, Resource.NotFound, new object[] { "DiskArrayName", diskArrayName }));
			}
			if (diskArrayCount > 1)
			{
				throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, new object[] { "DiskArrayName", diskArrayName }));
			}
			ManagerType storageTypeByDiskArry = Utility.GetStorageTypeByDiskArry(diskArrayByName);
			if (storageTypeByDiskArry == ManagerType.None)
			{
				throw new ArgumentException(string.Format(culture, Resource.NotSpecify, new object[] { diskArrayName }));
			}
			// Symmetrix, NetApp and SMI-S arrays accept volumes only by -name.
			if ((storageTypeByDiskArry == ManagerType.Symmetrix || storageTypeByDiskArry == ManagerType.NetAppStorage ? true : storageTypeByDiskArry == ManagerType.SmisService))
			{
				if (diskVolumeNumList.Count > 0)
				{
					throw new ArgumentException(string.Format(culture, Resource.NotSpecify, new object[] { "-num" }));
				}
			}
			// -hostip is accepted only for NetApp arrays.
			if ((storageTypeByDiskArry == ManagerType.NetAppStorage ? false : !string.IsNullOrEmpty(hostIp)))
			{
				throw new ArgumentException(string.Format(culture, Resource.NotSpecify, new object[] { "-hostip" }));
			}
			// Names are compared case-insensitively by default and with exact case for NetApp and
			// SMI-S. Names such as "Vol1" and "VOL1" pass ParseParams but fail the check below.
			StringComparison currentCultureIgnoreCase = StringComparison.CurrentCultureIgnoreCase;
			if ((storageTypeByDiskArry == ManagerType.NetAppStorage ? true : storageTypeByDiskArry == ManagerType.SmisService))
			{
				currentCultureIgnoreCase = StringComparison.CurrentCulture;
			}
			else
			{
				foreach (string volumeName in diskVolumeNameList)
				{
					List<string> sameNames = diskVolumeNameList.FindAll((string name) => name.Equals(volumeName, currentCultureIgnoreCase));
					if (sameNames.Count > 1)
					{
						throw new ArgumentException(string.Format(culture, Resource.DuplicateSpecify, new object[] { "-name", sameNames[0] }));
					}
				}
			}
			// A volume is selected when its name matches any requested name or its number is
			// listed. The result follows the array's order, and requested names that are not found
			// are ignored; only an empty selection fails later.
			List<DiskVolume> diskVolumes = new List<DiskVolume>(proxy.EnumerateDiskVolumeByDiskArray(diskArrayByName));
			List<DiskVolume> selectedVolumes = new List<DiskVolume>();
			using (List<DiskVolume>.Enumerator enumerator = diskVolumes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DiskVolume current = enumerator.Current;
					string requestedName = diskVolumeNameList.Find((string name) => name.Equals(current.Name, currentCultureIgnoreCase));
					if ((requestedName != null ? true : diskVolumeNumList.Contains(current.Number)))
					{
						selectedVolumes.Add(current);
					}
				}
			}
			List<MachineProfile> machineProfiles = new List<MachineProfile>();
			foreach (Machine targetMachine in machines)
			{
				try
				{
					// LUN numbering restarts from the -lun value for each machine.
					int currentLun = lun;
					ServerDefinition serverDefinitionByMachineId = proxy.GetServerDefinitionByMachineId(targetMachine.Identifier);
					// NetApp needs a powered-on machine with a server definition, because the host
					// name or IP used as the path comes from it.
					if (storageTypeByDiskArry == ManagerType.NetAppStorage)
					{
						if ((targetMachine.RunningStatus != RunningStatus.On ? true : serverDefinitionByMachineId == null))
						{
							throw new ArgumentException(string.Format(culture, Resource.NotFound4, new object[] { targetMachine.Name }));
						}
					}
					// Outside NetApp, the OS type in the host profile decides the disk type:
					// Windows becomes WN, Linux becomes LX and HP-UX becomes NX, and any other OS
					// is refused. Machines without a server definition skip this and keep ldType
					// as it is.
					if (serverDefinitionByMachineId != null && storageTypeByDiskArry != ManagerType.NetAppStorage)
					{
						CustomProfile hostProfile = proxy.GetHostProfile(ElementType.ServerDefinition, serverDefinitionByMachineId.Identifier);
						if ((hostProfile == null ? true : hostProfile.OsCustomSetting == null))
						{
							throw new ArgumentException(string.Format(culture, Resource.NotFound4, new object[] { targetMachine.Name }));
						}
						DiskType none = DiskType.None;
						if ((hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer || (hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf || (hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsClient) == OperatingSystemType.WindowsClient)
						{
							none = DiskType.WN;
						}
						else if ((hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Linux) == OperatingSystemType.Linux || (hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
						{
							none = DiskType.LX;
						}
						else if ((hostProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Hpux) != OperatingSystemType.Hpux)
						{
							throw new ArgumentException(string.Format(culture, Resource.SpecifiedHostCannotUseError, new object[] { serverDefinitionByMachineId.HostName }));
						}
						else
						{
							none = DiskType.NX;
						}
						// An -ostype value, or a type derived for an earlier machine, must equal
						// this host's type; otherwise the -ostype error is raised.
						if ((ldType == DiskType.None ? false : ldType != none))
						{
							throw new ArgumentException(string.Format(culture, Resource.NotSpecify, new object[] { "-ostype" }));
						}
						ldType = none;
					}
					// Caltetix storage needs a disk type. It must come from -ostype or from the
					// host profile above.
					if (storageTypeByDiskArry == ManagerType.SeldaTor)
					{
						// For this storage type a disk type is mandatory, and here it can only
						// come from -ostype or the host profile.
						if (ldType == DiskType.None)
						{
							throw new ArgumentException(string.Format(culture, Resource.NotOmissible, new object[] { "-ostype" }));
						}
					}
					// Maps each path to a second value. Outside NetApp this is HBA address to
					// expanded address; for NetApp it is host name or IP to NIC number. Because
					// the keys are unique, two HBAs with the same address, or both with no
					// address, raise an error.
					Dictionary<string, string> pathAddresses = new Dictionary<string, string>();
					if (storageTypeByDiskArry != ManagerType.NetAppStorage)
					{
						foreach (Parts parts in proxy.EnumeratePartsByMachineIdAndType(targetMachine.Identifier, PartsType.Hba))
						{
							// With no -hbanumber every HBA is used; otherwise its Location text
							// must equal one of the given values.
							if ((hbaNumList.Count <= 0 ? true : hbaNumList.Contains(parts.Location)))
							{
								string expandedAddress = (string.IsNullOrEmpty(parts.ExpandedAddress) ? "" : parts.ExpandedAddress);
								string address = (string.IsNullOrEmpty(parts.Address) ? "" : parts.Address);
								if (pathAddresses.ContainsKey(address))
								{
									throw new ArgumentException(string.Format(culture, Resource.NotSpecify, new object[] { parts.Location }));
								}
								pathAddresses.Add(address, expandedAddress);
							}
						}
						// A machine with no usable HBA has no WWPN/WWNN to connect through.
						if (pathAddresses.Count <= 0)
						{
							throw new ArgumentException(string.Format(culture, Resource.NotFound2, new object[] { "WWPN", "WWNN", targetMachine.Name }));
						}
					}
					else
					{
						if (string.IsNullOrEmpty(hostIp))
						{
							// Without -hostip, the host name is the path and NIC location "1" is
							// assumed.
							pathAddresses.Add(serverDefinitionByMachineId.HostName, "1");
						}
						else
						{
							List<IpAddressDefinition> ipAddressDefinitions = new List<IpAddressDefinition>(proxy.EnumerateIPAddressDefinitionByMachineId(targetMachine.Identifier));
							// Matching is done on the address's string form, ignoring case.
							IpAddressDefinition ipAddressDefinition = ipAddressDefinitions.Find((IpAddressDefinition ip) => ip.IpAddress.ToString().Equals(hostIp, StringComparison.CurrentCultureIgnoreCase));
							if (ipAddressDefinition == null)
							{
								throw new ArgumentException(string.Format(culture, Resource.NotDefined, new object[] { "-hostip", hostIp }));
							}
							pathAddresses.Add(ipAddressDefinition.IpAddress.ToString(), ipAddressDefinition.NicNumber.ToString());
						}
						List<Parts> nicParts = new List<Parts>(proxy.EnumeratePartsByMachineIdAndType(targetMachine.Identifier, PartsType.Nic));
						// Every NIC location used must exist among the machine's NIC parts;
						// otherwise the machine fails.
						foreach (string nicLocation in pathAddresses.Values)
						{
							Parts nicPart = nicParts.Find((Parts parts) => (string.IsNullOrEmpty(parts.Location) ? false : parts.Location == nicLocation));
							if (nicPart == null)
							{
								throw new ArgumentException(string.Format(culture, Resource.NotFound, new object[] { "NIC", nicLocation }));
							}
						}
					}
					List<StorageProfile> storageProfiles = new List<StorageProfile>();
					// One profile is built per volume and per path; for example, 2 volumes with 2
					// HBAs give 4 profiles. All paths of a volume share the same LUN.
					foreach (DiskVolume diskVolume in selectedVolumes)
					{
						foreach (KeyValuePair<string, string> keyValuePair in pathAddresses)
						{
							StorageProfile storageProfile = new StorageProfile();
							storageProfile.Request = ProfileRequest.Add;
							storageProfile.Name = diskVolume.Name;
							storageProfile.Number = diskVolume.Number;
							storageProfile.DiskType = ldType;
							// IndexId carries the LUN except on Symmetrix, SMI-S and NetApp, which
							// always get -1.
							if ((storageTypeByDiskArry == ManagerType.Symmetrix ? false : storageTypeByDiskArry != ManagerType.SmisService))
							{
								storageProfile.IndexId = currentLun;
							}
							else
							{
								storageProfile.IndexId = -1;
							}
							if (storageTypeByDiskArry == ManagerType.NetAppStorage)
							{
								storageProfile.IndexId = -1;
								storageProfile.RemoteHostName = keyValuePair.Key;
								storageProfile.Location = keyValuePair.Value;
							}
							else
							{
								storageProfile.Address = keyValuePair.Key;
								storageProfile.ExtendedAddress = keyValuePair.Value;
							}
							storageProfile.TargetGuid = diskArrayByName.Identifier;
							// Extended parameters are reset before the array name and the optional
							// force flag are added, so each profile carries only these keys.
							storageProfile.ExtendedParameters.Clear();
							storageProfile.ExtendedParameters["DiskArrayName"] = diskArrayByName.Name;
							if (OptionParamTable.ContainsKey("-force"))
							{
								storageProfile.ExtendedParameters.Add("ForceAssignDiskVolume", "True");
							}
							storageProfiles.Add(storageProfile);
							// The debug line shows blanks for number -1, IndexId -1 and a missing
							// name or remote host. The HBA appears as "expanded/address" when an
							// expanded address exists.
							string nameText = string.Format(culture, "DiskVolume Name : {0}", new object[] { (string.IsNullOrEmpty(storageProfile.Name) ? "" : storageProfile.Name) });
							string numberText = string.Format(culture, "DiskVolume Number : {0}", new object[] { (storageProfile.Number == -1 ? "" : storageProfile.Number.ToString()) });
							string typeText = string.Format(culture, "DiskVolume Type : {0}", new object[] { ldType.ToString() });
							string lunText = string.Format(culture, "DiskVolume Lun : {0}", new object[] { (storageProfile.IndexId == -1 ? "" : storageProfile.IndexId.ToString()) });
							string hbaText = string.Format(culture, "HBA : {0}", new object[] { (string.IsNullOrEmpty(storageProfile.ExtendedAddress) ? storageProfile.Address : string.Concat(storageProfile.ExtendedAddress, "/", storageProfile.Address)) });
							string ipText = string.Format(culture, "IP : {0}", new object[] { (string.IsNullOrEmpty(storageProfile.RemoteHostName) ? "" : string.Concat(storageProfile.RemoteHostName, "/", storageProfile.Location)) });
							Logger.DebugLogging(string.Format(culture, "{0}, {1}, {2}, {3}, {4}, {5}", new object[] { nameText, numberText, typeText, lunText, hbaText, ipText }), "Assign DiskVolume");
						}
						// The LUN advances once per volume; for example, -lun 5 with three volumes
						// gives 5, 6 and 7. ParseParams caps -lun so this cannot overflow.
						if (currentLun == -1)
						{
							continue;
						}
						currentLun++;
					}
					// Every branch above leaves at least one path, so this is reached only when no
					// volume was selected.
					if (storageProfiles.Count <= 0)
					{
						throw new ArgumentException(string.Format(culture, Resource.NotFound3, new object[] { "DiskVolume" }));
					}
					// The host name is null when the machine has no server definition; the machine
					// is identified through TargetID and MachineName.
					MachineProfile machineProfile = new MachineProfile()
					{
						ComputerSystemProfile = new ComputerSystemProfile()
						{
							Name = (serverDefinitionByMachineId == null ? null : serverDefinitionByMachineId.HostName)
						}
					};
					machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = targetMachine.Identifier.ToString();
					machineProfile.ComputerSystemProfile.ExtendedParameters["MachineName"] = targetMachine.Name;
					machineProfile.StorageProfiles.SetItems(storageProfiles.ToArray());
					string machineText = string.Format(culture, "Machine Id : {0}, Machine Name {1}", new object[] { targetMachine.Identifier, (string.IsNullOrEmpty(targetMachine.Name) ? "" : targetMachine.Name) });
					string hostText = string.Format(culture, "Host : {0}", new object[] { (serverDefinitionByMachineId != null ? serverDefinitionByMachineId.HostName : "") });
					Logger.DebugLogging(string.Format(culture, "{0}, {1}", new object[] { machineText, hostText }), "Assign DiskVolume");
					machineProfiles.Add(machineProfile);
				}
				catch (Exception exception1)
				{
					// For group targets a failing machine is logged to the debug log and the
					// console and skipped; for a single machine the error is rethrown.
					Exception exception = exception1;
					if (!machineTarget)
					{
						Logger.DebugLogging(exception.ToString());
						Logger.DebugLogging(string.Format(culture, Resource.ExecuteExceptionNotAction, new object[] { targetMachine.Name }));
						Logger.ConsoleWriteLine(string.Format(culture, Resource.ExecuteExceptionNotAction, new object[] { targetMachine.Name }));
					}
					else
					{
						throw;
					}
				}
			}
			// Raised when every machine failed or none were running.
			if (machineProfiles.Count <= 0)
			{
				throw new ArgumentException(string.Format(culture, Resource.NotFound6, new object[] { "Target", machinePath }));
			}
			// A single machine goes through ConnectDiskVolumeToMachine with its id; group results
			// are sent together in one call.
			if (machineTarget)
			{
				return proxy.ConnectDiskVolumeToMachine(machines[0].Identifier, machineProfiles[0]);
			}
			return proxy.ConnectDiskVolumeToMachines(machineProfiles.ToArray());
		}

		// Fills the fields Invoke uses. It returns false at the first problem, after setting
		// ParameterCheckErrorString.
		protected override bool ParseParams(string[] args)
		{
			// Exactly two positional parameters: the target and the disk array name.
			if (CommandParams.Length != 2)
			{
				ParameterCheckErrorString = string.Format(culture, Resource.ParameterNumberError, new object[0]);
				return false;
			}
			machinePath = CommandParams[0];
			if (string.IsNullOrEmpty(machinePath))
			{
				ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, new object[] { "Target(GroupName or MachineName)" });
				return false;
			}
			diskArrayName = CommandParams[1];
			if (string.IsNullOrEmpty(diskArrayName))
			{
				ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, new object[] { "DiskArrayName" });
				return false;
			}
			int lunNumber = 0;
			int volumeNumber = 0;
			int hbaNumber = 0;
			bool isNumber = false;
			// At least one of -num or -name is required. Because a null or empty option table
			// fails here, the ContainsKey calls below are safe.
			if ((OptionParamTable == null || OptionParamTable.Count == 0 ? true : (OptionParamTable.ContainsKey("-num") ? false : !OptionParamTable.ContainsKey("-name"))))
			{
				ParameterCheckErrorString = string.Format(culture, Resource.SpecifiedError, new object[] { "-num", "-name" });
				return false;
			}
			if (OptionParamTable.ContainsKey("-num"))
			{
				if (OptionParamTable["-num"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-num" });
					return false;
				}
				foreach (string numberText in OptionParamTable["-num"])
				{
					if (string.IsNullOrEmpty(numberText))
					{
						ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-num" });
						return false;
					}
					else
					{
						// Each value must parse as a nonnegative int and must not repeat; for
						// example, "-num 3 3" is a duplicate error and "-num x" an illegal value.
						volumeNumber = 0;
						isNumber = int.TryParse(numberText, out volumeNumber);
						if (!isNumber)
						{
							ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-num", numberText });
							return false;
						}
						else if (volumeNumber < 0 || volumeNumber > int.MaxValue)
						{
							ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-num", numberText });
							return false;
						}
						else if (diskVolumeNumList.Contains(volumeNumber))
						{
							ParameterCheckErrorString = string.Format(culture, Resource.DuplicateSpecify, new object[] { "-num", numberText });
							return false;
						}
						else
						{
							diskVolumeNumList.Add(volumeNumber);
						}
					}
				}
			}
			if (OptionParamTable.ContainsKey("-name"))
			{
				// -num was parsed first, so giving both options is refused here.
				if (OptionParamTable.ContainsKey("-num"))
				{
					ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, new object[] { "-num", "-name" });
					return false;
				}
				else if (OptionParamTable["-name"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-name" });
					return false;
				}
				else
				{
					// Duplicates are checked with exact case here; Invoke checks case-insensitive
					// duplicates once the storage type is known.
					foreach (string volumeName in OptionParamTable["-name"])
					{
						if (string.IsNullOrEmpty(volumeName))
						{
							ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-name" });
							return false;
						}
						else if (!diskVolumeNameList.Contains(volumeName))
						{
							diskVolumeNameList.Add(volumeName);
						}
						else
						{
							ParameterCheckErrorString = string.Format(culture, Resource.DuplicateSpecify, new object[] { "-name", volumeName });
							return false;
						}
					}
				}
			}
			// Exactly one value, accepted as "wn" or "lx" in any case; with several values, the
			// second is the one reported.
			if (OptionParamTable.ContainsKey("-ostype"))
			{
				if (OptionParamTable["-ostype"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-ostype" });
					return false;
				}
				else if (OptionParamTable["-ostype"].Length > 1)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-ostype", OptionParamTable["-ostype"][1] });
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-ostype"][0]))
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-ostype" });
					return false;
				}
				else if (OptionParamTable["-ostype"][0].ToLower() == "wn")
				{
					ldType = DiskType.WN;
				}
				else if (OptionParamTable["-ostype"][0].ToLower() == "lx")
				{
					ldType = DiskType.LX;
				}
				else
				{
					ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-ostype", OptionParamTable["-ostype"][0] });
					return false;
				}
			}
			// Parsed after -num and -name, because the upper bound depends on how many volumes
			// were requested.
			if (OptionParamTable.ContainsKey("-lun"))
			{
				if (OptionParamTable["-lun"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-lun" });
					return false;
				}
				else if (OptionParamTable["-lun"].Length > 1)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-lun", OptionParamTable["-lun"][1] });
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-lun"][0]))
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-lun" });
					return false;
				}
				else
				{
					lunNumber = 0;
					isNumber = int.TryParse(OptionParamTable["-lun"][0], out lunNumber);
					if (!isNumber)
					{
						ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-lun", OptionParamTable["-lun"][0] });
						return false;
					}
					else if ((lunNumber < 0 ? true : lunNumber > int.MaxValue - (diskVolumeNameList.Count + diskVolumeNumList.Count)))
					{
						ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-lun", OptionParamTable["-lun"][0] });
						return false;
					}
					else
					{
						lun = lunNumber;
					}
				}
			}
			// Each value must be an integer from 0 to 9999. It is stored and compared as text, so
			// "01" and "1" count as different values.
			if (OptionParamTable.ContainsKey("-hbanumber"))
			{
				if (OptionParamTable["-hbanumber"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-hbanumber" });
					return false;
				}
				else
				{
					foreach (string hbaNumberText in OptionParamTable["-hbanumber"])
					{
						if (string.IsNullOrEmpty(hbaNumberText))
						{
							ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-hbanumber" });
							return false;
						}
						else
						{
							hbaNumber = 0;
							isNumber = int.TryParse(hbaNumberText, out hbaNumber);
							if (!isNumber)
							{
								ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-hbanumber", hbaNumberText });
								return false;
							}
							else if (hbaNumber < 0 || hbaNumber > 9999)
							{
								ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-hbanumber", hbaNumberText });
								return false;
							}
							else if (hbaNumList.Contains(hbaNumberText))
							{
								ParameterCheckErrorString = string.Format(culture, Resource.DuplicateSpecify, new object[] { "-hbanumber", hbaNumberText });
								return false;
							}
							else
							{
								hbaNumList.Add(hbaNumberText);
							}
						}
					}
				}
			}
			// Exactly one non-empty serial number, used to tell apart disk arrays with the same
			// name.
			if (OptionParamTable.ContainsKey("-serialno"))
			{
				if (OptionParamTable["-serialno"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-serialno" });
					return false;
				}
				else if (OptionParamTable["-serialno"].Length > 1)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-serialno", OptionParamTable["-serialno"][1] });
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-serialno" });
					return false;
				}
				else
				{
					serialNum = OptionParamTable["-serialno"][0];
				}
			}
			// The value must parse as an IP address; the original text is kept and compared later
			// with each address's string form.
			if (OptionParamTable.ContainsKey("-hostip"))
			{
				if (OptionParamTable["-hostip"].Length == 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-hostip" });
					return false;
				}
				else if (OptionParamTable["-hostip"].Length > 1)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-hostip", OptionParamTable["-hostip"][1] });
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-hostip"][0]))
				{
					ParameterCheckErrorString = string.Format(culture, Resource.OptionError, new object[] { "-hostip" });
					return false;
				}
				else
				{
					IPAddress pAddress = null;
					if (!IPAddress.TryParse(OptionParamTable["-hostip"][0], out pAddress))
					{
						ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, new object[] { "-hostip", OptionParamTable["-hostip"][0] });
						return false;
					}
					else
					{
						hostIp = OptionParamTable["-hostip"][0];
					}
				}
			}
			// -force is a flag and takes no value.
			if (OptionParamTable.ContainsKey("-force"))
			{
				if (OptionParamTable["-force"].Length > 0)
				{
					ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, new object[] { "-force", OptionParamTable["-force"][0] });
					return false;
				}
			}
			return true;
		}
	}
}
