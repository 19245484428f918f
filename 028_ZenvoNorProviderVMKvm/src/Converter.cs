/*
 * Translates libvirt-side objects (the node, domains, storage pools and volumes, virtual disks,
 * NICs, networks and interfaces) into the ZenvoNor model types, and converts a few model values
 * back into libvirt units. Every method is static and keeps no state. Most build a fresh model
 * object, or fill one passed in, from the fields of their argument, so calls need no setup and can
 * happen in any order. Most conversions are unit changes, such as bytes or KiB to MiB, bandwidth
 * scaling, and CPU share and quota scaling, or string-to-enum mappings keyed on libvirt bus, pool
 * and format names. Paired methods such as ToKvmCpuShare/ToPartsCpuShare,
 * ToPartsCpuLimit/ToCpuQuota and ToTrafficShapingPolicy/ToBandwidth use inverse formulas, so a
 * value can be read and then written back.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// Holds no instance state; every member is static and the only fields are constants.
    /// </summary>
    class Converter
    {

        

        #region Constant

        internal static readonly string MANAGER_PRODUCT_NAME = "KVM Management";
        internal static readonly string MANAGER_PRODUCT_VERSION = "1.5.0";

        /// <summary>
        /// HOST_PRODUCT_NAME serves twice: ToManager uses it as the manager's product name, and
        /// hosts fall back to it when libvirt reports no product name.
        /// </summary>
        internal static readonly string HOST_PRODUCT_NAME = "KVM";
        internal static readonly string VM_PRODUCT_NAME = "KVM Virtual Machine";

        #endregion

        #region Manager

        /// <summary>
        /// Builds the manager entry for a connection, which is always reported as registered and
        /// connected. The version joins the node and library versions as "X (api: Y)". A null
        /// version leaves its slot empty rather than failing.
        /// </summary>
        internal static Manager ToManager(KvmConnection connection, string HostnameInManager)
	        {
	            Manager manager = new Manager();
	            manager.Type = ManagerType.VMPARTITION_MANAGER;
	            manager.HostName = connection.HostName;
	            manager.Url = connection.Uri;
	            manager.ProductName = HOST_PRODUCT_NAME;
	            manager.ManagedStatus = ManagedStatus.Registered;
    
	            manager.Version = String.Format("{0} (api: {1})",
	                (connection.Node.Version == null) ? string.Empty : connection.Node.Version.ToString(),
	                (connection.Node.LibVersion == null) ? string.Empty : connection.Node.LibVersion.ToString());
	            manager.RefreshAllTarget = true;
    
	            manager.ConnectionStatus = ConnectionStatus.Connected;
    
	            return manager;
	        }

        #endregion

        #region machine

        /// <summary>
        /// Creates a fresh host machine and marks it Managed; the two-argument overload does the
        /// field copy.
        /// </summary>
        internal static Machine ToMachine (LibvirtNode kvmhost)
	        {

	            Machine host = ToMachine(kvmhost, new Machine());
	            host.ManagedStatus = ManagedStatus.Managed;

	            return host;

	        }

        /// <summary>
        /// Fills an existing model in place and returns it. ManagedStatus and any fields not listed
        /// are left untouched, so a caller refreshing a known host keeps its own status. A host is
        /// always reported as powered on with a running OS.
        /// </summary>
        internal static Machine ToMachine (LibvirtNode kvmhost, Machine model)
	        {

	            model.Type = MachineType.PARTITION_VMHOST;
	            model.Name = kvmhost.Name;
	            model.Uuid = kvmhost.Uuid;
	            model.ProductName = (kvmhost.ProductName!=null)? kvmhost.ProductName : HOST_PRODUCT_NAME;
	            model.PowerStatus = PowerStatus.On;
	            model.OperatingSystemStatus = OperatingSystemStatus.Running;

	            Logger.TraceAll.Log("Name:{0} UUID:{1} ProductName:{2}",model.Name, model.Uuid, model.ProductName);

	            return model;

	        }

        /// <summary>
        /// Builds a VM machine whose power and OS state come straight from the domain; Location and
        /// Path come from the system disk.
        /// </summary>
        internal static Machine ToMachine(LibvirtDomain vm)
	        {

	            Machine machine = new Machine();

	            machine.Uuid = vm.Uuid;
	            machine.Type = MachineType.PARTITION_VM;
	            machine.Name = vm.Name;
	            machine.ProductName = VM_PRODUCT_NAME;

	            machine.PowerStatus = vm.PowerStatus;
	            machine.OperatingSystemStatus = vm.OperatingSystemStatus;
	            machine.ManagedStatus = ManagedStatus.Managed;

	            LibvirtVDisk systemDisk = vm.GetSystemDisk();
	            // With no system disk, both Location and Path are empty strings.
	            if (systemDisk == null)
	            {
	                machine.Location = string.Empty;
	                machine.Path = string.Empty;
	            }
	            else
	            {
	                // A system disk with no volumes sets Path but leaves Location at whatever a
	                // new Machine holds. GetLocation applies the same first-volume rule and
	                // returns empty in that case.
	                if ((systemDisk.VolumeList != null) && (systemDisk.VolumeList.Count > 0))
	                {
	                    machine.Location = systemDisk.VolumeList[0].PoolName;
	                }
	                machine.Path = systemDisk.Path;
	            }
                Logger.TraceAll.Log("VM: {0}({1}) power:{2} os:{3}", machine.Uuid, machine.Name, machine.PowerStatus, machine.OperatingSystemStatus);

	            return machine;
	        }
        #endregion

        #region PartsGroup

        /// <summary>
        /// Copies the host CPU topology from the node, casting the counts to int.
        /// </summary>
        internal static PartsGroup ToPartsGroup(LibvirtNode host)
	        {
	            PartsGroup group = GetPartsGroup();

	            group.CpuSockets = (int)host.CpuSockets;
	            group.CpuThreads = (int)host.CpuThreads;
	            group.CpuCores = (int)host.CpuCores;
	            group.LogicalCpus = (int)host.CpuNum;

	            return group;
	        }

        /// <summary>
        /// A VM exposes only its vCPU count, which fills both threads and logical CPUs; cores are
        /// set to 0 and sockets are not set.
        /// </summary>
        internal static PartsGroup ToPartsGroup(LibvirtDomain vm)
	        {
	            PartsGroup group = GetPartsGroup();

	            group.CpuThreads = (int)vm.CpuNum;
	            group.CpuCores = 0;
	            group.LogicalCpus = (int)vm.CpuNum;

	            return group;
	        }

        /// <summary>
        /// Shared base for both groups: a fixed name, an empty Uuid, CPU type and registered
        /// status.
        /// </summary>
        private static PartsGroup GetPartsGroup()
	        {
	            return new PartsGroup()
	            {
	                Name = "PartsGroup",
	                Uuid = Guid.Empty,
	                Type = PartsGroupType.CPU,
	                ManagedStatus = ManagedStatus.Registered
	            };
	        }

        #endregion

        #region CPU

        /// <summary>
        /// Describes one physical CPU by index; for example, index 2 gives the name "cpu2". The
        /// connection is queried once per index for each of frequency, signature and version.
        /// </summary>
        internal static Parts ToPartsCpu(KvmConnection connection,uint cpuIndex)
	        {
	            Parts cpu = GetNewCPU();

	            cpu.Name = "cpu" + cpuIndex;
	            cpu.Spec = connection.GetCpuFrequency(cpuIndex);
	            cpu.Version = connection.GetCpuSignature(cpuIndex);
	            cpu.Product = connection.GetCpuVersion(cpuIndex);

                Logger.TraceAll.Log("CPU({0}) {1} version:{2} product:{3}", cpuIndex, cpu.Spec, cpu.Version, cpu.Product);

	            return cpu;
	        }

        /// <summary>
        /// Summarises all vCPUs of a domain as one part, with Quantity carrying the count and Spec
        /// set to 0.
        /// </summary>
        internal static Parts ToPartsCpu(LibvirtDomain vm)
	        {
	            Parts cpu = GetNewCPU();
	            cpu.Name = "VirtualCPU";
	            cpu.Product = "KVM Virtual CPU";
	            cpu.Spec = 0;
	            cpu.Quantity = (int)vm.CpuNum;
	            cpu.Location = "0";
	            // A share of 0 is shown as an empty string instead of a converted number;
	            // otherwise a share of 2048, for example, becomes "2000".
	            cpu.ShareValue = ((vm.CpuShare!=0) ? ToPartsCpuShare(vm.CpuShare).ToString() : string.Empty);

	            cpu.Limit = ToPartsCpuLimit(vm.Period, vm.Quota, vm.CpuRatedFrequency);

                Logger.TraceAll.Log("{0} Share:{1} Limit:{2}",cpu.Quantity, cpu.ShareValue, cpu.Limit);
    
	            return cpu;
	        }

        private static Parts GetNewCPU()
	        {
	            return new Parts()
	            {
	                Type = PartsType.CPU,
	                ManagedStatus = ManagedStatus.Registered
	            };
	        }


        #endregion

        #region CPU Share

        /// <summary>
        /// Convert soapCPU Share to kvm CPU Share value
        /// </summary>
        /// <param name="partsShare"></param>
        /// <returns></returns>
        internal static ulong ToKvmCpuShare(int partsShare)
	        {
	            // Scales the model's share to libvirt units by 1024/1000 with integer division;
	            // for example, 1000 becomes 1024 and 500 becomes 512.
	            return (ulong)((partsShare * 1024) / 1000);
	        }

        /// <summary>
        /// Convert kmv CPU Share value to soap CPU Share
        /// </summary>
        /// <param name="kvmCpuShare"></param>
        /// <returns></returns>
        internal static int ToPartsCpuShare(ulong kvmCpuShare)
	        {
	            // Inverse of ToKvmCpuShare. Both directions truncate, so 1 maps to 1 and back to
	            // 0, while multiples of 125 survive the round trip (125 → 128 → 125).
	            return (int)((kvmCpuShare * 1000) / 1024);
	        }

        #endregion
        #region Limit

        /// <summary>
        /// Turns the domain's period and quota into a frequency-scaled limit: limit = round(quota ×
        /// cpuFrequency / period). For example, period 100000, quota 50000 and frequency 2000 give
        /// 1000, which is half of the rated frequency.
        /// </summary>
        internal static int ToPartsCpuLimit(uint period, long quota, uint cpuFrequency)
	        {
	            Logger.TraceAll.Log("period:{0} quota:{1} cpuFrequency:{2}", period, quota, cpuFrequency);

	            // A zero or negative quota yields a limit of 0.
	            if (quota <= 0)
	            {
	                return 0;
	            }
	            // A zero period falls back to LibvirtWrapperBase.CPU_PERIOD_DEFAULT, so the
	            // division below never divides by zero.
	            if (period == 0)
	            {
	                period = LibvirtWrapperBase.CPU_PERIOD_DEFAULT;
	            }

	            // The product is computed in double so quota × frequency cannot overflow before
	            // the division. Results above int.MaxValue are clamped with a warning.
	            double d = Math.Round((double)quota * cpuFrequency / period);
	            if (d > int.MaxValue)
	            {
	                Logger.Warning.Log("Calculated limit is larger than int value. ({0})", d);
	                return int.MaxValue;
	            }

	            int limit = (int)d;
	            return limit;
	        }

        /// <summary>
        /// Inverse of ToPartsCpuLimit: quota = limit × period / cpuFrequency, truncated; for
        /// example, limit 1000, period 100000 and frequency 2000 give 50000. A zero frequency
        /// returns 0 with a warning instead of dividing by zero, and a zero period uses the same
        /// default as the read side.
        /// </summary>
        internal static long ToCpuQuota(int limit, uint cpuFrequency, uint period)
	        {
	            if (cpuFrequency == 0)
	            {
	                Logger.Warning.Log("CPU Frequency 0 is specified. Returning 0.");
	                return 0;
	            }
	            if (period == 0)
	            {
	                period = LibvirtWrapperBase.CPU_PERIOD_DEFAULT;
	            }

	            // In C#, int times uint is evaluated as long, so the product of limit and period
	            // is not computed in 32 bits.
	            return limit * period / cpuFrequency;
	        }

        #endregion

        #region Memory

        /// <summary>
        /// Divides the host memory by 1024 and uses the result for both Spec and Quantity; for
        /// example, 8388608 gives 8192. The VM overload does the same with MaxMemory and logs the
        /// result as MB.
        /// </summary>
        internal static Parts ToPartsMemory(LibvirtNode host)
	        {
	            Parts memory = new Parts()
	            {
	                Name = "memory",
	                Type = PartsType.Memory,
	                Spec = (int)(host.Memory / 1024),
	                Quantity = (int)(host.Memory / 1024),
	                ManagedStatus = ManagedStatus.Registered
	            };
	            return memory;
	        }

        internal static Parts ToPartsMemory(LibvirtDomain vm)
	        {
	            Parts memory = new Parts();
	            memory.Name = "memory";
	            memory.Type = PartsType.Memory;
	            memory.Spec = (int)(vm.MaxMemory / 1024);
	            memory.Quantity = (int)(vm.MaxMemory / 1024);
	            memory.ManagedStatus = ManagedStatus.Registered;
                Logger.TraceAll.Log("{0}MB",memory.Quantity);
	            return memory;
	        }

        /// <summary>
        /// Multiplies VirtualQuantity by 1024 and throws OperationException when the result exceeds
        /// uint.MaxValue. The 4194303 in the message is the largest quantity that passes, since
        /// 4194304 × 1024 is one more than uint.MaxValue.
        /// </summary>
        internal static uint ToMemoryKB(ResourceAllocationBase profile)
	        {
	            long value = profile.VirtualQuantity * 1024;
	            if (value > uint.MaxValue)
	            {
	                throw new OperationException(string.Format(Resources.MSG_INVALID_MEMORY, profile.VirtualQuantity, 4194303u));
	            }
	            return (uint)value;
	        }

        #endregion

        #region NIC

        /// <summary>
        /// A host NIC uses its interface name and address; the index only sets Location.
        /// </summary>
        internal static Parts ToPartsNic(int index, LibvirtNodeDevice nic)
	        {
	            Parts device = GetBaseNIC(index);
	            device.Name = nic.Iface;
	            device.Address = nic.Address;
	            return device;
	        }

        /// <summary>
        /// A VM NIC is named from its model and index, for example "virtio-1". A non-empty port
        /// group takes priority over the network name for ConnectedDevice, and a NIC whose IsDown
        /// is true is marked disabled.
        /// </summary>
        internal static Parts ToPartsNic(int index, LibvirtVNic nic)
	        {
	            Parts device = GetBaseNIC(index);
	            device.Name = nic.Model + "-" + index;
	            device.Address = nic.Address;
	            if (String.IsNullOrEmpty(nic.PortGroup))
	            {
	                device.ConnectedDevice = nic.Network;
	            }
	            else
	            {
	                device.ConnectedDevice = nic.PortGroup;
	            }
	            device.Disabled = nic.IsDown;
	            return device;
	        }

        /// <summary>
        /// The index is stored as the string Location, which is how the NIC overloads tell NICs
        /// apart.
        /// </summary>
        private static Parts GetBaseNIC(int index)
	        {
	            return new Parts()
	            {
	                Type = PartsType.NIC,
	                Location = index.ToString(),
	                ManagedStatus = ManagedStatus.Registered
	            };
	        }

        #endregion

        #region Traffic Shaping

        /// <summary>
        /// Multiplies average and peak by 1000 × 8 and burst by 1024; for example, average 125
        /// becomes 1000000 and burst 64 becomes 65536. The 1000L literal makes the multiplication
        /// long before it can wrap.
        /// </summary>
        internal static TrafficShapingPolicy ToTrafficShapingPolicy(Bandwidth b, TrafficShapingType type)
	        {
	            TrafficShapingPolicy policy = new TrafficShapingPolicy();
	            policy.Type = type;
	            policy.AverageBandwidth = b.average * 1000L * 8;
	            policy.PeakBandwidth = b.peak * 1000L * 8;
	            policy.BurstSize = b.burst * 1024L;

                Logger.TraceAll.Log("{0}", b);
	            return policy;
	        }

        /// <summary>
        /// Reverses the scaling with integer division, so any remainder below 8000 is dropped; for
        /// example, 1000100 gives 125. Any type other than In is mapped to the Out direction.
        /// </summary>
        internal static Bandwidth ToBandwidth(TrafficShapingPolicy policy)
	        {
	            return new Bandwidth(
	                (uint)(policy.AverageBandwidth / (1000 * 8)),
	                (uint)(policy.PeakBandwidth / (1000 * 8)),
	                (uint)(policy.BurstSize / 1024),
	                policy.Type == TrafficShapingType.In ? Bandwidth.Direction.In : Bandwidth.Direction.Out
	            );
	        }

        /// <summary>
        /// Converts the policy the same way ToBandwidth does before comparing, so policies that
        /// differ only in a truncated remainder count as equal. A null on either side gives false,
        /// and a policy type other than In or Out never matches a direction.
        /// </summary>
        internal static bool Equals(TrafficShapingPolicy policy, Bandwidth bandwidth)
	        {
	            if (policy == null || bandwidth == null)
	            {
	                return false;
	            }

	            return (uint)(policy.AverageBandwidth / (1000 * 8)) == bandwidth.average &&
	                   (uint)(policy.PeakBandwidth / (1000 * 8)) == bandwidth.peak &&
	                   (uint)(policy.BurstSize / 1024) == bandwidth.burst &&
	                   ((policy.Type == TrafficShapingType.In && bandwidth.direction == Bandwidth.Direction.In) || (policy.Type == TrafficShapingType.Out && bandwidth.direction == Bandwidth.Direction.Out));
	        }

        #endregion

        #region HBA

        /// <summary>
        /// Pool-based HBA, controller and volume entries are named from the pool name plus a fixed
        /// suffix.
        /// </summary>
        internal static Parts ToPartsHba(LibvirtStoragePool storagePool)
        {
            Parts hba = new Parts()
            {
                Name = storagePool.Name + " HBA Model",
                Type = PartsType.HBA,
                ManagedStatus = ManagedStatus.Registered
            };

            return hba;
        }

        /// <summary>
        /// The HBA name reuses ToControllerName, for example "HBA_scsi0", so it lines up with the
        /// controller built by ToDiskController for the same disk.
        /// </summary>
        internal static Parts ToPartsHba(LibvirtVDisk disk)
	        {
	            Parts hba = new Parts()
	            {
	                Name = "HBA_" + ToControllerName(disk),
	                Type = PartsType.HBA,
	                ManagedStatus = ManagedStatus.Registered
	            };

	            return hba;
	        }

        internal static DiskController ToDiskController(LibvirtStoragePool storagePool)
        {
            DiskController controller = new DiskController()
            {
                Name = storagePool.Name + " Disk Controller Model"
            };

            return controller;
        }

        internal static DiskController ToDiskController(LibvirtVDisk disk)
	        {
	            DiskController controller = new DiskController();

	            // Bus names are compared case-sensitively; any other bus gives Unknown.
	            if (disk.BusType.Equals("ide"))
	            {
	                controller.Type = ControllerType.IDE;
	            }
	            else if (disk.BusType.Equals("virtio"))
	            {
	                controller.Type = ControllerType.virtio;
	            }
	            else if (disk.BusType.Equals("scsi"))
	            {
	                controller.Type = ControllerType.SCSI;
	            }
	            else
	            {
	                controller.Type = ControllerType.Unknown;
	            }

	            controller.Name = ToControllerName(disk);
	            controller.Number = 0; //ControllerIDは振れない
	            // SCSI disks take their bus number from the controller index and other disks from
	            // the bus index, the same choice ToControllerName makes.
	            controller.BusNumber = (controller.Type == ControllerType.SCSI) ? disk.ControllerNum : disk.BusNum;

                Logger.TraceAll.Log("{0} {1} {2}", controller.Name, controller.Type, controller.BusNumber);

	            return controller;
	        }

        #endregion

        #region Disk

        /// <summary>
        /// UniqueId is set only for "dir" pools; ToUniqueId returns null for any other pool type.
        /// </summary>
        internal static DiskVolume ToDiskVolume(LibvirtStoragePool storagePool)
        {
            DiskVolume volume = new DiskVolume
            {
                Name = storagePool.Name + " Disk Volume Model",
                Type = DiskVolumeType.DEVICE,
                ManagedStatus = ManagedStatus.Registered,
                UniqueId = ToUniqueId(storagePool)
            };

            return volume;
        }

        /// <summary>
        /// Converts one entry of the disk's volume list, so index must lie within VolumeList. Only
        /// the first volume carries the location as Number; later ones keep the 0 set by the volume
        /// overload.
        /// </summary>
        internal static DiskVolume ToDiskVolume (int location, LibvirtVDisk disk, int index)
	        {
                DiskVolume volume = ToDiskVolume(disk.VolumeList[index]);

	            if (index == 0)
	            {
	                volume.Number = location;	//LUNの値を表示する
	            }
	            return volume;
	        }
	        
        /// <summary>
        /// Names the entry after the volume path and reports it as a partition numbered 0.
        /// </summary>
        internal static DiskVolume ToDiskVolume(LibvirtStorageVolume volume)
        {
            DiskVolume diskVolume = new DiskVolume()
            {
                Name = volume.Path,
                Type = DiskVolumeType.PARTITION,
                ManagedStatus = ManagedStatus.Registered,
                Number = 0
            };
            return diskVolume;
        }

        /// <summary>
        /// Names the volume from the device type and device name; for example, a DeviceType of
        /// cdrom and a DeviceName of hdc give "cdrom-hdc". The location is used as Number.
        /// </summary>
        internal static DiskVolume ToDiskVolume(int location, LibvirtVDisk disk)
	        {	        
                DiskVolume volume = new DiskVolume
                {
                    Name = disk.DeviceType + "-" + disk.DeviceName,
                    ManagedStatus = ManagedStatus.Registered,
                    Number = location,
                    Type = DiskVolumeType.Device
                };

	            return volume;
	        }

        /// <summary>
        /// The LUN comes from the unit number on IDE and SCSI and from the slot number on virtio;
        /// any other bus returns 0.
        /// </summary>
        internal static int ToLun (LibvirtVDisk disk)
	        {
	            if (disk.BusType.Equals("ide") || disk.BusType.Equals("scsi"))
	            {
	                return disk.UnitNum;
	            }
	            else if (disk.BusType.Equals("virtio"))
	            {
	                return disk.SlotNum;
	            }
	            return 0;
	        }

        /// <summary>
        /// Builds a name such as "scsi0" from ControllerNum for SCSI, and names such as "ide1" or
        /// "virtio0" from BusNum otherwise.
        /// </summary>
        internal static string ToControllerName(LibvirtVDisk disk)
	        {
	            if (disk.BusType.Equals("scsi"))
	            {
	                return string.Format("{0}{1}", disk.BusType, disk.ControllerNum);
	            }
	            else
	            {
	                return string.Format("{0}{1}", disk.BusType, disk.BusNum);
	            }
	        }

        #endregion

        #region DiskPartition

        /// <summary>
        /// Describes a storage pool as a directory partition. Size and Usage convert bytes to MiB
        /// by dividing by 1024 twice; for example, 10737418240 gives 10240. A pool named "default"
        /// gets the DEFAULT flag as well as DIR.
        /// </summary>
        internal static DiskPartition ToDiskPartition(LibvirtNode kvmhost, LibvirtStoragePool storagePool)
	        {
	            DiskPartition partition = new DiskPartition();
	            partition.Name = storagePool.Name;
	            partition.FileSystem = FileSystemType.DIR;
	            partition.Type |= DiskType.DIR;
	            if (storagePool.Name.Equals("default"))
	            {
	                partition.Type |= DiskType.DEFAULT;
	            }
	            partition.Size = (int)(storagePool.Capacity / 1024 / 1024);
	            partition.Usage = (int)(storagePool.Allocation / 1024 / 1024);
	            // Only pools with a source name get a remote host name and mount point; for other
	            // pools both stay unset.
	            if (!String.IsNullOrEmpty(storagePool.SourceName))
	            {
	                partition.RemoteHostName = storagePool.SourceName;   //NFS Server
	                partition.MountPoint = storagePool.SourcePath;      //NFS mounted dir
	            }

	            partition.IsoAvailable = storagePool.IsIsoAvailable();
	            partition.VmAvailable = storagePool.IsVmAvailable();

	            return partition;
	        }

        /// <summary>
        /// Adds SYSTEM or APPLICATION to the flags from the volume overload, depending on IsSystem;
        /// index must be valid in VolumeList.
        /// </summary>
        internal static DiskPartition ToDiskPartition(LibvirtVDisk disk, int index)
	        {
	            DiskPartition partition = ToDiskPartition(disk.VolumeList[index]);
	            if (disk.IsSystem)
	            {
	                partition.Type |= DiskType.SYSTEM;
	            }
	            else
	            {
	                partition.Type |= DiskType.APPLICATION;
	            }
	            return partition;
	        }

        /// <summary>
        /// ISO volumes keep the default Type, while all other volumes get the flags from
        /// ToDiskType. A volume with a backing store reports Size -1, but its Usage still comes
        /// from its allocation.
        /// </summary>
        internal static DiskPartition ToDiskPartition(LibvirtStorageVolume volume)
	        {
	            DiskPartition partition = new DiskPartition();
	            partition.FileSystem = ToFileSystemType(volume);
	            if(partition.FileSystem != FileSystemType.ISO_9660){
                    partition.Type = ToDiskType(volume);
	            }
                if (volume.BackingStore != null)
                {
                    partition.Size = -1;
                }
                else
                {
                    partition.Size = (int)(volume.Capacity / 1024 / 1024);
                }
	            partition.Name = volume.Path;
	            partition.Usage = (int)(volume.Allocation / 1024 / 1024);

	            return partition;
	        }

        /// <summary>
        /// Recognises only raw, vmdk and iso. A null format counts as RAW, and every other format,
        /// qcow2 included, gives UNKNOWN.
        /// </summary>
        internal static FileSystemType ToFileSystemType (LibvirtStorageVolume volume)
	        {
	            if (volume.FormatType == null)
	            {
	                return FileSystemType.RAW;
	            }

	            switch (volume.FormatType)
	            {
	                case "raw":
	                    return FileSystemType.RAW;
	                case "vmdk":
	                    return FileSystemType.VMDK;
	                case "iso":
	                    return FileSystemType.ISO_9660;
	            }

	            return FileSystemType.UNKNOWN;
	        }

        /// <summary>
        /// Combines a provisioning flag with a format flag. A backing store is checked first;
        /// otherwise equal capacity and allocation mean a fixed disk, and anything else is thin.
        /// For example, a qcow2 volume with a backing store yields DIFFERENCING_DISK | QCOW2.
        /// </summary>
        internal static DiskType ToDiskType (LibvirtStorageVolume volume)
	        {
	            DiskType type;

	            if (volume.BackingStore != null)
	            {
	                type = DiskType.DIFFERENCING_DISK;
	            }
                else if (volume.Capacity == volume.Allocation)
                {
                    type = DiskType.FIXED_DISK;
                }
                else
                {
                    type = DiskType.THIN_PROVISIONING_DISK;
                }

	            // With no format, a volume in a "logical" pool adds LVM; in any other pool only
	            // the provisioning flag is returned.
	            if (volume.FormatType == null)
	            {
	                if (volume.PoolType.Equals("logical"))
	                {
	                    return type | DiskType.LVM;
	                }

                    return type;
	            }
                switch (volume.FormatType)
                {
                    case "raw":
                        return type | DiskType.RAW;
                    case "qcow":
                        return type | DiskType.QCOW;
                    case "qcow2":
                        return type | DiskType.QCOW2;
                    case "vmdk":
                        return type | DiskType.VMDK;
                }

                // An unlisted format is logged and returned with only the provisioning flag.
                Logger.Warning.Log("Unsupported format:{0}", volume.FormatType);

	            return type;
	        }
        #endregion

        #region DatastoreFile

        /// <summary>
        /// Uses the same rule as ToMachine: the pool of the system disk's first volume, or empty
        /// when there is no system disk or it has no volumes.
        /// </summary>
        internal static string GetLocation(LibvirtDomain vm)
	        {
                LibvirtVDisk systemDisk = vm.GetSystemDisk();
                if ((systemDisk != null) && (systemDisk.VolumeList != null) && (systemDisk.VolumeList.Count > 0))
                {
                    return systemDisk.VolumeList[0].PoolName;
                }

                return string.Empty;
	        }
        
        const String VFD_EXTENSION = ".vfd";
        const String IMG_EXTENSION = ".img";

        /// <summary>
        /// Copies the path, sizes and times, then picks a type; the type stays Unknown when the
        /// pool type is missing.
        /// </summary>
        internal static DatastoreFile ToDatastoreFile(LibvirtStorageVolume vol)
	        {
	            DatastoreFile file = new DatastoreFile();
                
	            file.Name = vol.Path;
	            file.Size = (long)vol.Capacity;
	            file.ActualSize = (long)vol.Allocation;
	            file.LastAccessTime = vol.ATime;
	            file.LastUpdateTime = vol.MTime;
                file.Type = DatastoreFileType.Unknown;

                if (String.IsNullOrEmpty(vol.PoolType))
                {
                    return file;
                }

                // Without a format, only volumes in a "logical" pool count as disk files.
                if (String.IsNullOrEmpty(vol.FormatType))
                {
                    if (vol.PoolType.Equals("logical"))
                    {
                        file.Type = DatastoreFileType.DiskFile;
                    }
                    return file;
                }
    
	            switch (vol.FormatType)
	            {
	                case "qcow2":
	                case "qcow":
	                case "vmdk":
	                    file.Type = DatastoreFileType.DiskFile;
	                    break;
	                // Raw files are classified by extension after lowercasing the path, so
	                // "DISK.IMG" is a disk file and "boot.vfd" is a floppy file. Any other raw
	                // file is Normal.
	                case "raw":
	                    if (vol.Path.ToLower().EndsWith(IMG_EXTENSION))
	                    {
	                        file.Type = DatastoreFileType.DiskFile;
	                    }
	                    else if (vol.Path.ToLower().EndsWith(VFD_EXTENSION))
	                    {
	                        file.Type = DatastoreFileType.FloppyFile;
	                    }
	                    else
	                    {
	                        file.Type = DatastoreFileType.Normal;
	                    }
	                    break;
	                case "iso":
	                    file.Type = DatastoreFileType.IsoFile;
	                    break;
	                case "dir":
	                    file.Type = DatastoreFileType.Directory;
	                    break;
	                default:
	                    file.Type = DatastoreFileType.Unknown;
	                    break;
	            }
	            return file;
	        }

        #endregion

        #region StorageResource

        #region uniqueid
        /// <summary>
        /// Both overloads return null for a null argument; otherwise they defer to the private rule
        /// below.
        /// </summary>
        internal static string ToUniqueId(LibvirtStoragePool pool)
	        {
	            return (pool == null)?null:ToUniqueId(pool.Type, pool.Uuid);
	        }
        internal static string ToUniqueId(LibvirtStorageVolume volume)
	        {
	            return (volume == null)? null:ToUniqueId(volume.PoolType, volume.PoolUuid);
	        }
        /// <summary>
        /// Only directory pools get an id, which is the pool UUID; any other or null pool type
        /// gives null.
        /// </summary>
        private static string ToUniqueId(string poolType, string poolUuid)
	        {
	            if (poolType != null && poolType.Equals("dir"))
	            {
	                return poolUuid;
	            }
	            return null;
	        }
        #endregion
        #endregion

        #region Time/string
        /// <summary>
        /// Reads the string as seconds since the Unix epoch, in UTC. Any fractional part from the
        /// first dot onward is cut off first, so "90.75" becomes 90 seconds after the epoch. Null
        /// or unparsable input returns DateTime.MinValue instead of throwing.
        /// </summary>
        internal static DateTime UnixToDateTime(string time)
	        {
	            if (time == null)
	            {
	                return DateTime.MinValue;
	            }
	            try
	            {
	                int j = time.IndexOf('.');
	                if (j != -1)
	                {
	                    time = time.Substring(0, j);
	                }

	                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	                dt = dt.AddSeconds(Double.Parse(time));
	                return dt;
	            }
	            catch (Exception)
	            {
	                return DateTime.MinValue;
	            }
	        }
        #endregion

        #region Create VDisk

        /// <summary>
        /// Builds a libvirt disk from a storage profile for IDE, SCSI or virtio. For IDE and SCSI,
        /// the profile's bus number is passed in different constructor positions. Any other
        /// controller type returns null, which callers must check.
        /// </summary>
        internal static LibvirtVDisk ToVDisk(StorageProfile sp)
	        {
	            LibvirtVDisk disk = null;
	            if (sp.ControllerType == ControllerType.IDE)
	            {	                
	                disk = new LibvirtVDisk("ide", 0, sp.BusNumber, 0, sp.Position);
	            }
	            else if (sp.ControllerType == ControllerType.SCSI)
	            {
	                disk = new LibvirtVDisk("scsi", sp.BusNumber, 0, 0, sp.Position);
	            }
	            else if (sp.ControllerType == ControllerType.virtio)
	            {
	                disk = new LibvirtVDisk(sp.Position);
	            }	            
	            return disk;
	        }

        /// <summary>
        /// The profile size is in MiB, and the cast to ulong comes before the multiplications; for
        /// example, 10 becomes 10485760 bytes.
        /// </summary>
        internal static ulong ToCapacity(StorageProfile s)
	        {
	            return (ulong)s.Size * 1024 * 1024;
	        }
        /// <summary>
        /// Only profiles with the FIXED_DISK flag allocate their full capacity; all others request
        /// 0 bytes.
        /// </summary>
        internal static ulong ToAlllocation (StorageProfile s)
	        {
	            if ((s.DiskType & DiskType.FIXED_DISK) == DiskType.FIXED_DISK)
	            {
	                return ToCapacity(s);
	            }
	            return 0;
	        }

        #endregion

        #region Device

        /// <summary>
        /// Virtual networks keep their libvirt UUID as the device id.
        /// </summary>
        internal static NetworkDevice ToNetworkDevice(LibvirtNetwork vs)
	        {
	            return new NetworkDevice()
	            {
                    Name = vs.Name,
                    Type = NetworkDeviceType.VIRTUAL_BRIDGE,
                    ModelName = "KVM Virtual Switch " + vs.Name,
                    FunctionType = FunctionType.None,
                    ManagedStatus = ManagedStatus.Registered,
                    Uuid = vs.Uuid
	            };
	        }

        /// <summary>
        /// The id is derived from the interface name with CreateGuidFromString, so the same name
        /// gives the same id on every call.
        /// </summary>
        internal static NetworkDevice ToNetworkDevice(LibvirtInterface iface)
        {
            return new NetworkDevice()
            {
                Name = iface.Name,
                Type = NetworkDeviceType.VIRTUAL_BRIDGE,
                ModelName = "KVM Shared Physical Device " + iface.Name,
                FunctionType = FunctionType.None,
                ManagedStatus = ManagedStatus.Registered,
                Uuid = CreateGuidFromString(iface.Name),
                ConnectedAddress = iface.ConnectedMac
            };
        }

        /// <summary>
        /// Hashes the ASCII bytes of the string with MD5 and uses the 16-byte digest directly as a
        /// Guid. Any exception, such as one from a null string, yields Guid.Empty.
        /// </summary>
        private static Guid CreateGuidFromString(string s)
        {
            MD5 hash = new MD5CryptoServiceProvider();
            try
            {
                byte[] bbb = System.Text.Encoding.ASCII.GetBytes(s);
                byte[] gg = hash.ComputeHash(bbb);

                return new Guid(gg);
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }


        #endregion

        #region DeviceVlan
        /// <summary>
        /// Networks and port groups report VLAN id 0 without VLAN configuration.
        /// </summary>
        internal static DeviceVlan ToDeviceVlan(LibvirtNetwork vlan)
	        {
                return new DeviceVlan()
                {
                    Name = vlan.Name,
                    VlanId = 0,
                    Type = VlanType.WithoutVlanConfig,
                    PortGroupType = NetworkType.Normal,
                    ManagedStatus = ManagedStatus.Registered
                };

	        }
        internal static DeviceVlan ToDeviceVlan(LibvirtPortGroup portgroup)
	        {
                return new DeviceVlan()
                {
                    Name = portgroup.Name,
                    VlanId = 0,
                    Type = VlanType.WithoutVlanConfig,
                    PortGroupType = NetworkType.Normal,
                    ManagedStatus = ManagedStatus.Registered
                };
	        }

        /// <summary>
        /// Interfaces take their VLAN id from GetVlan and are marked TagVlan only when IsVlanBridge
        /// is true.
        /// </summary>
        internal static DeviceVlan ToDeviceVlan(LibvirtInterface vlan)
	        {
	            DeviceVlan deviceVlan = new DeviceVlan();

	            deviceVlan.Name = vlan.Name;
	            deviceVlan.VlanId = vlan.GetVlan();
	            deviceVlan.Type = vlan.IsVlanBridge() ? VlanType.TagVlan:VlanType.WithoutVlanConfig;
	            deviceVlan.PortGroupType = NetworkType.Normal;
	            deviceVlan.ManagedStatus = ManagedStatus.Registered;

                Logger.TraceAll.Log("VLAN:{0} {1}", deviceVlan.Name, deviceVlan.VlanId);

	            return deviceVlan;

	        }
        #endregion

        #region InstalledSoftware

        /// <summary>
        /// Both overloads return an OS entry with an empty name and version, whatever the argument.
        /// </summary>
        internal static InstalledSoftware ToInstalledSoftware(KvmConnection machine)
	        {
	            return new InstalledSoftware()
	            {
	                Name = String.Empty,
	                Version = String.Empty,
	                Type = SoftwareType.OS
	            };
	        }

        internal static InstalledSoftware ToInstalledSoftware(LibvirtDomain machine)
	        {
	            return new InstalledSoftware()
	            {
	                Name = String.Empty,
	                Version = String.Empty,
	                Type = SoftwareType.OS
	            };
	        }
        #endregion

        #region MachineConfiguration
        internal const string DOMAIN_CONFIGURATION = "DomainConfiguration";

        /// <summary>
        /// Stores the domain XML unchanged under the fixed name DOMAIN_CONFIGURATION.
        /// </summary>
        internal static MachineConfiguration ToMachineConfiguration(LibvirtDomain machine)
	        {
	            return new MachineConfiguration()
	            {
	                Name = DOMAIN_CONFIGURATION,
	                Data = machine.Xml,
	                Type = MachineConfigrationType.OS
	            };
	        }

        #endregion

    }
}
