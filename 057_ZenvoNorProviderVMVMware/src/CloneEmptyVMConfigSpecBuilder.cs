/*
 * Builds a VirtualMachineConfigSpec that adds a new VM modelled on an existing VM's configuration.
 * It copies the general, CPU, memory, network-shaper and tools settings and turns the source VM's
 * non-default devices into add operations. The constructor queries the host for its default device
 * list and keeps only the source devices whose keys are not among those defaults. SetDatastore and
 * SetVMName must be called before create(), because create() reads both, and SetNicConfig,
 * SetDiskType and ReferAlreadyDisk change how NICs and disks are emitted. create() fills a fresh
 * spec step by step, and the source VM's device objects are edited in place rather than copied.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Collections.Generic;
using System.Net.Http;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using Exception = System.Exception;

namespace ZenvoNor.Provider.VM.VMware
{
	public class CloneEmptyVMConfigSpecBuilder
	{
		private VirtualMachineConfigInfo configInfo;
		private HostSystem host;
		/// <summary>
		/// Keys are 1-based NIC positions in ascending device-key order; null leaves every NIC with
		/// the source VM's backing.
		/// </summary>
		private Dictionary<int, VirtualEthernetCardBindSpec> portGroupDef = null;
		private VirtualMachineConfigSpec configSpec;
		private Datastore datastore;
		private VirtualDiskType diskType = VirtualDiskType.thick;
		/// <summary>
		/// Read only when diskType is thick.
		/// </summary>
		private bool EagerZeroed = false;
		private string name;
		
		/// <summary>
		/// Default devices reported by the host's config option, keyed by device key.
		/// </summary>
		private Dictionary<int, VirtualDevice> defaultDeviceDict;
		/// <summary>
		/// Source VM devices whose keys are not default device keys; these are the only devices
		/// turned into add specs.
		/// </summary>
		private List<VirtualDevice> masterVMDeviceList;
		/// <summary>
		/// When true, disks are added with their source backing and no file operation instead of
		/// new files on the chosen datastore.
		/// </summary>
		private bool referAlreadyDisk = false;

		/// <summary>
		/// Queries the host during construction, so an unavailable config option or device list
		/// fails here with OperationException, before any setter runs.
		/// </summary>
		internal CloneEmptyVMConfigSpecBuilder(VirtualMachineConfigInfo configInfo, HostSystem host)
		{
			this.configInfo = configInfo;
			this.host = host;
			
			InitializeDefaultDevice();
		}

		internal void SetDatastore(Datastore datastore)
		{
			this.datastore = datastore;
			VMwareLogger.Trace1.Log(String.Format("Set datastore[{0}]", this.datastore.DatastoreInfo.name));
		}

		internal void SetVMName(string name)
		{
			this.name = name;
			VMwareLogger.Trace1.Log(String.Format("Set VM Name[{0}]", this.name));
		}

		internal void SetNicConfig(Dictionary<int, VirtualEthernetCardBindSpec> portGroupDef)
		{
			this.portGroupDef = portGroupDef;
		}

		internal bool ReferAlreadyDisk
		{
			set
			{
				referAlreadyDisk = value;
			}
			get
			{
				return referAlreadyDisk;
			}
		}

		/// <summary>
		/// Each call starts a new spec, but deviceSetting edits the same source device objects, so
		/// a repeated call reuses objects already edited by the earlier one.
		/// </summary>
		internal VirtualMachineConfigSpec create()
		{
			configSpec = new VirtualMachineConfigSpec();

			generalSetting();
			cpuSetting();
			memorySetting();
			deviceSetting();
			networkSetting();
			toolsSetting();

			return configSpec;
		}

		private void generalSetting()
		{
			configSpec.version = configInfo.version;
			configSpec.name = name;
			configSpec.flags = configInfo.flags;
			configSpec.powerOpInfo = configInfo.defaultPowerOps;
			// VMware ConfigSpec Documents
			// Firmware: Since vSphere API 4.0
			if (VirtualMachine.ConvertVersion(configInfo.version) >= 8)
			{
				configSpec.firmware = configInfo.firmware;
			}
			configSpec.guestId = configInfo.guestId;				// CreateVM()でも設定しているが、残す。

			configSpec.files = new VirtualMachineFileInfo();
			// Refreshes the datastore before its name is read for vmPathName; the path is just the
			// bracketed datastore name, e.g. "ds1" becomes "[ds1]".
			datastore.RefreshAll();
			configSpec.files.vmPathName = FormatDatastoreName(datastore.DatastoreInfo.name);
		}

		private void cpuSetting()
		{
			configSpec.numCPUs = configInfo.hardware.numCPU;
			configSpec.numCPUsSpecified = true;
			configSpec.cpuAffinity = configInfo.cpuAffinity;
			configSpec.cpuAllocation = configInfo.cpuAllocation;
			// VMware ConfigSpec Documents
			// CpuHotAddEnabled: Since vSphere API 4.1
			configSpec.cpuHotAddEnabled = configInfo.cpuHotAddEnabled;
			// The hot-add and hot-remove values are always copied but marked as specified only for
			// version 7 or later, so older versions leave them out of the request.
			configSpec.cpuHotAddEnabledSpecified = VirtualMachine.ConvertVersion(configInfo.version) >= 7;
			// VMware ConfigSpec Documents
			// CpuHotRemoveEnabled: Since vSphere API 4.1
			configSpec.cpuHotRemoveEnabled = configInfo.cpuHotRemoveEnabled;
			configSpec.cpuHotRemoveEnabledSpecified = VirtualMachine.ConvertVersion(configInfo.version) >= 7;
			configSpec.numCoresPerSocket = configInfo.hardware.numCoresPerSocket;
			// VMware ConfigSpec Documents
			// NumCoresPerSocket: Since vSphere API 4.0
			configSpec.numCoresPerSocketSpecified = VirtualMachine.ConvertVersion(configInfo.version) >= 8;
		}

		private void memorySetting()
		{
			configSpec.memoryMB = configInfo.hardware.memoryMB;
			configSpec.memoryMBSpecified = true;
			configSpec.memoryAffinity = configInfo.memoryAffinity;
			configSpec.memoryAllocation = configInfo.memoryAllocation;
			// VMware ConfigSpec Documents
			// MemoryHotAddEnabled : Since vSphere API 4.1
			configSpec.memoryHotAddEnabled = configInfo.memoryHotAddEnabled;
			configSpec.memoryHotAddEnabledSpecified = VirtualMachine.ConvertVersion(configInfo.version) >= 7;
		}

		private void deviceSetting()
		{
			configSpec.deviceChange = makeDeviceConfigSpec().ToArray();
		}

		private void networkSetting()
		{
			configSpec.networkShaper = configInfo.networkShaper;
		}

		private void toolsSetting()
		{
			configSpec.tools = configInfo.tools;
		}
		
		/// <summary>
		/// Collects the host's default devices first, because the source-device filter below looks
		/// up their keys; two default devices sharing a key would make Add throw.
		/// </summary>
		private void InitializeDefaultDevice()
		{
			defaultDeviceDict = new Dictionary<int, VirtualDevice>();
			ComputeResource computeResource = host.GetParentComputeResource();
			EnvironmentBrowser browser = computeResource.GetEnvironmentBrowser();
			VirtualMachineConfigOption option = browser.QueryConfigOption(host);
			if (option == null)
			{
				throw new OperationException("Can not get default device list.");
			}
			Array.ForEach(option.defaultDevice, delegate(VirtualDevice device)
			{
				defaultDeviceDict.Add(device.key, device);
				VMwareLogger.Trace5.Log(String.Format("Create {0}[{1}] by default setting.", device.GetType().Name, device.key));
			});

			masterVMDeviceList = new List<VirtualDevice>();
			if (configInfo.hardware == null || configInfo.hardware.device == null)
			{
				throw new OperationException("Can not get virtual machine's device list.");
			}
			// The match is by key only, so a source device is dropped whenever its key equals a
			// default device key, whatever its type.
			Array.ForEach(configInfo.hardware.device, delegate(VirtualDevice device)
			{
				if (defaultDeviceDict.ContainsKey(device.key) == false)
				{
					masterVMDeviceList.Add(device);
					VMwareLogger.Trace5.Log(String.Format("Create {0}[{1}] by master VM setting.", device.GetType().Name, device.key));
				}
			});
		}

		/// <summary>
		/// Devices for which the per-device builder returns null (raw disk mappings) are left out.
		/// Sorting by key fixes NIC order for port group assignment: keys 4001 and 4000 become 4000
		/// and 4001, so 4000 is paired with portGroupDef[1].
		/// </summary>
		private List<VirtualDeviceConfigSpec> makeDeviceConfigSpec()
		{
			List<VirtualDeviceConfigSpec> vdeviceConfigSpec = new List<VirtualDeviceConfigSpec>();
			masterVMDeviceList.ForEach(delegate(VirtualDevice device)
			{
				VirtualDeviceConfigSpec spec = makeDeviceConfigSpec(device);
				if (spec != null)
				{
					vdeviceConfigSpec.Add(spec);
				}
			});

			vdeviceConfigSpec.Sort(delegate(VirtualDeviceConfigSpec x, VirtualDeviceConfigSpec y){ return x.device.key - y.device.key; });
			
			if (portGroupDef != null)
			{
				SetPortGroupName(ref vdeviceConfigSpec);
			}
			return vdeviceConfigSpec;
		}

		/// <summary>
		/// deviceInfo and slotInfo are cleared on every device before dispatch; a device that is
		/// not a NIC, disk, floppy or CD-ROM is added with its other settings unchanged.
		/// </summary>
		private VirtualDeviceConfigSpec makeDeviceConfigSpec(VirtualDevice device)
		{
			device.deviceInfo = null;
			device.slotInfo = null;
			VirtualEthernetCard nic = device as VirtualEthernetCard;
			if (nic != null)
			{
				return makeDeviceConfigSpec(nic);
			}
			VirtualDisk disk = device as VirtualDisk;
			if (disk != null)
			{
				if (referAlreadyDisk == true)
				{
					return makeExistDeviceConfigSpec(disk);
				}
				return makeDeviceConfigSpec(disk);
			}
			VirtualFloppy floppy = device as VirtualFloppy;
			if (floppy != null)
			{
				return makeDeviceConfigSpec(floppy);
			}
			VirtualCdrom cdrom = device as VirtualCdrom;
			if (cdrom != null)
			{
				return makeDeviceConfigSpec(cdrom);
			}
			return new VirtualDeviceConfigSpec() { device = device, operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true };
		}

		/// <summary>
		/// The MAC is switched to generated and cleared; for a distributed port backing, the port
		/// key and connection cookie are cleared, and the cookie is marked unspecified so it is not
		/// sent.
		/// </summary>
		private VirtualDeviceConfigSpec makeDeviceConfigSpec(VirtualEthernetCard nic)
		{
			nic.addressType = "generated";
			nic.macAddress = null;
			var bakcingInfo = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
			if (bakcingInfo != null && bakcingInfo.port != null)
			{
				bakcingInfo.port.portKey = null;
				bakcingInfo.port.connectionCookie = 0;
				bakcingInfo.port.connectionCookieSpecified = false;
			}
			return new VirtualDeviceConfigSpec() { device = nic, operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true };
		}

		private VirtualDeviceConfigSpec makeDeviceConfigSpec(VirtualDisk disk)
		{
			// Raw device mapping disks return null and are therefore omitted from the spec.
			if (disk.backing is VirtualDiskRawDiskMappingVer1BackingInfo)
			{
				return null;
			}
			disk.diskObjectId = null;

			// Assumes a file-based backing; any other backing leaves this null, and the next line
			// throws.
			var backingInfo = disk.backing as VirtualDeviceFileBackingInfo;
			backingInfo.datastore = datastore.Self;
			backingInfo.fileName = FormatDatastoreName(datastore.DatastoreInfo.name);

			var backingInfoFlatVer2 = backingInfo as VirtualDiskFlatVer2BackingInfo;
			// Clears the flat disk's identifiers and parent so the new file has no link to the
			// source disk's identity or parent chain.
			if (backingInfoFlatVer2 != null)
			{
				// vim.vm.device.VirtualDeviceConfigSpec.FileOperation.create ならいらない
				backingInfoFlatVer2.backingObjectId = null;
			
				backingInfoFlatVer2.changeId = null;
				backingInfoFlatVer2.contentId = null;
				backingInfoFlatVer2.parent = null;
				backingInfoFlatVer2.uuid = null;
			}

			// Thin sets thinProvisioned true and eagerlyScrub false. Thick sets thinProvisioned
			// false and touches eagerlyScrub only when EagerZeroed is true, otherwise keeping the
			// source disk's value. Any other diskType leaves both fields as copied.
			if((backingInfoFlatVer2 != null) && object.Equals(diskType, VirtualDiskType.thin))
			{
				backingInfoFlatVer2.thinProvisioned = true;
				backingInfoFlatVer2.thinProvisionedSpecified = true;
				backingInfoFlatVer2.eagerlyScrub = false;
				backingInfoFlatVer2.eagerlyScrubSpecified = true;
			}
			if((backingInfoFlatVer2 != null) && object.Equals(diskType, VirtualDiskType.thick))
			{
				backingInfoFlatVer2.thinProvisioned = false;
				backingInfoFlatVer2.thinProvisionedSpecified = true;
				if(EagerZeroed)
				{
					backingInfoFlatVer2.eagerlyScrub = true;
					backingInfoFlatVer2.eagerlyScrubSpecified = true;
				}
			}
			disk.backing = backingInfo;

			VirtualDeviceConfigSpec deviceConfigSpec = new VirtualDeviceConfigSpec();
			deviceConfigSpec.device = disk;
			deviceConfigSpec.fileOperation = VirtualDeviceConfigSpecFileOperation.create;
			deviceConfigSpec.fileOperationSpecified = true;
			deviceConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
			deviceConfigSpec.operationSpecified = true;
			
			VMwareLogger.Trace1.Log(String.Format("DISK[{0}] create at datastore[{1}].", disk.key, backingInfo.fileName));
			return deviceConfigSpec;
		}

		/// <summary>
		/// Only the add operation is set, so the disk keeps the source backing and file path, after
		/// the deviceInfo and slotInfo clearing done by the caller.
		/// </summary>
		private VirtualDeviceConfigSpec makeExistDeviceConfigSpec(VirtualDisk disk)
		{
			VirtualDeviceConfigSpec deviceConfigSpec = new VirtualDeviceConfigSpec();
			deviceConfigSpec.device = disk;
			deviceConfigSpec.fileOperationSpecified = false;
			deviceConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
			deviceConfigSpec.operationSpecified = true;
			VMwareLogger.Trace1.Log(String.Format("DISK[{0}] create at datastore of master VM.", disk.key));
			return deviceConfigSpec;
		}

		/// <summary>
		/// Replaces the floppy's backing with a remote device backing with an empty device name;
		/// the CD-ROM builder below does the same with a remote passthrough backing.
		/// </summary>
		private VirtualDeviceConfigSpec makeDeviceConfigSpec(VirtualFloppy floppy)
		{
			VirtualFloppyRemoteDeviceBackingInfo backing = new VirtualFloppyRemoteDeviceBackingInfo();
			backing.deviceName = "";
			floppy.backing = backing;
			return new VirtualDeviceConfigSpec() { device = floppy, operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true };
		}

		private VirtualDeviceConfigSpec makeDeviceConfigSpec(VirtualCdrom cdrom)
		{
			VirtualCdromRemotePassthroughBackingInfo backing = new VirtualCdromRemotePassthroughBackingInfo();
			backing.deviceName = "";
			cdrom.backing = backing;
			return new VirtualDeviceConfigSpec() { device = cdrom, operation = VirtualDeviceConfigSpecOperation.add, operationSpecified = true };
		}

		/// <summary>
		/// NICs are counted in list order, which is key order. Each of the first portGroupDef.Count
		/// NICs is passed to CreateAddConfigSpec with portGroupDef[1], portGroupDef[2] and so on,
		/// and any later NIC is only logged. For example, three NICs and two entries pair NIC one
		/// with key 1 and NIC two with key 2. portGroupDef must contain keys 1 to Count, or the
		/// indexer throws KeyNotFoundException.
		/// </summary>
		private void SetPortGroupName(ref List<VirtualDeviceConfigSpec> vDeviceSpecs)
		{
			int nicCount = 0;
			vDeviceSpecs.ForEach(delegate(VirtualDeviceConfigSpec spec)
			{
				var nic = spec.device as VirtualEthernetCard;
				if (nic == null)
				{
					return;
				}
				if (nicCount < portGroupDef.Count)
				{
					nicCount++;
					// ポートグループ指定あり
					VirtualDeviceConfigSpec nicSpec = VirtualEthernetCardObject.CreateAddConfigSpec(nic, portGroupDef[nicCount]);
					// A null result skips the connection log for that NIC.
					if (nicSpec == null)
					{
						return;
					}
					spec = nicSpec;
					VMwareLogger.Trace1.Log(String.Format("NIC[{0}] connect to {1}", nic.key, portGroupDef[nicCount].Name));
				}
				else
				{
					// ポートグループ指定なし
					VMwareLogger.Trace1.Log(String.Format("NIC[{0}] connect to same master VM port group.", nic.key));
				}
			});
		}
		
		/// <summary>
		/// eagerZeroed has an effect only when diskType is thick.
		/// </summary>
		internal void SetDiskType(VirtualDiskType diskType, bool eagerZeroed)
		{
			this.diskType = diskType;
			this.EagerZeroed = eagerZeroed;
		}

		/// <summary>
		/// Throws on a null or empty name. Brackets are added only when the name neither starts
		/// with '[' nor ends with ']', so "ds1" becomes "[ds1]", while "[ds1]" and "ds1]" are
		/// returned unchanged.
		/// </summary>
		private string FormatDatastoreName(string dsName)
		{
			if (dsName == null || dsName == "")
			{
				throw new OperationException(Resource.DatastoreNotSpecified);
			}
			return (dsName[0] != '[' && dsName[dsName.Length - 1] != ']') ? "[" + dsName + "]" : dsName;
		}
	}
}
