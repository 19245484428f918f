/*
 * Implements the "release diskvolume" command. It detaches chosen disk volumes of one disk array
 * from a machine, or from every running machine of a server group. ParseParams checks the two
 * positional values and the options and stores them in the fields; Invoke reads those fields, so
 * it depends on parsing having succeeded. Invoke resolves the target, finds exactly one disk
 * array, selects its volumes by number or by name, and builds one MachineProfile per machine
 * holding StorageProfile removal requests. For a single machine, any error aborts the command; for
 * a group, failing machines are logged and skipped, and the remaining profiles are sent together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using System.Globalization;



namespace ZenvoNor.Tools.Storage
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Constants = ZenvoNor.Tools.Resource;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
	#region ReleaseDiskVolumeクラス

	/// <summary>
	/// Class for ReleaseDiskVolume.
	/// </summary>
	[Command("release diskvolume", Help = "COMMANDReleaseDiskVolume", Description = "TargetReleaseDiskVolume")]
	[Command("releasediskvolume", Alias = "release diskvolume")]
    [CommandConstants(MinParamNumber = 2, Options=new string[]
    {
		"-num",
		"-name",
        "-hbanumber",
        "-serialno",
		"-host",
		"-force",
		"-nondetach"
    })]
    
	internal class ReleaseDiskVolume : CommandBase
	{
		// Key added to each StorageProfile's ExtendedParameters, with the value bool.TrueString,
		// when -force is given.
		private const string ForceReleaseDiskVolume = "ForceReleaseDiskVolume";
		
		/// <summary>
		/// Target
		/// </summary>
		private string machinePath = "";

		/// <summary>
		/// DiskArray name.
		/// </summary>
		private string diskArrayName = "";

		/// <summary>
		/// DiskVolume number list.
		/// </summary>
		private List<int> diskVolumeNumList = new List<int>();

		/// <summary>
		/// DiskVolume name list.
		/// </summary>
		private List<string> diskVolumeNameList = new List<string>();

        /// <summary>
        /// Hba number list.
        /// </summary>
        private List<string> hbaNumList = new List<string>();

        /// <summary>
        /// Serial number.
        /// </summary>
        private string serialNum = "";

		/// <summary>
		/// Check Target is machine
		/// </summary>
		private bool machineTarget = false;

		/// <summary>
		/// Check Target is datach
		/// </summary>
		private bool isDatach = false;

		// Culture used to format every error and log message in this class.
		private CultureInfo culture = CultureInfo.CurrentCulture;

		/// <summary>
		/// Check Paramater
		/// </summary>
		/// <param name="args">Input Value.</param>
		/// <returns>If true, normal end. If false, abend.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly two positional values are accepted: the target path (a group or machine) and
            // the disk array name.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, Constants.ParameterNumberError);
                return false;
            }

			machinePath = CommandParams[0];

			if (string.IsNullOrEmpty(machinePath))
            {
				ParameterCheckErrorString = string.Format(culture, Constants.NotOmissible, "Target(GroupName or MachineName)");
                return false;
            }

			diskArrayName = CommandParams[1];

			if (string.IsNullOrEmpty(diskArrayName))
            {
				ParameterCheckErrorString = string.Format(culture, Constants.NotOmissible, "DiskArrayName");
                return false;
            }

			// At least one of -num and -name must be present. The check at the -name block then
			// rejects having both, so exactly one selector remains.
			if (OptionParamTable == null || OptionParamTable.Count == 0 || (!OptionParamTable.ContainsKey("-num") && !OptionParamTable.ContainsKey("-name")))
			{
				ParameterCheckErrorString = string.Format(culture, Constants.SpecifiedError, "-num", "-name");
				return false;
			}

            if (OptionParamTable.ContainsKey("-num"))
            {
                if (OptionParamTable["-num"].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-num");
                    return false;
                }

				// Each -num value must be non-empty, parse as an int, be non-negative and be
				// unique. For example, "-num 3 x" fails on "x" with IllegalValueError.
				foreach (string num in OptionParamTable["-num"])
				{
					if (string.IsNullOrEmpty(num))
					{
                        ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-num");
                        return false;
					}

					int numInt = 0;
                    var ret = Int32.TryParse(num, out numInt);
                    if (ret == false)
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.IllegalValueError, "-num", num);
                        return false;
                    }

                    // Negative numbers such as "-1" parse successfully but are rejected here.
                    if (numInt < 0 || numInt > Int32.MaxValue)
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.IllegalValueError, "-num", num);
                        return false;
                    }

                    // Duplicates are compared as parsed ints, so "7" and "07" both become 7 and
                    // the second one fails with DuplicateSpecify.
                    if (diskVolumeNumList.Contains(numInt))
                    {
						ParameterCheckErrorString = string.Format(culture, Constants.DuplicateSpecify, "-num", num);
                        return false;
                    }

					diskVolumeNumList.Add(numInt);
				}
            }

			if (OptionParamTable.ContainsKey("-name"))
			{
				if (OptionParamTable.ContainsKey("-num"))
				{
                    ParameterCheckErrorString = string.Format(culture, Constants.CombinationError, "-num", "-name");
                    return false;
				}

				if (OptionParamTable["-name"].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-name");
                    return false;
                }

				foreach (string name in OptionParamTable["-name"])
				{
					if (string.IsNullOrEmpty(name))
					{
						ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-name");
						return false;
					}

					// List.Contains compares names case-sensitively, so "Vol1" and "vol1" both
					// pass here. A case-insensitive duplicate check follows in Invoke, depending
					// on the array type.
					if (diskVolumeNameList.Contains(name))
					{
						ParameterCheckErrorString = string.Format(culture, Constants.DuplicateSpecify, "-name", name);
						return false;
					}

					diskVolumeNameList.Add(name);
				}
			}

            if (OptionParamTable.ContainsKey("-hbanumber"))
            {
                if (OptionParamTable["-hbanumber"].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-hbanumber");
                    return false;
                }

                foreach (string hba in OptionParamTable["-hbanumber"])
                {
                    if (string.IsNullOrEmpty(hba))
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-hbanumber");
                        return false;
                    }

                    int num = 0;
                    var ret = Int32.TryParse(hba, out num);
                    if (ret == false)
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.IllegalValueError, "-hbanumber", hba);
                        return false;
                    }

                    // HBA numbers must lie in the range 0 to 9999. For example, "10000" gives
                    // InvalidValueError.
                    if (num < 0 || num > 9999)
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.InvalidValueError, "-hbanumber", hba);
                        return false;
                    }

                    // HBA numbers are stored and compared as the original text, because Invoke
                    // later matches them against each HBA part's Location string.
                    if (hbaNumList.Contains(hba))
                    {
                        ParameterCheckErrorString = string.Format(culture, Constants.DuplicateSpecify, "-hbanumber", hba);
                        return false;
                    }

                    hbaNumList.Add(hba);
                }
            }

            if (OptionParamTable.ContainsKey("-serialno"))
            {
                if (OptionParamTable["-serialno"].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-serialno");
                    return false;
                }
                // -serialno takes exactly one value; if more are given, the error message names
                // the second one.
                if (OptionParamTable["-serialno"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.InvalidValueError, "-serialno", OptionParamTable["-serialno"][1]);
                    return false;
                }
                if (string.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
                {
                    ParameterCheckErrorString = string.Format(culture, Constants.OptionError, "-serialno");
                    return false;
                }

                serialNum = OptionParamTable["-serialno"][0];
            }
			
			if (OptionParamTable.ContainsKey("-force"))
			{
				// -force is a bare flag, so any value after it is rejected.
				if (OptionParamTable["-force"].Length > 0)
				{
                    ParameterCheckErrorString = string.Format(culture, Constants.InvalidValueError, "-force", OptionParamTable["-force"][0]);
                    return false;
				}
			}

			// Detach is requested by default and -nondetach turns it off. Invoke only uses this
			// flag for machines managed by a VirtualCenter manager.
			isDatach = !OptionParamTable.ContainsKey("-nondetach");

			return true;
        }

		/// <summary>
        /// コマンド実行を行います。コマンドの引数やオプションで指定されたパラメータが非空かつ正値であることが保証されます。
        /// </summary>
        /// <returns>実行結果</returns>
        protected override string Invoke()
        {
			// Proxy used for every query and for the final disconnect request.
			var proxy = Context.Instance.Proxy;

			int matchPathCount = 0;
            List<MachineProfile> detachMachineProfiles = new List<MachineProfile>();
            // Resolves the path in the group view. A null result means nothing matched, and the
            // command fails with NotFound.
            TreeNodeItem targetNode = Util.Utility.GetTargetTreeNodeItem(ViewType.GroupView, machinePath, out matchPathCount, true);

            if (targetNode == null)
            {
                throw new ArgumentException(string.Format(culture, Constants.NotFound, "Target", machinePath));
            }

			if (OptionParamTable.ContainsKey("-host"))
			{
				// With -host, the node is replaced by the one GetHost returns. On null, the error
				// text comes from ParameterCheckErrorString.
				targetNode = this.GetHost(targetNode);

				if (targetNode == null)
				{
					throw new ArgumentException(ParameterCheckErrorString);
				}
			}

			// Machine取得
			Machine machine = null;
			// A node with a machine type is looked up as a machine by its Guid. A node with no
			// machine, group, physical-group or manager type but a non-empty Guid is treated as a
			// server definition id.
			if (targetNode.MachineType != default(MachineType))
			{
				machine = proxy.QueryMachine(targetNode.Guid);
			}
			else if (targetNode.MachineType == default(MachineType) && targetNode.GroupType == default(ServerGroupType) && targetNode.PhysicalGroupType == default(PhysicalGroupType) && targetNode.ManagerType == default(ManagerType)
				&& targetNode.Guid != Guid.Empty)
			{
				machine = proxy.GetMachineByServerDefinitionId(targetNode.Guid);
			}

			// Group取得
			ServerGroup serverGroup = null;
			List<Machine> machines = new List<Machine>();
			// No machine resolved, so the path is treated as a group name, with '/' converted to
			// '\\' before the search.
			if (machine == null)
			{
                serverGroup = Util.Utility.SearchGroup(machinePath.Replace('/', '\\'));

				if (serverGroup == null)
				{
                    throw new ArgumentException(string.Format(culture, Constants.NotFound, "Target", machinePath));
				}

                // VM groups are rejected. For other groups, only machines the proxy reports as
                // running are collected, so a group can yield an empty list.
                if (Utility.GetModelType(serverGroup) == ServerGroupType.VM)
                {
                    throw new ArgumentException(string.Format(culture, Constants.TypeError, serverGroup.Name, ServerGroupType.VM));
                }

                machines.AddRange(proxy.EnumerateRunningMachineByServerGroupId(serverGroup.Identifier));
			}
			else
			{
                // Type is a flag set; any machine carrying the VirtualMachine bit is rejected.
                if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                {
                    throw new ArgumentException(string.Format(culture, Constants.TypeError, machine.Name, ShowUtility.GetMachineTypeString(machine)));
                }

				// Marks a single-machine run. This makes per-machine errors fatal and selects
				// DisconnectDiskVolumeFromMachine at the end.
				machineTarget = true;
				machines.Add(machine);
			}
			
			int diskArrayCount = 0;
            // serialNum, when set, narrows the search. diskArrayCount reports how many arrays
            // matched, so a count above one means the name is ambiguous.
            DiskArray diskArray = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref diskArrayCount);

            if (diskArray == null)
            {
                throw new ArgumentException(string.Format(culture, Constants.NotFound, "DiskArrayName", diskArrayName));
            }

			if (diskArrayCount > 1)
            {
                throw new ArgumentException(string.Format(culture, Constants.DuplicateHit2, "DiskArrayName", diskArrayName));
            }
			
			// The default ManagerType means the array's storage type could not be determined, so
			// the command cannot continue.
			ManagerType type = Util.Utility.GetStorageTypeByDiskArry(diskArray);
            if (type == default(ManagerType))
            {
                throw new ArgumentException(string.Format(culture, Constants.NotSpecify, diskArrayName));
            }

			// Symmetrix, NetAppStorage and SmisService arrays accept only -name; a -num list is
			// rejected for them.
			switch (type)
			{
				case ManagerType.Symmetrix:
                case ManagerType.NetAppStorage:
				case ManagerType.SmisService:
					if (diskVolumeNumList.Count > 0)
					{
						throw new ArgumentException(string.Format(culture, Constants.NotSpecify, "-num"));
					}
					break;

				default:
					break;
			}
			// Names match case-insensitively unless the array is NetAppStorage or SmisService. For
			// the case-insensitive types, "-name Vol1 vol1" passes ParseParams but fails here with
			// DuplicateSpecify.
			var compType = StringComparison.CurrentCultureIgnoreCase;
			if (type == ManagerType.NetAppStorage || type == ManagerType.SmisService)
			{
				compType = StringComparison.CurrentCulture;
			}
			else
			{
				foreach (var volname in diskVolumeNameList)
				{
					var findIndex = diskVolumeNameList.FindAll(name => name.Equals(volname, compType));

					if (findIndex.Count > 1)
					{
                        throw new ArgumentException(string.Format(culture, Constants.DuplicateSpecify, "-name", findIndex[0]));
					}
				}
			}

			// Every volume of the array is fetched and then filtered locally.
			List<DiskVolume> diskVolumes = new List<DiskVolume>(proxy.EnumerateDiskVolumeByDiskArray(diskArray));

			List<DiskVolume> diskVolumeList = new List<DiskVolume>();

			// A volume is selected if its name matches a -name entry under compType, or if its
			// number is in the -num list. Requested names or numbers that match nothing are
			// silently ignored.
			foreach (DiskVolume diskVolume in diskVolumes)
			{
				string tmp = diskVolumeNameList.Find(name => name.Equals(diskVolume.Name, compType));

				if (tmp != null || diskVolumeNumList.Contains(diskVolume.Number))
				{
					diskVolumeList.Add(diskVolume);
				}
			}

			List<MachineProfile> machineProfiles = new List<MachineProfile>();
			// Tagetから取得したMachineでDetach情報を作成
			foreach (var serverMachine in machines)
			{
				// Each machine is processed inside its own try block, so for a group target one
				// failing machine does not stop the others.
				try
				{
					var definition = proxy.GetServerDefinitionByMachineId(serverMachine.Identifier);
					Dictionary<string, string> hba = new Dictionary<string, string>();
                    // NetAppStorage profiles carry no HBA addresses, so HBA collection is skipped
                    // for that type.
                    if (type != ManagerType.NetAppStorage)
                    {
                        var parts = proxy.EnumeratePartsByMachineIdAndType(serverMachine.Identifier, PartsType.Hba);

                        foreach (var part in parts)
                        {
                            // With no -hbanumber list, every HBA is used. Otherwise only HBAs
                            // whose Location text is in the list are used.
                            if (hbaNumList.Count <= 0 || hbaNumList.Contains(part.Location))
                            {
                                var expAddr = string.IsNullOrEmpty(part.ExpandedAddress) ? "" : part.ExpandedAddress;
                                var addr = string.IsNullOrEmpty(part.Address) ? "" : part.Address;
                                // The dictionary is keyed by HBA address, with a null address
                                // stored as "". Two HBAs sharing an address, including two with no
                                // address, fail with NotSpecify and that HBA's location.
                                if (hba.ContainsKey(addr))
                                {
                                    throw new ArgumentException(string.Format(culture, Constants.NotSpecify, part.Location));
                                }
                                hba.Add(addr, expAddr);
                            }
                        }
                    }
					
					var profiles = new List<StorageProfile>();
					
					foreach (var release in diskVolumeList)
					{
						// A volume used as an RDM disk by this machine cannot be released, so the
						// whole machine fails.
						if (StorageUtility.IsRdmUsingDisk(serverMachine, release))
						{
							throw new ArgumentException(string.Format(culture, Constants.NotSpecify, "RDM Disk (" + release.Name + ")"));
						}
						// NetAppStorage gets one profile per volume, with an empty remote host
						// name and location.
						if (type == ManagerType.NetAppStorage)
						{
							var profile = new StorageProfile();
							profile.Request = ProfileRequest.Remove;
							profile.Name = release.Name;
							profile.RemoteHostName = "";
							profile.Location = "";
							profile.TargetGuid = diskArray.Identifier;
							profile.ExtendedParameters.Clear();
							profile.ExtendedParameters["DiskArrayName"] = diskArray.Name;

							profiles.Add(profile);

							var log = string.Format(culture, "DiskVolume Name : {0}", string.IsNullOrEmpty(profile.Name) ? "" : profile.Name);
							Logger.DebugLogging(string.Format(culture, "{0}", log), "Release DiskVolume");
						}
						else
						{
							// Other types get one profile per volume per HBA. For example, 2
							// volumes and 3 HBAs give 6 profiles; a machine with no matching HBA
							// gives none.
							foreach (var addr in hba)
							{
								var profile = new StorageProfile();
								
								profile.Request = ProfileRequest.Remove;
								profile.Name = release.Name;
								profile.Number = release.Number;
								profile.Address = addr.Key;
								profile.ExtendedAddress = addr.Value;
								profile.TargetGuid = diskArray.Identifier;
								profile.ExtendedParameters.Clear();
								profile.ExtendedParameters["DiskArrayName"] = diskArray.Name;

								profiles.Add(profile);

								var name = string.Format(culture, "DiskVolume Name : {0}", string.IsNullOrEmpty(profile.Name) ? "" : profile.Name);
								var num = string.Format(culture, "DiskVolume Number : {0}", profile.Number == -1 ? "" : profile.Number.ToString());
								var lun = string.Format(culture, "DiskVolume Lun : {0}", profile.IndexId == -1 ? "" : profile.IndexId.ToString());
								// The HBA is logged as "extended/address", or as the address alone
								// when there is no extended address.
								var wwn = string.Format(culture, "HBA : {0}", string.IsNullOrEmpty(profile.ExtendedAddress) ? profile.Address : profile.ExtendedAddress + "/" + profile.Address);

								Logger.DebugLogging(string.Format(culture, "{0}, {1}, {2}, {3}", name, num, lun, wwn), "Release DiskVolume");
							}
						}
					}

					// No profiles means nothing to release on this machine. The exception is
					// rethrown for a machine target and only logged for a group.
					if (profiles.Count <= 0)
					{
                        throw new ArgumentException(string.Format(culture, Constants.NotFound3, "DiskVolume"));
					}

					var machineProfile = new MachineProfile();
					machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
					// The host name comes from the server definition, or is null when the machine
					// has none.
					machineProfile.ComputerSystemProfile.Name = definition == null ? null : definition.HostName;
					machineProfile.ComputerSystemProfile.ExtendedParameters.Clear();
					machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = serverMachine.Identifier.ToString();
					machineProfile.ComputerSystemProfile.ExtendedParameters["MachineName"] = serverMachine.Name;

					machineProfile.StorageProfiles.SetItems(profiles.ToArray());

					// With -force, every storage profile of this machine carries the force key.
					if (OptionParamTable.ContainsKey("-force"))
					{
						foreach (StorageProfile profile in machineProfile.StorageProfiles)
						{
							profile.ExtendedParameters.Add(ForceReleaseDiskVolume, bool.TrueString);
						}
					}

					var log1 = string.Format(culture, "Machine Id : {0}, Machine Name {1}", serverMachine.Identifier, string.IsNullOrEmpty(serverMachine.Name) ? "" : serverMachine.Name);
					var log2 = string.Format(culture, "Host : {0}", definition != null ? definition.HostName : "");
					Logger.DebugLogging(string.Format(culture, "{0}, {1}", log1, log2), "Release DiskVolume");

					var manager = proxy.GetVirtualManagerByVMMachineId(serverMachine.Identifier);
					// The IsDetach key is added, with an empty value, only when detach is enabled
					// and the machine's manager has a non-empty id of type VirtualCenter.
					if (isDatach && manager.Identifier != Guid.Empty && manager.Type == ManagerType.VirtualCenter)
					{
						machineProfile.ComputerSystemProfile.ExtendedParameters["IsDetach"] = string.Empty;
						Logger.DebugLogging("Set disk detach request.");
					}

					detachMachineProfiles.Add(machineProfile);
				}
				catch (Exception ex)
				{
					// A single-machine target propagates the error unchanged. A group target logs
					// it to the debug log and the console and moves on to the next machine.
					if (machineTarget)
					{
						throw;
					}
					Logger.DebugLogging(ex.ToString());
					Logger.DebugLogging(string.Format(culture, Constants.ExecuteExceptionNotAction, serverMachine.Name));
					Logger.ConsoleWriteLine(string.Format(culture, Constants.ExecuteExceptionNotAction, serverMachine.Name), null);
					// 障害通報対象外
				}
			}

			// Every machine was skipped or the group had no running machines, so the command fails
			// with NotFound6.
			if (detachMachineProfiles.Count <= 0)
			{
				throw new ArgumentException(string.Format(culture, Constants.NotFound6, "Target", machinePath));
			}

			// A machine target sends its single profile with the machine's id. A group target
			// sends all collected profiles in one call. The proxy's returned string is the command
			// result.
			if (machineTarget)
			{
				return proxy.DisconnectDiskVolumeFromMachine(machines[0].Identifier, detachMachineProfiles[0]);
			}
			else
			{
				return proxy.DisconnectDiskVolumeFromMachines(detachMachineProfiles.ToArray());
			}
		}
	}

	#endregion
}
