using System;
using System.Collections.Generic;
using ZenvoNor.Provider.VM;
using ZenvoNor.Provider;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// VM create Spec builder
	/// </summary>
	internal class VMConfigSpecBuilder
	{
		#region Fields & Constructor
		/// <summary>
		/// Spec being filled in; deviceChange is only set from the device list in BuildSpec, so
		/// adding devices after BuildSpec needs another BuildSpec call.
		/// </summary>
		private VimApi.VirtualMachineConfigSpec spec;
		private List<VimApi.VirtualDeviceConfigSpec> devices;
		/// <summary>
		/// Next free unit number per SCSI controller key, starting at 0 and counting up with each
		/// disk added to that controller.
		/// </summary>
		private Dictionary<int, int> unitNumbers;

		/// <summary>
		/// Last temporary device key handed out; keys go -1, -2, -3 and so on, so they never clash
		/// with the zero or positive keys of the default devices.
		/// </summary>
		private int currentKey;
		private int currentBusNumber;

		private HostSystem destHost;
		private Datastore destDatastore;

		private VimApi.VirtualMachineConfigOption configOption;
		private VimApi.ConfigTarget physicalInfo;

		private Dictionary<string, VimApi.GuestOsDescriptor> supportedOs;

		private VimApi.VirtualIDEController primaryIde;
		private VimApi.VirtualIDEController secondaryIde;
		/// <summary>
		/// One flag per IDEPort value, used as the array index; true means the port already has a
		/// CD-ROM or disk.
		/// </summary>
		private bool[] IdeDevice;
		private VimApi.VirtualSIOController fddController;
		/// <summary>
		/// Floppy slots 0 and 1 on the SIO controller; true means a drive has been added there.
		/// </summary>
		private bool[] fddDevice;

		/// <summary>
		/// VMCreateSpecBuilder
		/// </summary>
		/// <param name="host">HostSystem</param>
		/// <param name="datastore">Datastore</param>
		/// <param name="osId">GuestOsId</param>
		public VMConfigSpecBuilder(HostSystem host, Datastore datastore, GuestOsId osId)
		{
			destHost = host;

			// Refreshed before the name is read below, so the file paths use the current datastore
			// name.
			datastore.RefreshDatastoreInfo();
			destDatastore = datastore;

			spec = new VirtualMachineConfigSpec();
			// The Specified flags make memory and CPU count part of the spec even while they are
			// still 0; ValidateConfig rejects 0 for both.
			spec.memoryMBSpecified = true;
			spec.numCPUsSpecified = true;

			devices = new List<VirtualDeviceConfigSpec>();
			unitNumbers = new Dictionary<int, int>();

			currentKey = 0;
			currentBusNumber = 0;

			VimApi.VirtualMachineFileInfo vmFileInfo = new VimApi.VirtualMachineFileInfo();
			// A bare bracketed datastore name such as "[ds1]" lets the host pick the folder and
			// file name for the VM.
			vmFileInfo.vmPathName = FormatDatastoreName(destDatastore.DatastoreInfo.name);
			spec.files = vmFileInfo;

			spec.guestId = Enum.GetName(typeof(GuestOsId), osId);

			ComputeResource res = host.GetParentComputeResource();
			EnvironmentBrowser env = res.GetEnvironmentBrowser();
			// With no environment browser, configOption, the IDE and floppy controllers and
			// supportedOs all stay null. Then IDE and floppy checks report "not present", and
			// GetRecommendDiskControllerType and AddFlopyDrive would hit a null.
			if (env != null)
			{
				configOption = env.QueryConfigOption(host);
				// Must run before any CD-ROM, disk or floppy is added, because it sets the
				// controllers and the port flags those methods use.
				InitializeDefaultDevice(configOption.defaultDevice);
				InitializeOsInfo(configOption.guestOSDescriptor);

				physicalInfo = env.QueryConfigTarget(host);
			}
		}
		#endregion
		#region Public method
		/// <summary>
		/// Set virtual machine name
		/// </summary>
		/// <param name="vmName">Virtual machine name</param>
		public void SetName(string vmName)
		{
			spec.name = vmName;
		}

		/// <summary>
		/// Set annotation
		/// </summary>
		/// <param name="annotation"></param>
		public void SetAnnotation(string annotation)
		{
			spec.annotation = annotation;
		}

		/// <summary>
		/// Set Guest OS
		/// </summary>
		/// <param name="guestId">GuestOsId</param>
		public void SetGuestId(GuestOsId guestId)
		{
			spec.guestId = Enum.GetName(typeof(GuestOsId), guestId);
		}

		/// <summary>
		/// Set number of Cpu
		/// </summary>
		/// <param name="num">Number of cpu</param>
		public void SetCpuCount(int num)
		{
			// A negative count leaves the value as it is; 0 is accepted here but fails
			// ValidateConfig.
			if (num < 0)
			{
				return;
			}

			spec.numCPUs = num;
		}

		/// <summary>
		/// Add a cpu
		/// </summary>
		public void AddCpu()
		{
			spec.numCPUs += 1;
		}

		/// <summary>
		/// Add cpu
		/// </summary>
		/// <param name="num">Number of cpu</param>
		public void AddCpu(int num)
		{
			if (num <= 0)
			{
				return;
			}

			spec.numCPUs += num;
		}

		/// <summary>
		/// Remove a cpu
		/// </summary>
		public void RemoveCpu()
		{
			if (spec.numCPUs > 0)
			{
				spec.numCPUs -= 1;
			}
		}

		/// <summary>
		/// Remove cpu
		/// </summary>
		/// <param name="num">Number of cpu</param>
		public void RemoveCpu(int num)
		{
			if (num <= 0)
			{
				return;
			}

			// Removing more than present clamps to 0 instead of going negative; e.g. 2 CPUs minus
			// 5 gives 0.
			if (spec.numCPUs < num)
			{
				spec.numCPUs = 0;
				return;
			}

			spec.numCPUs -= num;
		}

		/// <summary>
		/// Set memory size of Mb
		/// </summary>
		/// <param name="memoryMb">Memory size of Mb</param>
		public void SetMemory(long memoryMb)
		{
			spec.memoryMB = memoryMb;
		}

		/// <summary>
		/// Add memory
		/// </summary>
		/// <param name="memoryMb">memory size of Mb</param>
		public void AddMemory(long memoryMb)
		{
			if (memoryMb <= 0)
			{
				return;
			}

			spec.memoryMB += memoryMb;
		}

		/// <summary>
		/// Remove memory
		/// </summary>
		/// <param name="memoryMb">memory size of Mb</param>
		public void RemoveMemory(long memoryMb)
		{
			if (memoryMb <= 0)
			{
				return;
			}

			// Same clamp as RemoveCpu; e.g. 1024 MB minus 2048 gives 0.
			if (spec.memoryMB < memoryMb)
			{
				spec.memoryMB = 0;
				return;
			}

			spec.memoryMB -= memoryMb;
		}

		/// <summary>
		/// Add LSI logic SCSI controller
		/// </summary>
		/// <returns>Controller key</returns>
		public int AddLsiLogicDiskController()
		{
			return AddScsiController(new VimApi.VirtualLsiLogicController());
		}

		/// <summary>
		/// Add BusLogic SCSI controller
		/// </summary>
		/// <returns>Controller key</returns>
		public int AddBusLogicController()
		{
			return AddScsiController(new VimApi.VirtualBusLogicController());
		}

		/// <summary>
		/// Add scasi bus controller
		/// </summary>
		/// <param name="ctlr">VirtualSCSIController</param>
		/// <returns>Controller key</returns>
		private int AddScsiController(VimApi.VirtualSCSIController ctlr)
		{
			// Bus numbers are handed out 0, 1, 2 in the order controllers are added, no matter
			// which type.
			ctlr.busNumber = GetBusNumber();
			ctlr.key = GetTemploryKey();
			ctlr.sharedBus = VimApi.VirtualSCSISharing.noSharing;

			VimApi.VirtualDeviceConfigSpec spec = new VimApi.VirtualDeviceConfigSpec();
			spec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
			spec.operationSpecified = true;
			spec.device = ctlr;

			devices.Add(spec);

			// Keys are new negative values, so this entry is always new; it starts the unit
			// numbering for disks on this controller at 0.
			if (!unitNumbers.ContainsKey(ctlr.key))
			{
				unitNumbers.Add(ctlr.key, 0);
			}

			return ctlr.key;
		}

		/// <summary>
		/// Judge whether present IDE controller
		/// </summary>
		/// <returns>Result</returns>
		public bool IsIdeControllerPresent()
		{
			// Both buses are needed; a host default that has only one IDE controller counts as no
			// IDE at all.
			return (primaryIde != null) && (secondaryIde != null);
		}

		/// <summary>
		/// Judge whether or not free port exists
		/// </summary>
		/// <returns>Result</returns>
		public bool FreeIdePortExist()
		{
			if (!IsIdeControllerPresent())
			{
				return false;
			}

			int index = Array.IndexOf(IdeDevice, false);
			return index >= 0;
		}

		/// <summary>
		/// Get free ide port
		/// </summary>
		/// <returns>Ide port</returns>
		public IDEPort GetFreeIdePort()
		{
			
			if (!IsIdeControllerPresent())
			{
				throw new OperationInternalException(Resource.VimIDEControllerNotPresent);
			}

			int index = Array.IndexOf(IdeDevice, false);
			if (index < 0)
			{
				throw new OperationInternalException("IDE controller is full");
			}

			// The array index is the IDEPort value, so the first free index is the port, in enum
			// order.
			return (IDEPort)index;
		}

		/// <summary>
		/// Get free ide port list
		/// </summary>
		/// <returns>Ide port</returns>
		public IDEPort[] GetFreeIdePortList()
		{

			if (!IsIdeControllerPresent())
			{
				return new IDEPort[0];
			}

			List<IDEPort> freeList = new List<IDEPort>();
			for (int i = 0; i < IdeDevice.Length; i++)
			{
				if (!IdeDevice[i])
				{
					freeList.Add((IDEPort)i);
				}
			}
			return freeList.ToArray();
		}

		/// <summary>
		/// Get ide controller key
		/// </summary>
		/// <param name="port">IDE port</param>
		/// <returns>Controller key</returns>
		public int GetIdeControllerKey(IDEPort port)
		{
			if (!IsIdeControllerPresent())
			{
				throw new OperationInternalException(Resource.VimIDEControllerNotPresent);
			}

			// Master and slave on one channel share a controller; the port only picks the
			// controller and the unit number.
			if (port == IDEPort.PRIMARY_MASTER || port == IDEPort.PRIMARY_SLAVE)
			{
				return primaryIde.key;
			}

			return secondaryIde.key;
		}

		/// <summary>
		/// Get IDE controller port number
		/// </summary>
		/// <param name="port">IDEPort</param>
		/// <returns>Controller port number</returns>
		private int GetIdeControllerPortNumber(IDEPort port)
		{
			if (!IsIdeControllerPresent())
			{
				throw new OperationInternalException("IDE controller is not present");
			}

			if (port == IDEPort.PRIMARY_MASTER || port == IDEPort.SECONDARY_MASTER)
			{
				return 0;
			}

			return 1;
		}

		/// <summary>
		/// Judge whether or not IDE controller
		/// </summary>
		/// <param name="key">Virtual device key</param>
		/// <returns>Result</returns>
		private bool IsIdeController(int key)
		{
			if (!IsIdeControllerPresent())
			{
				return false;
			}

			return ((primaryIde.key == key) || (secondaryIde.key == key));
		}

		/// <summary>
		/// Set virtual device to unavailable
		/// </summary>
		/// <param name="disk">VirtualDisk</param>
		private void MarkAsUsing(VimApi.VirtualDisk disk)
		{
			// SCSI disks are tracked in unitNumbers instead; only IDE ports have flags.
			if (!IsIdeController(disk.controllerKey))
			{
				// Only IDE controller
				return;
			}

			if (primaryIde.key == disk.controllerKey)
			{
				if (disk.unitNumber == 0)
				{
					IdeDevice[(int)IDEPort.PRIMARY_MASTER] = true;
				}
				else if (disk.unitNumber == 1)
				{
					IdeDevice[(int)IDEPort.PRIMARY_SLAVE] = true;
				}
			}
			else if (secondaryIde.key == disk.controllerKey)
			{
				if (disk.unitNumber == 0)
				{
					IdeDevice[(int)IDEPort.SECONDARY_MASTER] = true;
				}
				else if (disk.unitNumber == 1)
				{
					IdeDevice[(int)IDEPort.SECONDARY_SLAVE] = true;
				}
			}
		}

		/// <summary>
		/// Add CD-ROM drive
		/// </summary>
		/// <param name="port">IDE port</param>
		public void AddCdromDrive(IDEPort port)
		{
			// Set CD-ROM parameter
			VimApi.VirtualCdromRemoteAtapiBackingInfo cdromBacking = new VimApi.VirtualCdromRemoteAtapiBackingInfo();
			// Physical Drive name
			cdromBacking.deviceName = "";
			VimApi.VirtualCdrom cdrom = new VimApi.VirtualCdrom();
			cdrom.backing = cdromBacking;
			cdrom.controllerKey = GetIdeControllerKey(port);
			cdrom.controllerKeySpecified = true;
			// The port is not checked against IdeDevice here; callers should pick it from
			// GetFreeIdePort or GetFreeIdePortList.
			cdrom.unitNumber = GetIdeControllerPortNumber(port);
			cdrom.unitNumberSpecified = true;
			cdrom.key = GetTemploryKey();

			VimApi.VirtualDeviceConfigSpec spec = new VimApi.VirtualDeviceConfigSpec();
			spec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
			spec.operationSpecified = true;
			spec.device = cdrom;

			devices.Add(spec);

			IdeDevice[(int)port] = true;
		}

		/// <summary>
		/// Judge whether present FDD controller
		/// </summary>
		/// <returns>Result</returns>
		public bool IsFddControllerPresent()
		{
			return (fddController != null);
		}

		/// <summary>
		///  Judge whether or not FDD port exists
		/// </summary>
		/// <returns>Result</returns>
		public bool FreeFddPortExists()
		{
			if (!IsFddControllerPresent())
			{
				return false;
			}

			int index = Array.IndexOf(fddDevice, false);
			return index >= 0;
		}

		/// <summary>
		/// Get free fdd controller port number
		/// </summary>
		/// <returns>Port number</returns>
		private int GetFreeFddControllerPortNumber()
		{
			if (!IsFddControllerPresent())
			{
				throw new OperationInternalException("FDD Controller is not present");
			}

			int num = Array.IndexOf(fddDevice, false);
			if (num < 0)
			{
				throw new OperationInternalException("FDD Controller is full");
			}

			return num;
		}

		/// <summary>
		///  Add FlopyDisk drive
		/// </summary>
		public void AddFlopyDrive()
		{
			// Set FDD parameter
			VimApi.VirtualFloppy flopyDisk = new VimApi.VirtualFloppy();
			// Reading the key before the free-slot check means a missing controller throws a
			// NullReferenceException instead of OperationInternalException.
			flopyDisk.controllerKey = fddController.key;
			flopyDisk.controllerKeySpecified = true;
			flopyDisk.key = GetTemploryKey();
			flopyDisk.unitNumber = GetFreeFddControllerPortNumber();
			flopyDisk.unitNumberSpecified = true;

			VimApi.VirtualFloppyRemoteDeviceBackingInfo flopyBacking = new VimApi.VirtualFloppyRemoteDeviceBackingInfo();
			// Physical Drive name
			flopyBacking.deviceName = "/dev/fd" + flopyDisk.unitNumber;
			flopyDisk.backing = flopyBacking;

			VimApi.VirtualDeviceConfigSpec spec = new VimApi.VirtualDeviceConfigSpec();
			spec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
			spec.operationSpecified = true;
			spec.device = flopyDisk;

			devices.Add(spec);

			// Set only after the spec has been queued, so a throw earlier in this method leaves
			// the slot free.
			fddDevice[flopyDisk.unitNumber] = true;
		}

		/// <summary>
		/// Add Virtual disk
		/// </summary>
		/// <param name="diskSizeMb">Capacity Mb</param>
		/// <param name="controllerId">Virtual controller id</param>
		/// <param name="mode">Disk save mode</param>
		/// <param name="split">Flag for 2G division</param>
		/// <param name="writeThrough">Flag for WriteThrough</param>
		public void AddVirtualDisk(int diskSizeMb, int controllerId, DiskMode mode, bool split, bool writeThrough)
		{
			VimApi.VirtualDiskFlatVer2BackingInfo diskFileBacking = new VimApi.VirtualDiskFlatVer2BackingInfo();
			diskFileBacking.diskMode = mode.ToString();
			diskFileBacking.writeThrough = writeThrough;
			diskFileBacking.writeThroughSpecified = true;
			// 2G Split 
			// Seting False on one file
			diskFileBacking.split = split;
			diskFileBacking.splitSpecified = true;
			diskFileBacking.thinProvisioned = false;	// Fixed size disk
			diskFileBacking.thinProvisionedSpecified = true;
			diskFileBacking.datastore = destDatastore.Self;
			// Only the datastore is named, so the host picks the disk file name next to the VM
			// files.
			diskFileBacking.fileName = FormatDatastoreName(destDatastore.DatastoreInfo.name);

			VimApi.VirtualDisk disk = new VimApi.VirtualDisk();
			disk.key = GetTemploryKey();
			disk.controllerKey = controllerId;
			disk.controllerKeySpecified = true;
			// IDE disks take the first free port on their controller; other keys must come from
			// AddScsiController.
			disk.unitNumber = IsIdeController(controllerId) ? GetFreeIdeUnitNumber(controllerId) : GetUnitNumber(controllerId);
			disk.unitNumberSpecified = true;
			disk.backing = diskFileBacking;
			disk.connectable = null;
			// Multiplied as long, so large sizes do not overflow int; e.g. 40960 MB gives 41943040
			// KB.
			disk.capacityInKB = diskSizeMb * 1024L;

			VimApi.VirtualDeviceConfigSpec spec = new VimApi.VirtualDeviceConfigSpec();
			// create makes a new disk file; without it the host would look for an existing file.
			spec.fileOperation = VimApi.VirtualDeviceConfigSpecFileOperation.create;
			spec.fileOperationSpecified = true;
			spec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
			spec.operationSpecified = true;
			spec.device = disk;

			devices.Add(spec);

			if (IsIdeController(controllerId))
			{
				MarkAsUsing(disk);
			}
		}

		/// <summary>
		/// Add virtual disk
		/// </summary>
		/// <param name="diskSizeMb">Capacity Mb</param>
		/// <param name="controllerId">Virtual controller id</param>
		public void AddVirtualDisk(int diskSizeMb, int controllerId)
		{
			AddVirtualDisk(diskSizeMb, controllerId, DiskMode.persistent, false, false);
		}

		/// <summary>
		/// Add virtual nic
		/// </summary>
		/// <param name="vmNetName">Connect port group name</param>
		/// <returns>Nic key</returns>
		public int AddVirtualE1000Nic(string vmNetName)
		{
			return AddNic(new VimApi.VirtualE1000(), vmNetName);
		}

		/// <summary>
		/// Add virtual nic
		/// </summary>
		/// <param name="vmNetName">Connect port group name</param>
		/// <returns>Nic key</returns>
		public int AddVirtualPCNet32Nic(string vmNetName)
		{
			return AddNic(new VimApi.VirtualPCNet32(), vmNetName);
		}

		/// <summary>
		/// Add virtual nic
		/// </summary>
		/// <param name="vmNetName">Connect port group name</param>
		/// <returns>Nic key</returns>
		public int AddVirtualVmxnetNic(string vmNetName)
		{
			return AddNic(new VimApi.VirtualVmxnet(), vmNetName);
		}

		/// <summary>
		/// Builds vm create spec.
		/// </summary>
		/// <returns>Vm create spec</returns>
		public VimApi.VirtualMachineConfigSpec BuildSpec()
		{
			// Taken at build time so every device added before this call is included.
			spec.deviceChange = devices.ToArray();

			if (!ValidateConfig())
			{
				throw new OperationException();
			}

			return spec;
		}

		/// <summary>
		/// Get recommendation disk controller type
		/// </summary>
		/// <returns>Controller type</returns>
		public DiskControllerType GetRecommendDiskControllerType()
		{
			VimApi.GuestOsDescriptor os = Array.Find<VimApi.GuestOsDescriptor>(configOption.guestOSDescriptor, 
				delegate (VimApi.GuestOsDescriptor desc)
				{
					return (desc.id == spec.guestId);
				});

			if (os != null)
			{
				string[] list = Enum.GetNames(typeof(DiskControllerType));
				// The enum member's position is used as its value, so DiskControllerType member
				// names must match the host's controller names and be declared in order from 0.
				int index = Array.IndexOf<string>(list, os.recommendedDiskController);
				if (index >= 0)
				{
					return (DiskControllerType)index;
				}
			}
			return DiskControllerType.NotRecommended;
		}
		#endregion
		#region Private method

		/// <summary>
		/// Validate result config
		/// </summary>
		/// <returns>Result</returns>
		private bool ValidateConfig()
		{
			List<bool> result = new List<bool>();
			// Check memory size
			result.Add((spec.memoryMB > 0));
			// Check virtual-machine name
			result.Add(((spec.name == "") || (spec.name == null)) ? false : true);
			// Check CPU
			result.Add((spec.numCPUs > 0));
			// Check guest OS
			string[] list = Enum.GetNames(typeof(GuestOsId));
			result.Add(Array.Exists<string>(list,
				delegate(string id)
				{
					// Checks that guestId is one of the GuestOsId names; this does not check it
					// against the host's supported list.
					return (id == spec.guestId);
				}));

			return !result.Contains(false);
		}

		/// <summary>
		/// Add virtual nic
		/// </summary>
		/// <param name="nic">Virtual network interface card</param>
		/// <param name="vmNetName">Connect port group name</param>
		/// <returns></returns>
		private int AddNic(VimApi.VirtualEthernetCard nic, string vmNetName)
		{
			VimApi.VirtualEthernetCardNetworkBackingInfo backInfo = new VimApi.VirtualEthernetCardNetworkBackingInfo();
			backInfo.deviceName = vmNetName;
			nic.key = GetTemploryKey();
			nic.addressType = "assigned";
			nic.backing = backInfo;

			VimApi.VirtualDeviceConfigSpec spec = new VimApi.VirtualDeviceConfigSpec();
			spec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
			spec.operationSpecified = true;
			spec.device = nic;

			devices.Add(spec);

			return nic.key;
		}

		/// <summary>
		/// Create virtual device key
		/// </summary>
		/// <returns>Virtual device key</returns>
		private int GetTemploryKey()
		{
			// Stops before passing Int32.MinValue; the key count is limited to about 2^31 devices.
			if (currentKey <= Int32.MinValue)
			{
				throw new OperationException(Resource.InternalError);
			}

			return --currentKey;
		}

		/// <summary>
		/// Get unit number
		/// </summary>
		/// <param name="controllerNumber">IDE Controller number</param>
		/// <returns>Unit number</returns>
		private int GetUnitNumber(int controllerNumber)
		{
			// Post-increment: the first disk on a controller gets unit 0, the next 1. Nothing
			// skips unit 7 or stops at the controller limit.
			return unitNumbers[controllerNumber]++;
		}

		/// <summary>
		/// Get free unit number on an IDE controller
		/// </summary>
		/// <param name="controllerKey">IDE controller key</param>
		/// <returns>Unit number</returns>
		private int GetFreeIdeUnitNumber(int controllerKey)
		{
			// The free ports come in IDEPort order, so the master is taken before the slave.
			foreach (IDEPort port in GetFreeIdePortList())
			{
				if (GetIdeControllerKey(port) == controllerKey)
				{
					return GetIdeControllerPortNumber(port);
				}
			}
			throw new OperationInternalException("IDE controller is full");
		}

		/// <summary>
		/// Get bus number
		/// </summary>
		/// <returns>Bus number</returns>
		private int GetBusNumber()
		{
			return currentBusNumber++;
		}

		/// <summary>
		/// Format datastore name
		/// </summary>
		/// <param name="dsName">Datastore name</param>
		/// <returns>Format datastore name</returns>
		private string FormatDatastoreName(string dsName)
		{
			// An empty name still gives "[]", so the path always has the bracket form.
			if (dsName == null || dsName == "")
			{
				return "[]";
			}
			else if (dsName[0] != '[' && dsName[dsName.Length - 1] != ']')
			{
				return "[" + dsName + "]";
			}
			return dsName;
		}

		/// <summary>
		/// Set GuestOsDescriptor value
		/// </summary>
		private void InitializeOsInfo(VimApi.GuestOsDescriptor[] descriptors)
		{
			supportedOs = new Dictionary<string, VimApi.GuestOsDescriptor>(descriptors.Length);
			foreach (VimApi.GuestOsDescriptor desc in descriptors)
			{
				// Add throws on a duplicate descriptor id.
				supportedOs.Add(desc.id, desc);
			}
		}

		/// <summary>
		/// Set default value
		/// </summary>
		private void InitializeDefaultDevice(VimApi.VirtualDevice[] defaults)
		{
			IdeDevice = new bool[4];
			// Size 2 matches the floppy device names "/dev/fd0" and "/dev/fd1" built in
			// AddFlopyDrive.
			fddDevice = new bool[2];	// 0 or 1

			// Add have to virtual device
			foreach (VimApi.VirtualDevice virtualDevice in defaults)
			{

				// Devices that are not controllers turn into null here; this relies on
				// IsVirtualIDEController returning false for null.
				if (VirtualControllerObject.IsVirtualIDEController(virtualDevice as VimApi.VirtualController))
				{
					int busNum = (virtualDevice as VimApi.VirtualIDEController).busNumber;
					if (busNum == 0)
					{
						primaryIde = virtualDevice as VimApi.VirtualIDEController;
					}
					else if (busNum == 1)
					{
						secondaryIde = virtualDevice as VimApi.VirtualIDEController;
					}
					else
					{
						// An IDE bus other than 0 or 1 is logged and ignored.
						VMwareLogger.Trace5.Log(Resource.InternalError);
					}
				}

				if (virtualDevice is VimApi.VirtualSIOController)
				{
					// If several SIO controllers are listed, the last one is used.
					fddController = virtualDevice as VimApi.VirtualSIOController;
				}
			}
		}

		#endregion
	}
}
