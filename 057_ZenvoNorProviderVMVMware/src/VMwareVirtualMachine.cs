/*
 * Converts a VMware virtual machine into a machine model with a parts group of CPU, memory, HBA
 * and NIC parts, plus installed software. The result is cached in vm.StructureObject, so repeated
 * conversions return one object. The Create*Profile methods later read that parts group back into
 * a machine profile. The outer Convert prepares optional datastore file data and distributed
 * switches, then passes them to the inner Convert, which builds the parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ZenvoNor.Model;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareVirtualMachine : VMStructure
	{
		internal const string PRODUCTNAME_PREFIX = "VMware Virtual Machine ";

		internal VMwareVirtualMachine(VirtualMachine vm)
		{
			// 2nd. VMはUUIDが存在せず、1st. VMと同期するために
			// 1st. VMのUUIDを引き継ぐことがあるため、
			// 2nd. VMはUUIDをnullにしておく
			if (!vm.IsSecondary)
			{
				// Secondary VMs leave Uuid unset and get "(Secondary)" added to their name. Both
				// primary and secondary VMs are marked FaultTolerant.
				Model.Uuid = vm.GetUuid();
			}
			Model.ExtendedUuid = vm.GetInstanceUuid();
			Model.Type = MachineType.VirtualMachine
				| MachineType.VMwareVirtualMachine;
			Model.Name = vm.Name;
			if (vm.IsSecondary)
			{
				Model.Name += "(Secondary)";
			}
			Model.Location = ConvertLocation(vm);
			Model.Path = vm.ConfigFile;
			Model.HardwareStatus = HardwareStatus.Other;
			Model.PowerStatus = ConvertPS(vm.PowerState);
			Model.OperatingSystemStatus = ConvertOSS(vm.PowerState, vm.GuestState,
				vm.ToolsStatus);
			Model.ManagedStatus = ManagedStatus.Managed;
			if (vm.IsPrimary || vm.IsSecondary)
			{
				Model.MachineSubType |= MachineSubType.FaultTolerant;
			}
			// The product name is the prefix plus the config version, so "vmx-13" gives "VMware
			// Virtual Machine vmx-13".
			Model.ProductName = PRODUCTNAME_PREFIX + vm.ConfigVersion;
		}

		// イベント通知を受け取る時に、必要な情報を保持しておく
		internal MachineProfile CreateMachineProfile()
		{
			MachineProfile profile = new MachineProfile();
			profile.ComputerSystemProfile = CreateComputerSystemProfile();
			profile.CpuProfile = CreateCpuProfile();
			profile.MemoryProfile = CreateMemoryProfile();
			foreach (NetworkProfile item in CreateNetworkProfile())
			{
				profile.NetworkProfiles.Add(item);
			}
			foreach (StorageProfile item in CreateStorageProfile())
			{
				profile.StorageProfiles.Add(item);
			}
			return profile;
		}

		internal ComputerSystemProfile CreateComputerSystemProfile()
		{
			ComputerSystemProfile profile = new ComputerSystemProfile();
			profile.Cost = 0;
			profile.Uuid = Guid.Empty; // UUIDはサーバから通知されない
			VMwareInstalledSoftware install = InstalledSoftware as VMwareInstalledSoftware;
			if (install != null)
			{
				profile.OperatingSystem = install.GetOperatingSystem();
			}
			return profile;
		}

		/// <summary>
		/// Uses only the first VMwareCpu found among processor parts. A VM conversion creates at
		/// most one.
		/// </summary>
		internal ResourceAllocationBase CreateCpuProfile()
		{
			if (PartsGroup == null)
			{
				return (null);
			}
			foreach (PartsStructure parts in Enumerate(PartsGroup.PartsCollection, PartsType.Processor))
			{
				VMwareCpu cpu = parts as VMwareCpu;
				if (cpu != null)
				{
					return (cpu.CreateCpuProfile());
				}
			}
			return (null);
		}

		internal ResourceAllocationBase CreateMemoryProfile()
		{
			if (PartsGroup == null)
			{
				return (null);
			}
			foreach (PartsStructure parts in Enumerate(PartsGroup.PartsCollection, PartsType.Memory))
			{
				VMwareMemory memory = parts as VMwareMemory;
				if (memory != null)
				{
					return (memory.CreateMemoryProfile());
				}
			}
			return (null);
		}

		internal NetworkProfile[] CreateNetworkProfile()
		{
			List<NetworkProfile> result = new List<NetworkProfile>();
			if (PartsGroup == null)
			{
				return result.ToArray();
			}
			foreach (PartsStructure parts in Enumerate(PartsGroup.PartsCollection, PartsType.Interface))
			{
				VMwareNic nic = parts as VMwareNic;
				if (nic != null)
				{
					NetworkProfile profile = nic.CreateNetworkProfile();
					foreach (TrafficShapingPolicyStructure model in nic.TrafficShapingPolicyCollection)
					{
						TrafficShapingPolicy policy = new TrafficShapingPolicy();
						policy.Copy(model.Model);
						profile.TrafficShapingPolicies.Add(policy);
					}
					if (profile != null)
					{
						result.Add(profile);
					}
				}
			}
			return (result.ToArray());
		}

		/// <summary>
		/// Keeps only disk-type storage profiles and clears their Location and Address.
		/// </summary>
		internal StorageProfile[] CreateStorageProfile()
		{
			List<StorageProfile> result = new List<StorageProfile>();
			if (PartsGroup == null)
			{
				return result.ToArray();
			}
			foreach (PartsStructure parts in Enumerate(PartsGroup.PartsCollection, PartsType.Storage))
			{
				VMwareHba hba = parts as VMwareHba;
				if (hba != null)
				{
					foreach (StorageProfile profile in hba.CreateStorageProfile())
					{
						if (profile.Type == StorageType.Disk)
						{
							profile.Location = null;
							profile.Address = null;
							result.Add(profile);
						}
					}
				}
			}
			return (result.ToArray());
		}

		/// <summary>
		/// Filters parts by model type and keeps the collection's order.
		/// </summary>
		PartsStructure[] Enumerate(ICollection<PartsStructure> list, PartsType type)
		{
			List<PartsStructure> result = new List<PartsStructure>();
			foreach (PartsStructure parts in list)
			{
				if (parts.Model.Type == type)
				{
					result.Add(parts);
				}
			}
			return (result.ToArray());
		}

		static String ConvertLocation(VirtualMachine vm)
		{
			try
			{
				// Uses the first path entry. Any exception, such as an empty result, gives a null
				// Location.
				return vm.GetVmPathName()[0];
			}
			catch (Exception)
			{
				// パスが取得出来なかった場合は、例外を捕まえて処理を続ける。
			}
			return (null);
		}

		internal static OperatingSystemStatus ConvertOSS(
			VirtualMachinePowerState powerState,
			string guestState,
			VirtualMachineToolsStatus toolsStatus)
		{
			Logger.Information.Trace5(
				String.Format("called : guestState {0} Powerstate {1} toolsStatus {2}",
				guestState, powerState, toolsStatus));
			// The checks run in order, so powered-off or suspended always gives Stop before the
			// tools or guest state are looked at.
			if (VirtualMachinePowerState.poweredOff.Equals(powerState)
				|| VirtualMachinePowerState.suspended.Equals(powerState))
			{
				// VM Server の電源OFF状態、一時停止状態では、このルートに入る
				return (OperatingSystemStatus.Stop);
			}
			if (VirtualMachineToolsStatus.toolsNotInstalled.Equals(toolsStatus))
			{
				return (OperatingSystemStatus.Other);
			}
			switch (guestState)
			{
				case "running":  // Ready
					return (OperatingSystemStatus.Running);
				case "unknown":
					return (OperatingSystemStatus.Other);
			}
			// Any other guest state, including null, gives Stop. For example, a powered-on VM with
			// tools installed and guest state "notRunning" is reported as stopped.
			return (OperatingSystemStatus.Stop);
		}

		internal static PowerStatus ConvertPS(
			VirtualMachinePowerState powerState)
		{
			Logger.Information.Trace5("called : Powerstate " + powerState.ToString());
			switch (powerState)
			{
				case VirtualMachinePowerState.poweredOn:
					return (PowerStatus.On);
				case VirtualMachinePowerState.poweredOff:
					return (PowerStatus.Off);
				case VirtualMachinePowerState.suspended:
					return (PowerStatus.Suspend);
				default:
					return (PowerStatus.Unknown);
			}
		}

		internal static VMwareVirtualMachine Convert(VirtualMachine vm, bool convertTrafficShaping = true)
		{
			Logger.Information.Trace5("called : " + vm.Name);

			if (vm.StructureObject != null)
			{
				return ((VMwareVirtualMachine)vm.StructureObject);
			}

			// Datastore file info is collected only when this registry DWORD reads 1 (the default
			// is 0) and the VM is not a template.
			var deltafilecollectdisable = RegistryUtility.TryGetDword("CollectDeltaFileSize", 0);
			HostDatastoreBrowserUtils browserUtils = null;
			if (1 == deltafilecollectdisable && !vm.Template)
			{
				var dsBrowser = new HostDatastoreBrowser(vm.Conn, vm.EnvironmentBrowserObjects.datastoreBrowser);
				browserUtils = new HostDatastoreBrowserUtils(dsBrowser);
				browserUtils.CollectVmdkFileInfo(vm.DatastoreObjects);
			}

			DistributedVirtualSwitchBase[] dvSwitches = null;
			if (convertTrafficShaping)
			{
				dvSwitches = DistributedVirtualSwitchBase.FindAll(vm.Conn);
				// TrafficShapingPolicy取得処理後は呼ぶ必要がない
				foreach (DistributedVirtualSwitchBase dvSwitch in dvSwitches)
				{
					dvSwitch.RefreshAll();
					dvSwitch.Scan();
				}
			}
			else
			{
				// An empty array lets the NIC conversion run with no distributed switches.
				dvSwitches = new DistributedVirtualSwitchBase[0];
			}

			return (Convert(vm, browserUtils, dvSwitches));
		}

		internal static VMwareVirtualMachine Convert(VirtualMachine vm,
			HostDatastoreBrowserUtils browserUtils, DistributedVirtualSwitchBase[] dvSwitches)
		{
			Logger.Information.Trace5("called : " + vm.Name);

			if (vm.StructureObject != null)
			{
				return ((VMwareVirtualMachine)vm.StructureObject);
			}

			// Property Collectorでコレクションされたオブジェクトの情報
			VMwareVirtualMachine result = new VMwareVirtualMachine(vm);
			Logger.Information.Trace5("created : " + result.Model.Uuid);

			// The result is cached before parts are built, so a call for the same VM made while
			// building returns this object.
			vm.StructureObject = result;

			// Parts Referの作成

			VMwarePartsGroup pgs = VMwarePartsGroup.Convert(vm);
			if (pgs != null)
			{
				// Secondary VMs keep an empty parts group, so their profiles come out null or
				// empty.
				if (!vm.IsSecondary)
				{
					// 1st. VMなら Cpu, Memory, Interface, Storage を取得して保持する
					VMwareCpu[] cpus = VMwareCpu.Convert(vm);
					Array.ForEach(cpus, pgs.PartsCollection.Add);
					VMwareMemory memory = VMwareMemory.Convert(vm);
					if (memory != null)
					{
						pgs.PartsCollection.Add(memory);
					}
					VMwareHba[] hbas = VMwareHba.Convert(vm, browserUtils);
					Array.ForEach(hbas, pgs.PartsCollection.Add);
					VMwareNic[] nics = VMwareNic.Convert(vm, dvSwitches);
					Array.ForEach(nics, pgs.PartsCollection.Add);
				}
				// 2nd. VMの場合は、その他のパーツ情報は存在しない。
				result.PartsGroup = pgs;
			}

			VMwareInstalledSoftware software = VMwareInstalledSoftware.Convert(vm);
			result.InstalledSoftware = software;

			return (result);
		}
	}
}
