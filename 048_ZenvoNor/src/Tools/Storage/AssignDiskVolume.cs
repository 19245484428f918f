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
	/// Command that connects disk volumes of one disk array to a single machine, or to every
	/// running machine in a server group. ParseParams fills the fields below from the command line,
	/// and Invoke validates them against the server and submits the request.
	/// </summary>
	[CommandAttribute("assigndiskvolume", Alias="assign diskvolume")]
	[CommandConstants(MinParamNumber = 2, Options = new string[]{"-num", "-name", "-ostype", "-lun", "-hbanumber", "-serialno", "-hostip", "-host", "-force"})]
	[Command("assign diskvolume", Help = "COMMANDAssignDiskVolume", Description = "TargetAssignDiskVolume")]
	internal class AssignDiskVolume : CommandBase
	{
		private const string ForceAssignDiskVolume = "ForceAssignDiskVolume";

		private string machinePath = "";

		private string diskArrayName = "";

		private List<int> diskVolumeNumList = new List<int>();

		private List<string> diskVolumeNameList = new List<string>();

		private bool machineTarget;

		private DiskType ldType = DiskType.None;

		private int lun = -1;

		private List<string> hbaNumList = new List<string>();

		private string serialNum = "";

		private CultureInfo culture = CultureInfo.CurrentCulture;

		private string hostIp = "";

		public AssignDiskVolume()
		{
		}

		// Resolves the target and disk array, selects the volumes, builds a storage profile for
		// each machine, then submits one connect request. Throws ArgumentException with a
		// localized message on any validation failure.
		protected override string Invoke()
		{
			UniversalConnectorServerClient proxy = Context.Instance.Proxy;
			int num = 0;
			TreeNodeItem targetTreeNodeItem = Utility.GetTargetTreeNodeItem(ViewType.GroupView, machinePath, out num, true);
			if (targetTreeNodeItem == null)
			{
				CultureInfo cultureInfo = culture;
				string notFound = Resource.NotFound;
				object[] objArray = new object[] { "Target", machinePath };
				throw new ArgumentException(string.Format(cultureInfo, notFound, objArray));
			}
			// -host narrows the resolved node to a host under it. A null result reports the
			// message left by parameter parsing.
			if (OptionParamTable.ContainsKey("-host"))
			{
				targetTreeNodeItem = GetHost(targetTreeNodeItem);
				if (targetTreeNodeItem == null)
				{
					throw new ArgumentException(ParameterCheckErrorString);
				}
			}
			Machine machine = null;
			// A plain server group node with a non-empty Guid is resolved through its server
			// definition. A null result then falls through to group handling.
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
				// Group paths are looked up with backslash separators, so forward slashes from the
				// command line are converted first.
				serverGroup = Utility.SearchGroup(machinePath.Replace('/', '\\'));
				if (serverGroup == null)
				{
					CultureInfo cultureInfo1 = culture;
					string notFound1 = Resource.NotFound;
					object[] objArray1 = new object[] { "Target", machinePath };
					throw new ArgumentException(string.Format(cultureInfo1, notFound1, objArray1));
				}
				// Virtual machine groups and virtual machines cannot take disk volumes.
				if (Utility.GetModelType(serverGroup) == ServerGroupType.VM)
				{
					CultureInfo cultureInfo2 = culture;
					string typeError = Resource.TypeError;
					object[] objArray2 = new object[] { serverGroup.Name, ServerGroupType.VM };
					throw new ArgumentException(string.Format(cultureInfo2, typeError, objArray2));
				}
				// Only machines that are currently running are targeted. Stopped group members are
				// not part of the request.
				machines.AddRange(proxy.EnumerateRunningMachineByServerGroupId(serverGroup.Identifier));
			}
			else
			{
				if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
				{
					CultureInfo cultureInfo3 = culture;
					string str = Resource.TypeError;
					object[] name = new object[] { machine.Name, ShowUtility.GetMachineTypeString(machine) };
					throw new ArgumentException(string.Format(cultureInfo3, str, name));
				}
				// This decides both error handling in the loop and which connect call is made at
				// the end.
				machineTarget = true;
				machines.Add(machine);
			}
			int num1 = 0;
			DiskArray diskArrayByName = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref num1);
			if (diskArrayByName == null)
			{
				CultureInfo cultureInfo4 = culture;
				string notFound2 = Resource.NotFound;
				object[] objArray3 = new object[] { "DiskArrayName", diskArrayName };
				throw new ArgumentException(string.Format(cultureInfo4, notFound2, objArray3));
			}
			// A disk array name can match more than one array. -serialno is the way to make it
			// unique.
			if (num1 > 1)
			{
				CultureInfo cultureInfo5 = culture;
				string hit = Resource.DuplicateHit2;
				object[] objArray4 = new object[] { "DiskArrayName", diskArrayName };
				throw new ArgumentException(string.Format(cultureInfo5, hit, objArray4));
			}
			// ManagerType.None means the array type is not supported by this command.
			ManagerType storageTypeByDiskArry = Utility.GetStorageTypeByDiskArry(diskArrayByName);
			if (storageTypeByDiskArry == ManagerType.None)
			{
				CultureInfo cultureInfo6 = culture;
				string specify = Resource.NotSpecify;
				object[] objArray5 = new object[] { diskArrayName };
				throw new ArgumentException(string.Format(cultureInfo6, specify, objArray5));
			}
			// These array types address volumes by name only, so -num is refused for them.
			if ((storageTypeByDiskArry == ManagerType.Symmetrix || storageTypeByDiskArry == ManagerType.NetAppStorage ? true : storageTypeByDiskArry == ManagerType.SmisService))
			{
				if (diskVolumeNumList.Count > 0)
				{
					CultureInfo cultureInfo7 = culture;
					string notSpecify = Resource.NotSpecify;
					object[] objArray6 = new object[] { "-num" };
					throw new ArgumentException(string.Format(cultureInfo7, notSpecify, objArray6));
				}
			}
			// -hostip is meaningful only for NetApp and is rejected for every other array type.
			if ((storageTypeByDiskArry == ManagerType.NetAppStorage ? false : !string.IsNullOrEmpty(hostIp)))
			{
				CultureInfo cultureInfo8 = culture;
				string str1 = Resource.NotSpecify;
				object[] objArray7 = new object[] { "-hostip" };
				throw new ArgumentException(string.Format(cultureInfo8, str1, objArray7));
			}
			StringComparison currentCultureIgnoreCase = StringComparison.CurrentCultureIgnoreCase;
			// NetApp and SMI-S volume names are matched case-sensitively. All other arrays match
			// case-insensitively, so names that differ only in case are rejected there as
			// duplicates. ParseParams rejects only exact repeats.
			if ((storageTypeByDiskArry == ManagerType.NetAppStorage ? true : storageTypeByDiskArry == ManagerType.SmisService))
			{
				currentCultureIgnoreCase = StringComparison.CurrentCulture;
			}
			else
			{
				foreach (string str2 in diskVolumeNameList)
				{
					List<string> strs = diskVolumeNameList.FindAll((string name) => name.Equals(str2, currentCultureIgnoreCase));
					if (strs.Count > 1)
					{
						CultureInfo cultureInfo9 = culture;
						string duplicateSpecify = Resource.DuplicateSpecify;
						object[] item = new object[] { "-name", strs[0] };
						throw new ArgumentException(string.Format(cultureInfo9, duplicateSpecify, item));
					}
				}
			}
			List<DiskVolume> diskVolumes = new List<DiskVolume>(proxy.EnumerateDiskVolumeByDiskArray(diskArrayByName));
			List<DiskVolume> diskVolumes1 = new List<DiskVolume>();
			// The selected volumes follow the array's enumeration order, not the order given on
			// the command line, and this order decides LUN numbering. A requested name or number
			// that matches no volume is ignored silently. The empty result is only reported per
			// machine, at the storage profile count check.
			using (List<DiskVolume>.Enumerator enumerator = diskVolumes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DiskVolume current = enumerator.Current;
					string str3 = diskVolumeNameList.Find((string name) => name.Equals(current.Name, currentCultureIgnoreCase));
					if ((str3 != null ? true : diskVolumeNumList.Contains(current.Number)))
					{
						diskVolumes1.Add(current);
					}
				}
			}
			List<MachineProfile> machineProfiles = new List<MachineProfile>();
			foreach (Machine machine1 in machines)
			{
				try
				{
					// This is a per-machine copy of the starting LUN. In a group, every machine's
					// volumes are numbered again from the same -lun value.
					int num2 = lun;
					ServerDefinition serverDefinitionByMachineId = proxy.GetServerDefinitionByMachineId(machine1.Identifier);
					if (storageTypeByDiskArry == ManagerType.NetAppStorage)
					{
						// NetApp requires the machine to be powered on and to have a server
						// definition, because its host name or IPs come from there.
						if ((machine1.RunningStatus != RunningStatus.On ? true : serverDefinitionByMachineId == null))
						{
							CultureInfo cultureInfo10 = culture;
							string notFound4 = Resource.NotFound4;
							object[] name1 = new object[] { machine1.Name };
							throw new ArgumentException(string.Format(cultureInfo10, notFound4, name1));
						}
					}
					// OS type can only be derived for a machine with a server definition. Without
					// one, -ostype (if given) is used as is.
					if (serverDefinitionByMachineId != null && storageTypeByDiskArry != ManagerType.NetAppStorage)
					{
						CustomProfile hostProfile = proxy.GetHostProfile(ElementType.ServerDefinition, serverDefinitionByMachineId.Identifier);
						if ((hostProfile == null ? true : hostProfile.OsCustomSetting == null))
						{
							CultureInfo cultureInfo11 = culture;
							string str4 = Resource.NotFound4;
							object[] objArray8 = new object[] { machine1.Name };
							throw new ArgumentException(string.Format(cultureInfo11, str4, objArray8));
						}
						DiskType none = DiskType.None;
						// Windows variants map to WN, Linux variants to LX and HP-UX to NX. Any
						// other OS cannot take a volume. NX can only come from here, because
						// -ostype accepts just wn and lx.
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
							CultureInfo cultureInfo12 = culture;
							string specifiedHostCannotUseError = Resource.SpecifiedHostCannotUseError;
							object[] hostName = new object[] { serverDefinitionByMachineId.HostName };
							throw new ArgumentException(string.Format(cultureInfo12, specifiedHostCannotUseError, hostName));
						}
						else
						{
							none = DiskType.NX;
						}
						if ((ldType == DiskType.None ? false : ldType != none))
						{
							CultureInfo cultureInfo13 = culture;
							string specify1 = Resource.NotSpecify;
							object[] objArray9 = new object[] { "-ostype" };
							throw new ArgumentException(string.Format(cultureInfo13, specify1, objArray9));
						}
						// ldType is a field, so the OS type found on the first machine becomes the
						// expected type for every later machine. A group member with a different
						// OS fails the -ostype check, and that machine is then skipped.
						ldType = none;
					}
					// Caltetix storage needs a disk type. It must come from -ostype or from the
					// host profile above.
					if (storageTypeByDiskArry == ManagerType.SeldaTor)
					{
						if (ldType == DiskType.None)
						{
							CultureInfo cultureInfo14 = culture;
							string notOmissible = Resource.NotOmissible;
							object[] objArray10 = new object[] { "-ostype" };
							throw new ArgumentException(string.Format(cultureInfo14, notOmissible, objArray10));
						}
					}
					Dictionary<string, string> strs1 = new Dictionary<string, string>();
					if (storageTypeByDiskArry != ManagerType.NetAppStorage)
					{
						foreach (Parts parts in proxy.EnumeratePartsByMachineIdAndType(machine1.Identifier, PartsType.Hba))
						{
							// Without -hbanumber every HBA is used. Otherwise HBAs are selected by
							// exact text match of Location against the numbers as typed.
							if ((hbaNumList.Count <= 0 ? true : hbaNumList.Contains(parts.Location)))
							{
								// Missing addresses are stored as "", so two HBAs that both lack
								// an address collide on the same key and raise the error below.
								string expandedAddress = (string.IsNullOrEmpty(parts.ExpandedAddress) ? "" : parts.ExpandedAddress);
								string address = (string.IsNullOrEmpty(parts.Address) ? "" : parts.Address);
								// Two selected HBAs with the same address would produce duplicate
								// storage profiles, so this is reported against the HBA location.
								if (strs1.ContainsKey(address))
								{
									CultureInfo cultureInfo15 = culture;
									string str5 = Resource.NotSpecify;
									object[] location = new object[] { parts.Location };
									throw new ArgumentException(string.Format(cultureInfo15, str5, location));
								}
								strs1.Add(address, expandedAddress);
							}
						}
						if (strs1.Count <= 0)
						{
							CultureInfo cultureInfo16 = culture;
							string notFound21 = Resource.NotFound2;
							object[] objArray11 = new object[] { "WWPN", "WWNN", machine1.Name };
							throw new ArgumentException(string.Format(cultureInfo16, notFound21, objArray11));
						}
					}
					else
					{
						if (string.IsNullOrEmpty(hostIp))
						{
							// NetApp without -hostip uses the host name with NIC location "1".
							// That location must still exist among the machine's NICs, as checked
							// below.
							strs1.Add(serverDefinitionByMachineId.HostName, "1");
						}
						else
						{
							List<IpAddressDefinition> ipAddressDefinitions = new List<IpAddressDefinition>(proxy.EnumerateIPAddressDefinitionByMachineId(machine1.Identifier));
							// The match is against IPAddress.ToString(), so -hostip must be
							// written in that textual form (case-insensitive) to be found.
							IpAddressDefinition ipAddressDefinition = ipAddressDefinitions.Find((IpAddressDefinition ip) => ip.IpAddress.ToString().Equals(hostIp, StringComparison.CurrentCultureIgnoreCase));
							if (ipAddressDefinition == null)
							{
								CultureInfo cultureInfo17 = culture;
								string notDefined = Resource.NotDefined;
								object[] objArray12 = new object[] { "-hostip", hostIp };
								throw new ArgumentException(string.Format(cultureInfo17, notDefined, objArray12));
							}
							strs1.Add(ipAddressDefinition.IpAddress.ToString(), ipAddressDefinition.NicNumber.ToString());
						}
						List<Parts> parts1 = new List<Parts>(proxy.EnumeratePartsByMachineIdAndType(machine1.Identifier, PartsType.Nic));
						// Every NIC location used above must belong to a NIC part of this machine
						// that has a non-empty Location.
						foreach (string str6 in strs1.Values)
						{
							Parts parts2 = parts1.Find((Parts parts) => (string.IsNullOrEmpty(parts.Location) ? false : parts.Location == str6));
							if (parts2 == null)
							{
								CultureInfo cultureInfo18 = culture;
								string notFound3 = Resource.NotFound;
								object[] objArray13 = new object[] { "NIC", str6 };
								throw new ArgumentException(string.Format(cultureInfo18, notFound3, objArray13));
							}
						}
					}
					List<StorageProfile> storageProfiles = new List<StorageProfile>();
					foreach (DiskVolume diskVolume in diskVolumes1)
					{
						// One profile is built per volume and per host entry. With NetApp the
						// entry is a host name or IP plus a NIC number; otherwise it is an HBA
						// address plus its expanded address.
						foreach (KeyValuePair<string, string> keyValuePair in strs1)
						{
							StorageProfile storageProfile = new StorageProfile();
							storageProfile.Request = ProfileRequest.Add;
							storageProfile.Name = diskVolume.Name;
							storageProfile.Number = diskVolume.Number;
							storageProfile.DiskType = ldType;
							// Symmetrix, SMI-S and NetApp arrays never get a LUN in the profile
							// (IndexId -1), even when -lun was given. For other arrays, IndexId is
							// the running LUN value.
							if ((storageTypeByDiskArry == ManagerType.Symmetrix ? false : storageTypeByDiskArry != ManagerType.SmisService))
							{
								storageProfile.IndexId = num2;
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
							storageProfile.ExtendedParameters.Clear();
							storageProfile.ExtendedParameters["DiskArrayName"] = diskArrayByName.Name;
							// -force is carried to the server as an extended parameter on every
							// storage profile.
							if (OptionParamTable.ContainsKey("-force"))
							{
								storageProfile.ExtendedParameters.Add("ForceAssignDiskVolume", "True");
							}
							storageProfiles.Add(storageProfile);
							CultureInfo cultureInfo19 = culture;
							string diskVolumeName = "DiskVolume Name : {0}";
							object[] name2 = new object[] { (string.IsNullOrEmpty(storageProfile.Name) ? "" : storageProfile.Name) };
							string str7 = string.Format(cultureInfo19, diskVolumeName, name2);
							CultureInfo cultureInfo20 = culture;
							string diskVolumeNumber = "DiskVolume Number : {0}";
							object[] objArray14 = new object[] { (storageProfile.Number == -1 ? "" : storageProfile.Number.ToString()) };
							string str8 = string.Format(cultureInfo20, diskVolumeNumber, objArray14);
							CultureInfo cultureInfo21 = culture;
							string diskVolumeType = "DiskVolume Type : {0}";
							object[] objArray15 = new object[] { ldType.ToString() };
							string str9 = string.Format(cultureInfo21, diskVolumeType, objArray15);
							CultureInfo cultureInfo22 = culture;
							string diskVolumeLun = "DiskVolume Lun : {0}";
							object[] item1 = new object[] { (storageProfile.IndexId == -1 ? "" : storageProfile.IndexId.ToString()) };
							string str10 = string.Format(cultureInfo22, diskVolumeLun, item1);
							CultureInfo cultureInfo23 = culture;
							string hBA = "HBA : {0}";
							object[] extendedAddress = new object[] { (string.IsNullOrEmpty(storageProfile.ExtendedAddress) ? storageProfile.Address : string.Concat(storageProfile.ExtendedAddress, "/", storageProfile.Address)) };
							string str11 = string.Format(cultureInfo23, hBA, extendedAddress);
							object[] remoteHostName = new object[] { (string.IsNullOrEmpty(storageProfile.RemoteHostName) ? "" : string.Concat(storageProfile.RemoteHostName, "/", storageProfile.Location)) };
							string str12 = string.Format(culture, "IP : {0}", remoteHostName);
							Logger.DebugLogging(string.Format(culture, "{0}, {1}, {2}, {3}, {4}, {5}", new object[] { str7, str8, str9, str10, str11, str12 }), "Assign DiskVolume");
						}
						// A LUN is only numbered when -lun was given (-1 means unset). It advances
						// once per volume, not once per HBA or host entry, so every path to the
						// same volume shares one LUN. For example, -lun 5 with three volumes gives
						// 5, 6 and 7.
						if (num2 == -1)
						{
							continue;
						}
						num2++;
					}
					// An empty list here means none of the requested volumes exist on the array,
					// or the machine has no usable path.
					if (storageProfiles.Count <= 0)
					{
						CultureInfo cultureInfo24 = culture;
						string notFound31 = Resource.NotFound3;
						object[] objArray16 = new object[] { "DiskVolume" };
						throw new ArgumentException(string.Format(cultureInfo24, notFound31, objArray16));
					}
					MachineProfile machineProfile = new MachineProfile()
					{
						ComputerSystemProfile = new ComputerSystemProfile()
						{
							Name = (serverDefinitionByMachineId == null ? null : serverDefinitionByMachineId.HostName)
						}
					};
					// TargetID and MachineName identify the machine in the request even when no
					// server definition gives a host name (Name is then null).
					machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine1.Identifier.ToString();
					machineProfile.ComputerSystemProfile.ExtendedParameters["MachineName"] = machine1.Name;
					machineProfile.StorageProfiles.SetItems(storageProfiles.ToArray());
					CultureInfo cultureInfo25 = culture;
					string str13 = "Machine Id : {0}, Machine Name {1}";
					object[] identifier = new object[] { machine1.Identifier, (string.IsNullOrEmpty(machine1.Name) ? "" : machine1.Name) };
					string str14 = string.Format(cultureInfo25, str13, identifier);
					CultureInfo cultureInfo26 = culture;
					string str15 = "Host : {0}";
					object[] objArray17 = new object[] { (serverDefinitionByMachineId != null ? serverDefinitionByMachineId.HostName : "") };
					string str16 = string.Format(cultureInfo26, str15, objArray17);
					Logger.DebugLogging(string.Format(culture, "{0}, {1}", new object[] { str14, str16 }), "Assign DiskVolume");
					machineProfiles.Add(machineProfile);
				}
				catch (Exception exception1)
				{
					Exception exception = exception1;
					if (!machineTarget)
					{
						Logger.DebugLogging(exception.ToString());
						CultureInfo cultureInfo27 = culture;
						string executeExceptionNotAction = Resource.ExecuteExceptionNotAction;
						object[] name3 = new object[] { machine1.Name };
						Logger.DebugLogging(string.Format(cultureInfo27, executeExceptionNotAction, name3));
						CultureInfo cultureInfo28 = culture;
						string str17 = Resource.ExecuteExceptionNotAction;
						object[] objArray18 = new object[] { machine1.Name };
						Logger.ConsoleWriteLine(string.Format(cultureInfo28, str17, objArray18));
					}
					else
					{
						throw;
					}
				}
			}
			// This is reached only in the group case when every machine failed or the group had no
			// running machines. A single-machine failure has already been rethrown.
			if (machineProfiles.Count <= 0)
			{
				CultureInfo cultureInfo29 = culture;
				string notFound6 = Resource.NotFound6;
				object[] objArray19 = new object[] { "Target", machinePath };
				throw new ArgumentException(string.Format(cultureInfo29, notFound6, objArray19));
			}
			// A single machine uses the per-machine call, and a group sends all profiles that were
			// built.
			if (machineTarget)
			{
				return proxy.ConnectDiskVolumeToMachine(machines[0].Identifier, machineProfiles[0]);
			}
			return proxy.ConnectDiskVolumeToMachines(machineProfiles.ToArray());
		}

		// Validates the two positional arguments and all options, and stores them in fields.
		// Returns false with ParameterCheckErrorString set at the first error. No server calls are
		// made here.
		protected override bool ParseParams(string[] args)
		{
			// Exactly the target path and the disk array name are expected.
			if (CommandParams.Length != 2)
			{
				ParameterCheckErrorString = string.Format(culture, Resource.ParameterNumberError, new object[0]);
				return false;
			}
			machinePath = CommandParams[0];
			if (string.IsNullOrEmpty(machinePath))
			{
				CultureInfo cultureInfo = culture;
				string notOmissible = Resource.NotOmissible;
				object[] str = new object[] { "Target(GroupName or MachineName)" };
				ParameterCheckErrorString = string.Format(cultureInfo, notOmissible, str);
				return false;
			}
			diskArrayName = CommandParams[1];
			if (string.IsNullOrEmpty(diskArrayName))
			{
				CultureInfo cultureInfo1 = culture;
				string str1 = Resource.NotOmissible;
				object[] objArray = new object[] { "DiskArrayName" };
				ParameterCheckErrorString = string.Format(cultureInfo1, str1, objArray);
				return false;
			}
			int num = 0;
			int num1 = 0;
			int num2 = 0;
			bool flag = false;
			// At least one of -num or -name is required. An empty option table also fails here.
			if ((OptionParamTable == null || OptionParamTable.Count == 0 ? true : (OptionParamTable.ContainsKey("-num") ? false : !OptionParamTable.ContainsKey("-name"))))
			{
				CultureInfo cultureInfo2 = culture;
				string specified = Resource.SpecifiedError;
				object[] objArray1 = new object[] { "-num", "-name" };
				ParameterCheckErrorString = string.Format(cultureInfo2, specified, objArray1);
				return false;
			}
			if (OptionParamTable.ContainsKey("-num"))
			{
				if (OptionParamTable["-num"].Length == 0)
				{
					CultureInfo cultureInfo3 = culture;
					string optionError = Resource.OptionError;
					object[] str2 = new object[] { "-num" };
					ParameterCheckErrorString = string.Format(cultureInfo3, optionError, str2);
					return false;
				}
				foreach (string str3 in OptionParamTable["-num"])
				{
					if (string.IsNullOrEmpty(str3))
					{
						CultureInfo cultureInfo4 = culture;
						string str4 = Resource.OptionError;
						object[] objArray2 = new object[] { "-num" };
						ParameterCheckErrorString = string.Format(cultureInfo4, str4, objArray2);
						return false;
					}
					else
					{
						num1 = 0;
						flag = int.TryParse(str3, out num1);
						if (!flag)
						{
							CultureInfo cultureInfo5 = culture;
							string illegalValueError = Resource.IllegalValueError;
							object[] objArray3 = new object[] { "-num", str3 };
							ParameterCheckErrorString = string.Format(cultureInfo5, illegalValueError, objArray3);
							return false;
						}
						else if (num1 < 0 || num1 > 2147483647)
						{
							CultureInfo cultureInfo6 = culture;
							string str5 = Resource.IllegalValueError;
							object[] objArray4 = new object[] { "-num", str3 };
							ParameterCheckErrorString = string.Format(cultureInfo6, str5, objArray4);
							return false;
						}
						else if (diskVolumeNumList.Contains(num1))
						{
							CultureInfo cultureInfo7 = culture;
							string duplicateSpecify = Resource.DuplicateSpecify;
							object[] objArray5 = new object[] { "-num", str3 };
							ParameterCheckErrorString = string.Format(cultureInfo7, duplicateSpecify, objArray5);
							return false;
						}
						else
						{
							diskVolumeNumList.Add(num1);
						}
					}
				}
			}
			if (OptionParamTable.ContainsKey("-name"))
			{
				// -num and -name are mutually exclusive.
				if (OptionParamTable.ContainsKey("-num"))
				{
					CultureInfo cultureInfo8 = culture;
					string combinationError = Resource.CombinationError;
					object[] objArray6 = new object[] { "-num", "-name" };
					ParameterCheckErrorString = string.Format(cultureInfo8, combinationError, objArray6);
					return false;
				}
				else if (OptionParamTable["-name"].Length == 0)
				{
					CultureInfo cultureInfo9 = culture;
					string str6 = Resource.OptionError;
					object[] objArray7 = new object[] { "-name" };
					ParameterCheckErrorString = string.Format(cultureInfo9, str6, objArray7);
					return false;
				}
				else
				{
					foreach (string str7 in OptionParamTable["-name"])
					{
						if (string.IsNullOrEmpty(str7))
						{
							CultureInfo cultureInfo10 = culture;
							string optionError1 = Resource.OptionError;
							object[] objArray8 = new object[] { "-name" };
							ParameterCheckErrorString = string.Format(cultureInfo10, optionError1, objArray8);
							return false;
						}
						else if (!diskVolumeNameList.Contains(str7))
						{
							diskVolumeNameList.Add(str7);
						}
						else
						{
							CultureInfo cultureInfo11 = culture;
							string duplicateSpecify1 = Resource.DuplicateSpecify;
							object[] item = new object[] { "-name", str7 };
							ParameterCheckErrorString = string.Format(cultureInfo11, duplicateSpecify1, item);
							return false;
						}
					}
				}
			}
			if (OptionParamTable.ContainsKey("-ostype"))
			{
				if (OptionParamTable["-ostype"].Length == 0)
				{
					CultureInfo cultureInfo12 = culture;
					string str8 = Resource.OptionError;
					object[] objArray9 = new object[] { "-ostype" };
					ParameterCheckErrorString = string.Format(cultureInfo12, str8, objArray9);
					return false;
				}
				else if (OptionParamTable["-ostype"].Length > 1)
				{
					CultureInfo cultureInfo13 = culture;
					string invalidValueError = Resource.InvalidValueError;
					object[] objArray10 = new object[] { "-ostype", OptionParamTable["-ostype"][1] };
					ParameterCheckErrorString = string.Format(cultureInfo13, invalidValueError, objArray10);
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-ostype"][0]))
				{
					CultureInfo cultureInfo14 = culture;
					string optionError2 = Resource.OptionError;
					object[] str9 = new object[] { "-ostype" };
					ParameterCheckErrorString = string.Format(cultureInfo14, optionError2, str9);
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
					CultureInfo cultureInfo15 = culture;
					string illegalValueError1 = Resource.IllegalValueError;
					object[] objArray11 = new object[] { "-ostype", OptionParamTable["-ostype"][0] };
					ParameterCheckErrorString = string.Format(cultureInfo15, illegalValueError1, objArray11);
					return false;
				}
			}
			if (OptionParamTable.ContainsKey("-lun"))
			{
				if (OptionParamTable["-lun"].Length == 0)
				{
					CultureInfo cultureInfo16 = culture;
					string str10 = Resource.OptionError;
					object[] objArray12 = new object[] { "-lun" };
					ParameterCheckErrorString = string.Format(cultureInfo16, str10, objArray12);
					return false;
				}
				else if (OptionParamTable["-lun"].Length > 1)
				{
					CultureInfo cultureInfo17 = culture;
					string invalidValueError1 = Resource.InvalidValueError;
					object[] objArray13 = new object[] { "-lun", OptionParamTable["-lun"][1] };
					ParameterCheckErrorString = string.Format(cultureInfo17, invalidValueError1, objArray13);
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-lun"][0]))
				{
					CultureInfo cultureInfo18 = culture;
					string optionError3 = Resource.OptionError;
					object[] str11 = new object[] { "-lun" };
					ParameterCheckErrorString = string.Format(cultureInfo18, optionError3, str11);
					return false;
				}
				else
				{
					num = 0;
					flag = int.TryParse(OptionParamTable["-lun"][0], out num);
					if (!flag)
					{
						CultureInfo cultureInfo19 = culture;
						string illegalValueError2 = Resource.IllegalValueError;
						object[] objArray14 = new object[] { "-lun", OptionParamTable["-lun"][0] };
						ParameterCheckErrorString = string.Format(cultureInfo19, illegalValueError2, objArray14);
						return false;
					}
					else if ((num < 0 ? true : num > 2147483647 - (diskVolumeNameList.Count + diskVolumeNumList.Count)))
					{
						CultureInfo cultureInfo20 = culture;
						string invalidValueError2 = Resource.InvalidValueError;
						object[] objArray15 = new object[] { "-lun", OptionParamTable["-lun"][0] };
						ParameterCheckErrorString = string.Format(cultureInfo20, invalidValueError2, objArray15);
						return false;
					}
					else
					{
						lun = num;
					}
				}
			}
			if (OptionParamTable.ContainsKey("-hbanumber"))
			{
				if (OptionParamTable["-hbanumber"].Length == 0)
				{
					CultureInfo cultureInfo21 = culture;
					string optionError4 = Resource.OptionError;
					object[] str12 = new object[] { "-hbanumber" };
					ParameterCheckErrorString = string.Format(cultureInfo21, optionError4, str12);
					return false;
				}
				else
				{
					foreach (string str13 in OptionParamTable["-hbanumber"])
					{
						if (string.IsNullOrEmpty(str13))
						{
							CultureInfo cultureInfo22 = culture;
							string optionError5 = Resource.OptionError;
							object[] objArray16 = new object[] { "-hbanumber" };
							ParameterCheckErrorString = string.Format(cultureInfo22, optionError5, objArray16);
							return false;
						}
						else
						{
							num2 = 0;
							flag = int.TryParse(str13, out num2);
							if (!flag)
							{
								CultureInfo cultureInfo23 = culture;
								string illegalValueError3 = Resource.IllegalValueError;
								object[] objArray17 = new object[] { "-hbanumber", str13 };
								ParameterCheckErrorString = string.Format(cultureInfo23, illegalValueError3, objArray17);
								return false;
							}
							else if (num2 < 0 || num2 > 9999)
							{
								CultureInfo cultureInfo24 = culture;
								string invalidValueError3 = Resource.InvalidValueError;
								object[] objArray18 = new object[] { "-hbanumber", str13 };
								ParameterCheckErrorString = string.Format(cultureInfo24, invalidValueError3, objArray18);
								return false;
							}
							else if (hbaNumList.Contains(str13))
							{
								CultureInfo cultureInfo25 = culture;
								string duplicateSpecify2 = Resource.DuplicateSpecify;
								object[] objArray19 = new object[] { "-hbanumber", str13 };
								ParameterCheckErrorString = string.Format(cultureInfo25, duplicateSpecify2, objArray19);
								return false;
							}
							else
							{
								hbaNumList.Add(str13);
							}
						}
					}
				}
			}
			if (OptionParamTable.ContainsKey("-serialno"))
			{
				if (OptionParamTable["-serialno"].Length == 0)
				{
					CultureInfo cultureInfo26 = culture;
					string optionError6 = Resource.OptionError;
					object[] str14 = new object[] { "-serialno" };
					ParameterCheckErrorString = string.Format(cultureInfo26, optionError6, str14);
					return false;
				}
				else if (OptionParamTable["-serialno"].Length > 1)
				{
					CultureInfo cultureInfo27 = culture;
					string invalidValueError4 = Resource.InvalidValueError;
					object[] objArray20 = new object[] { "-serialno", OptionParamTable["-serialno"][1] };
					ParameterCheckErrorString = string.Format(cultureInfo27, invalidValueError4, objArray20);
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
				{
					CultureInfo cultureInfo28 = culture;
					string optionError7 = Resource.OptionError;
					object[] str15 = new object[] { "-serialno" };
					ParameterCheckErrorString = string.Format(cultureInfo28, optionError7, str15);
					return false;
				}
				else
				{
					serialNum = OptionParamTable["-serialno"][0];
				}
			}
			if (OptionParamTable.ContainsKey("-hostip"))
			{
				if (OptionParamTable["-hostip"].Length == 0)
				{
					CultureInfo cultureInfo29 = culture;
					string optionError8 = Resource.OptionError;
					object[] str16 = new object[] { "-hostip" };
					ParameterCheckErrorString = string.Format(cultureInfo29, optionError8, str16);
					return false;
				}
				else if (OptionParamTable["-hostip"].Length > 1)
				{
					CultureInfo cultureInfo30 = culture;
					string invalidValueError5 = Resource.InvalidValueError;
					object[] objArray21 = new object[] { "-hostip", OptionParamTable["-hostip"][1] };
					ParameterCheckErrorString = string.Format(cultureInfo30, invalidValueError5, objArray21);
					return false;
				}
				else if (string.IsNullOrEmpty(OptionParamTable["-hostip"][0]))
				{
					CultureInfo cultureInfo31 = culture;
					string optionError9 = Resource.OptionError;
					object[] str17 = new object[] { "-hostip" };
					ParameterCheckErrorString = string.Format(cultureInfo31, optionError9, str17);
					return false;
				}
				else
				{
					IPAddress pAddress = null;
					// The value must parse as an IP address. The original text is stored, not the
					// parsed form.
					if (!IPAddress.TryParse(OptionParamTable["-hostip"][0], out pAddress))
					{
						CultureInfo cultureInfo32 = culture;
						string illegalValueError4 = Resource.IllegalValueError;
						object[] objArray22 = new object[] { "-hostip", OptionParamTable["-hostip"][0] };
						ParameterCheckErrorString = string.Format(cultureInfo32, illegalValueError4, objArray22);
						return false;
					}
					else
					{
						hostIp = OptionParamTable["-hostip"][0];
					}
				}
			}
			if (OptionParamTable.ContainsKey("-force"))
			{
				// -force is a flag and takes no value.
				if (OptionParamTable["-force"].Length > 0)
				{
					CultureInfo cultureInfo33 = culture;
					string invalidValueError6 = Resource.InvalidValueError;
					object[] objArray23 = new object[] { "-force", OptionParamTable["-force"][0] };
					ParameterCheckErrorString = string.Format(cultureInfo33, invalidValueError6, objArray23);
					return false;
				}
			}
			return true;
		}
	}
}
