/*
 * Maps Hyper-V host, virtual machine, disk, network, service and WMI data into the provider's
 * model objects, and turns a few model values back into Hyper-V settings. Every member is static
 * and no field changes after initialization, so calls need no particular order. The CPU and memory
 * conversions scale against host data reached through a HyperVScope: ProcessorData, MemoryData and
 * MaxClockSpeed. The paired methods invert each other's scaling and use 0 or -1 to mean unset or
 * unlimited, so a value read out and written back keeps its meaning. Local machine paths are built
 * as "[instance] path", and GetReallyPath strips that prefix again.
 */
using Logger = ZenvoNor.Provider.VM.HyperV.Logger;

namespace ZenvoNor.Provider.VM.HyperV
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.IO;

    /// <summary>Convert the Instance to TALTANOR Model.</summary>
    internal class Converter
    {
        internal static readonly string MANAGER_PRODUCT_NAME = "Hyper-V Management";

        internal static readonly string MANAGER_PRODUCT_VERSION = "2.5.2";

        internal static readonly string CLUSTER_MANAGER_PRODUCT_NAME = "Hyper-V Cluster";

        internal static readonly string HOST_PRODUCT_NAME = "Microsoft Hyper-V";

        /// <summary>
        /// Added to a nonzero raw-device-mapping size in ToDiskPartition(HyperVScope, VolumeInfo)
        /// before that size is converted to int.
        /// </summary>
        internal const ulong DISK_SIZE_ADJUST_UNIT = 8;
        /// <summary>
        /// Fills an existing manager in place as a connected, managed cluster manager. The caller
        /// supplies the version string, because nothing is read from a scope here.
        /// </summary>
        internal static void SetClusterManager(Manager ClusterManager, string ClusterVersion)
        {
            ClusterManager.Type = ManagerType.HyperVCluster;
            ClusterManager.ProductName = Converter.CLUSTER_MANAGER_PRODUCT_NAME;
            ClusterManager.Version = ClusterVersion;
            ClusterManager.ManagedStatus = ManagedStatus.Managed;
            ClusterManager.ConnectionStatus = ConnectionStatus.Connected;
        }

        /// <summary>
        /// Fills an existing manager in place as a connected, managed standalone host. The version
        /// is taken from the host operating system version held by the scope.
        /// </summary>
        internal static void SetHostManager(Manager HostManager, HyperVScope scope)
        {
            HostManager.Type = ManagerType.HyperV;
            HostManager.ProductName = Converter.HOST_PRODUCT_NAME;
            HostManager.Version = scope.OSVersion;
            HostManager.ManagedStatus = ManagedStatus.Managed;
            HostManager.ConnectionStatus = ConnectionStatus.Connected;
        }

        /// <summary>
        /// Builds a host manager and sets RefreshAllTarget, so consumers of the model refresh every
        /// target under this manager.
        /// </summary>
        internal static Manager ToManager(HyperVScope scope, string HostnameInManager)
        {
            Manager manager = new Manager();
            manager.HostName = HostnameInManager;
            Converter.SetHostManager(manager, scope);
            
            manager.RefreshAllTarget = true;
            return manager;
        }

        /// <summary>
        /// Host machine entry marked Ignored, so it is reported but not treated as a managed
        /// machine.
        /// </summary>
        internal static Machine ToMachine(HyperVScope scope)
        {
            Machine machine = Converter.ToMachine(scope, new Machine());
            machine.ManagedStatus = ManagedStatus.Ignored;
            return machine;
        }

        /// <summary>
        /// Fills the caller's model in place and returns that same instance, so other fields
        /// already set on it are kept.
        /// </summary>
        internal static Machine ToMachine(HyperVScope scope, Machine model)
        {
            model.Type = (MachineType.Physical | MachineType.General | MachineType.HyperV);
            model.Name = scope.Hostname;
            model.Uuid = scope.Uuid;
            model.ProductName = scope.ProductName;
            model.PowerStatus = scope.PowerStatus;
            model.OperatingSystemStatus = scope.OperatingSystemStatus;
            return model;
        }

        /// <summary>
        /// Turns a virtual machine into a model machine. Location and Path come from the
        /// configuration file path recorded in the VM's configurations.
        /// </summary>
        internal static Machine ToMachine(HyperVVM vm)
        {
            Machine machine = new Machine();
            machine.Uuid = vm.Uuid;
            machine.Type = MachineType.Virtual | MachineType.General | MachineType.HyperV;
            machine.Name = vm.ElementName;
            // The product name separates generation 2 machines from the others, so generation can
            // be told apart downstream.
            machine.ProductName = vm.IsGeneration2 ?
                "Hyper-V Virtual Machine G2" : "Hyper-V Virtual Machine";
            machine.PowerStatus = vm.PowerStatus;
            machine.OperatingSystemStatus = vm.OperatingSystemStatus;
            machine.ManagedStatus = ManagedStatus.Ignored;
            // Stays empty when no configuration entry carries the configuration file path.
            // GetDataStoreName then resolves the empty path and Path ends up as "[id] ".
            string path = "";
            if (vm.MachineConfigurations.Count > 0)
            {
                // Only the first entry whose Name matches ConfigurationFilePath is used.
                foreach (MachineConfiguration config in vm.MachineConfigurations)
                {
                    if (HyperVWMIBase.ConfigurationFilePath.Equals(config.Name))
                    {
                        path = config.Data;
                        break;
                    }
                }
            }
            string instanceid;
            // Gives the datastore name for Location and, through the out parameter, the instance
            // id used in the bracketed path prefix.
            string storeName = vm.Scope.GetDataStoreName(path, out instanceid);
            machine.Location = storeName;

            // UNC paths such as \\server\share\vm are kept as they are. GetReallyPath also returns
            // them unchanged.
            if (path.StartsWith(@"\\"))
            {
                machine.Path = path;
            }
            else
            {
                // For example, instance id "abc" and path "D:\VMs\a.xml" give "[abc]
                // D:\VMs\a.xml". GetReallyPath recovers "D:\VMs\a.xml" by cutting at the first
                // space.
                machine.Path = string.Format(@"[{0}] {1}", instanceid, path);
            }

            return machine;
        }

        internal static Snapshot ToSnapshot(HyperVVM vm, VMSnapshot snapshot)
        {
            // SpecifyKind only relabels the snapshot time as UTC and does not shift it. ParentId
            // links each snapshot to its VM through vm.Name.
            return new Snapshot
            {
                CreateTime = DateTime.SpecifyKind(snapshot.CreateTime, DateTimeKind.Utc),
                Current = snapshot.Current,
                Description = snapshot.Description,
                Name = snapshot.Name,
                ParentId = vm.Name,
                Path = snapshot.Path,
                SnapshotId = snapshot.InstanceID,
                Type = SnapshotType.RecoveryPoint,
            };
        }

        #region Parts
        #region PartsGroup
        /// <summary>
        /// Host CPU group: sockets come from physical processors, while CpuThreads and LogicalCpus
        /// both come from logical processors.
        /// </summary>
        internal static PartsGroup ToPartsGroup(HyperVScope scope)
        {
            PartsGroup group = Converter.GetPartsGroup();
            group.CpuSockets = scope.CPUNumberOfPhysicalProcessors;
            group.CpuThreads = scope.CPUNumberOfLogicalProcessors;
            group.CpuCores = scope.CPUNumberOfCores;
            group.LogicalCpus = scope.CPUNumberOfLogicalProcessors;
            return group;
        }

        /// <summary>
        /// A VM group only knows its virtual processor count. That count goes into threads and
        /// logical CPUs, cores are reported as 0, and sockets are left unset.
        /// </summary>
        internal static PartsGroup ToPartsGroup(HyperVVM vm)
        {
            PartsGroup group = Converter.GetPartsGroup();
            group.CpuThreads = (int)vm.ProcessorVirtualQuantity;
            group.CpuCores = 0;
            group.LogicalCpus = (int)vm.ProcessorVirtualQuantity;
            return group;
        }

        /// <summary>
        /// Shared base for both CPU groups. Uuid is Guid.Empty because a group has no identity of
        /// its own.
        /// </summary>
        private static PartsGroup GetPartsGroup()
        {
            return new PartsGroup
            {
                Name = "PartsGroup",
                Uuid = Guid.Empty,
                Type = PartsGroupType.Cpu,
                ManagedStatus = ManagedStatus.Managed,
            };
        }
        #endregion

        #region Parts
        #region CPU
        private static Parts GetNewCPU()
        {
            return new Parts
            {
                Type = PartsType.Cpu,
                ManagedStatus = ManagedStatus.Managed,
            };
        }

        /// <summary>
        /// The speed of one virtual CPU is reported as the host's MaxClockSpeed. The share,
        /// reservation and limit are converted from Hyper-V units by the helpers below.
        /// </summary>
        internal static Parts ToPartsCpu(HyperVVM vm)
        {
            Parts parts = Converter.GetNewCPU();
            parts.Name = "VirtualCPU";
            parts.Product = "Hyper-V Virtual CPU";
            parts.Spec = (int)vm.Scope.MaxClockSpeed;
            parts.Quantity = (int)vm.ProcessorVirtualQuantity;
            parts.ShareValue = Converter.CpuShareToTALTANOR(vm.ProcessorWeight).ToString();
            parts.Reservation = Converter.CpuReservationToTALTANOR(vm);
            parts.Limit = Converter.CpuLimitToTALTANOR(vm);
            return parts;
        }

        /// <summary>
        /// Hyper-V memory weight to model share, dividing by 5. For example, 5000 gives 1000 and 7
        /// gives 1, because of integer division.
        /// </summary>
        internal static int MemoryShareToTALTANOR(uint weight, HyperVScope scope)
        {
            // A weight of 0 returns the host's WeightMin unchanged, without dividing it by 5.
            if (weight != 0)
            {
                return (int)(weight / 5);
            }
            return (int)scope.MemoryData.WeightMin;
        }

        /// <summary>
        /// Inverse of MemoryShareToTALTANOR. The multiplication is done in long so that large shares do
        /// not overflow int before the cast.
        /// </summary>
        internal static uint MemoryShareToHyperV(int weight)
        {
            return (uint)(weight * 5L);
        }

        /// <summary>
        /// A model limit of 0 means no limit and becomes the VM's maximum memory limit. Any other
        /// value is passed through as is.
        /// </summary>
        internal static uint MemoryLimitToHyperV(int Limit, HyperVScope scope, HyperVVM hvvm)
        {
            if (Limit == 0)
            {
                return (uint)hvvm.GetMemoryLimitMax();
            }
            return (uint)Limit;
        }

        /// <summary>
        /// A model reservation of 0 becomes the host minimum QuantityMin. ToPartsMemory reports
        /// QuantityMin as 0, so the two keep a round trip.
        /// </summary>
        internal static uint MemoryReservationToHyperV(int Reservation, HyperVScope scope)
        {
            if (Reservation == 0)
            {
                return (uint)scope.MemoryData.QuantityMin;
            }
            return (uint)Reservation;
        }

        /// <summary>
        /// Hyper-V CPU weight to model share, multiplying by 10. For example, 100 gives 1000, and
        /// CpuShareToHyperV turns 1000 back into 100.
        /// </summary>
        internal static int CpuShareToTALTANOR(uint weight)
        {
            return (int)weight * 10;
        }

        /// <summary>
        /// Inverse of CpuShareToTALTANOR, which multiplies by 10. Model 0 maps to the host default.
        /// Values 1 to 9 divide to 0 and are raised to the host minimum. For example, 1000 gives
        /// 100.
        /// </summary>
        internal static uint CpuShareToHyperV(int weight, HyperVScope scope)
        {
            if (weight == 0)
            {
                return scope.ProcessorData.WeightDefault;
            }
            uint d = (uint)(weight / 10);
            if (d == 0)
            {
                return scope.ProcessorData.WeightMin;
            }
            return d;
        }

        /// <summary>
        /// Reservation is a fraction of LimitMax and is scaled to clock units over all virtual
        /// processors. For example, 10000 with 2 vCPUs, 3000 MHz and LimitMax 100000 gives
        /// 10000*2*3000/100000 = 600.
        /// </summary>
        internal static int CpuReservationToTALTANOR(HyperVVM vm)
        {
            // The cast to double comes first, so the product is computed in floating point and
            // cannot overflow integer arithmetic.
            return (int)Math.Round((double)vm.ProcessorReservation * vm.ProcessorVirtualQuantity
                * vm.Scope.MaxClockSpeed / vm.Scope.ProcessorData.LimitMax);
        }

        /// <summary>
        /// A limit equal to LimitMax is reported as 0, the model's "unlimited", and
        /// CPULimitToHyperV maps 0 back to LimitMax.
        /// </summary>
        internal static int CpuLimitToTALTANOR(HyperVVM vm)
        {
            if (vm.ProcessorLimit == vm.Scope.ProcessorData.LimitMax)
            {
                return 0;
            }
            // Same scaling as the reservation. For example, limit 5000 with 2 vCPUs, 3000 MHz and
            // LimitMax 100000 gives 300, which CPULimitToHyperV turns back into 5000.
            int d = (int)Math.Round(vm.ProcessorLimit * (double)vm.ProcessorVirtualQuantity
                * vm.Scope.MaxClockSpeed / vm.Scope.ProcessorData.LimitMax);

            return d;
        }

        /// <summary>
        /// Takes the host limits from the VM's own scope.
        /// </summary>
        internal static ulong CPULimitToHyperV(int limit, HyperVVM vm, ulong ProcessorQuantity)
        {
            return CPULimitToHyperV(limit, vm, vm.Scope, ProcessorQuantity);
        }

        /// <summary>
        /// Inverse of CpuLimitToTALTANOR: 0 maps to LimitMax, the unlimited value. For example, limit
        /// 300 with LimitMax 100000, 2 processors and 3000 gives 300*100000/2/3000 = 5000. Results
        /// above LimitMax are clamped.
        /// </summary>
        internal static ulong CPULimitToHyperV(int limit, HyperVVM vm, HyperVScope scope, ulong ProcessorQuantity)
        {
            // The unlimited case reads LimitMax from vm.Scope, while the computation below uses
            // the scope argument.
            if (limit == 0)
            {
                return vm.Scope.ProcessorData.LimitMax;
            }
            // A ProcessorQuantity of 0 means the quantity is not changing, so the VM's current
            // virtual processor count is used instead.
            if (ProcessorQuantity == 0)
            {
                ProcessorQuantity = vm.ProcessorVirtualQuantity;
            }
            ulong l = (ulong)Math.Round(limit * (double)scope.ProcessorData.LimitMax
                / ProcessorQuantity / scope.MaxClockSpeed);

            // A model limit above what the processors can supply would exceed LimitMax, so it is
            // logged and clamped to LimitMax.
            if (l > scope.ProcessorData.LimitMax)
            {
                Logger.Debug.Log("CPU Limit Reduced from {0} to {1}", l, scope.ProcessorData.LimitMax);
                l = scope.ProcessorData.LimitMax;
            }
            return l;
        }

        /// <summary>
        /// Takes the host limits from the VM's own scope.
        /// </summary>
        internal static ulong CpuReservationToHyperV(int ProcessorReservation, HyperVVM vm, ulong ProcessorQuantity)
        {
            return CpuReservationToHyperV(ProcessorReservation, vm, vm.Scope, ProcessorQuantity);
        }

        /// <summary>
        /// Inverse of CpuReservationToTALTANOR. For example, 600 with 2 processors, 3000 MHz and
        /// LimitMax 100000 gives 600*100000/2/3000 = 10000. Unlike the limit there is no clamp, and
        /// 0 stays 0.
        /// </summary>
        internal static ulong CpuReservationToHyperV(int ProcessorReservation, HyperVVM vm, HyperVScope scope, ulong ProcessorQuantity)
        {
            if (ProcessorQuantity == 0)
            {
                ProcessorQuantity = vm.ProcessorVirtualQuantity;
            }
            return (ulong)Math.Round(ProcessorReservation * (double)scope.ProcessorData.LimitMax
                / ProcessorQuantity / scope.MaxClockSpeed);
        }

        /// <summary>
        /// One entry per host processor, named "cpu" plus the caller's index, for example "cpu0".
        /// All entries share the host clock speed, version and name.
        /// </summary>
        internal static Parts ToPartsCpu(HyperVScope scope, ulong cpuIndex)
        {
            Parts parts = Converter.GetNewCPU();
            parts.Name = "cpu" + cpuIndex.ToString();
            parts.Spec = (int)scope.MaxClockSpeed;
            parts.Version = scope.CPUVersion;
            parts.Product = scope.CPUName;
            return parts;
        }
        #endregion

        /// <summary>
        /// Spec and Quantity both hold MemorySize. Limit, Reservation and ShareValue are filled
        /// only for virtual machines, so host memory leaves them unset.
        /// </summary>
        internal static Parts ToPartsMemory(IHyperVMachine m)
        {
            Parts parts = new Parts();
            parts.Name = "memory";
            parts.Type = PartsType.Memory;
            parts.Spec = m.MemorySize;
            parts.Quantity = m.MemorySize;

            if (m is HyperVVM)
            {
                HyperVVM v = (HyperVVM)m;
                parts.Limit = (int)v.MemoryLimit;
                // Reservation at the host minimum is reported as 0, the model's "unset", matching
                // MemoryReservationToHyperV.
                parts.Reservation = v.MemoryReservation.Equals(v.Scope.MemoryData.QuantityMin) ? 0 : (int)v.MemoryReservation;
                parts.ShareValue = Converter.MemoryShareToTALTANOR(v.MemoryWeight, v.Scope).ToString();
            }

            parts.ManagedStatus = ManagedStatus.Managed;
            return parts;
        }

        #region NIC
        /// <summary>
        /// Legacy adapters are named by their own index. The index argument only sets Location
        /// through GetBaseNIC.
        /// </summary>
        internal static Parts ToPartsNic(int index, EmulatedNIC nic)
        {
            Parts parts = Converter.GetBaseNIC(index);
            parts.Name = "Legacy Network Adapter " + nic.index;
            parts.Address = nic.address;
            parts.ConnectedDevice = Converter.NetworkNameToModel(nic.network);
            return parts;
        }

        internal static Parts ToPartsNic(int index, SyntheticNIC nic)
        {
            Parts parts = Converter.GetBaseNIC(index);
            parts.Name = "Network Adapter";
            // The adapter guid string is parsed into Uuid. On a parse failure the failure is
            // logged and Uuid keeps its default, so one bad adapter does not stop the conversion.
            try
            {
                parts.Uuid = new Guid(nic.guid);
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch
            {
                Logger.Debug.Log("Unknown Instance ID: " + nic.guid);
            }
            parts.Address = nic.address;
            parts.ConnectedDevice = Converter.NetworkNameToModel(nic.network);
            return parts;
        }

        /// <summary>
        /// Physical adapters take the name and MAC straight from the NIC info and get no connected
        /// network.
        /// </summary>
        internal static Parts ToPartsNic(int index, PhysicalNicInfo nic)
        {
            Parts parts = Converter.GetBaseNIC(index);
            parts.Name = nic.Name;
            parts.Address = nic.Mac;
            return parts;
        }

        /// <summary>
        /// Location stores the caller's adapter index as a string, for example 2 gives "2".
        /// </summary>
        private static Parts GetBaseNIC(int index)
        {
            return new Parts
            {
                Type = PartsType.Nic,
                Location = index.ToString(),
                ManagedStatus = ManagedStatus.Managed
            };
        }
        #endregion

        #region HBA
        /// <summary>
        /// Placeholder HBA for the host, named after the host name.
        /// </summary>
        internal static Parts ToPartsHba(HyperVScope scope)
        {
            return new Parts
            {
                Name = scope.Hostname + " HBA Model",
                Type = PartsType.Hba,
                ManagedStatus = ManagedStatus.Managed
            };
        }

        /// <summary>
        /// Placeholder HBA for a cluster shared volume. The suffix is appended directly after the
        /// volume name, with no space.
        /// </summary>
        internal static Parts ToPartsHba(VolumeInfo csvinfo)
        {
            return new Parts
            {
                Name = csvinfo.Name + "HBA Mode",
                Type = PartsType.Hba,
                ManagedStatus = ManagedStatus.Managed
            };
        }

        /// <summary>
        /// A physical HBA is named and addressed by its WWPN, and the WWNN goes into
        /// ExpandedAddress. ToWWNName gives the dashed hex form of such names.
        /// </summary>
        internal static Parts ToPartsHba(HBAInfo hbainfo)
        {
            return new Parts
            {
                Name = hbainfo.WWPN,
                Type = PartsType.Hba,
                Address = hbainfo.WWPN,
                ExpandedAddress = hbainfo.WWNN
            };
        }



        /// <summary>
        /// A virtual disk HBA is named by the disk name from GetDiskName.
        /// </summary>
        internal static Parts ToPartsHba(VMDisk disk)
        {
            return new Parts
            {
                Name = disk.GetDiskName(),
                Type = PartsType.Hba,
                ManagedStatus = ManagedStatus.Managed
            };
        }
        #endregion

        #region DiskController
        /// <summary>
        /// Placeholder controller for the host, named after the host name.
        /// </summary>
        internal static DiskController ToDiskController(HyperVScope scope)
        {
            return new DiskController
            {
                Name = scope.Hostname + " Disk Controller Model"
            };
        }

        internal static DiskController ToDiskController(VolumeInfo csvinfo)
        {
            return new DiskController
            {
                Name = csvinfo.Name + "Disk Controller Model"
            };
        }

        /// <summary>
        /// The VM disk's controller id becomes BusNumber, and Number is fixed at 0.
        /// </summary>
        internal static DiskController ToDiskController(VMDisk disk)
        {
            return new DiskController
            {
                Name = disk.Name,
                BusNumber = disk.ControllerID,
                Number = 0,
                Uuid = disk.Uuid,
                Type = disk.ControllerType,
            };
        }
        #endregion

        #region DiskVolume
        internal static DiskVolume ToDiskVolume(HyperVScope scope)
        {
            return new DiskVolume
            {
                Name = scope.Hostname + " Disk Volume Model",
                Type = DiskVolumeType.Local,
                ManagedStatus = ManagedStatus.Managed
            };
        }

        internal static DiskVolume ToDiskVolume(VolumeInfo csvinfo)
        {
            return new DiskVolume
            {
                Name = csvinfo.Name + "Disk Volume Model",
                Type = DiskVolumeType.Local,
                UniqueId = csvinfo.UniqueId,
                ManagedStatus = ManagedStatus.Managed
            };
        }

        /// <summary>
        /// DVD drives, found by resource type 16 or by either Hyper-V DVD drive name, get a fixed
        /// synthetic name. Other disks are converted from their virtual hard disk info.
        /// </summary>
        internal static DiskVolume ToDiskVolume(VMDisk disk)
        {
            DiskVolume model = new DiskVolume();
            if (disk.ResourceType == 16 ||
                disk.Name.Equals("Microsoft Virtual CD/DVD Disk") || disk.Name.Equals("Microsoft:Hyper-V:Virtual CD/DVD Disk"))
            {
                model.Name = "Microsoft Synthetic DVD Drive";
                model.Type = DiskVolumeType.Virtual;
                model.Number = (int)disk.VolumeNumber;
                model.ManagedStatus = ManagedStatus.Managed;

            }
            else
            {
                // The VHD overload sets Number to 0, so it is overwritten below with the disk's
                // real volume number.
                model = Converter.ToDiskVolume(disk.info);
                model.Number = (int)disk.VolumeNumber;
            }

            return model;
        }

        /// <summary>
        /// Virtual hard disk volume, named by the file path.
        /// </summary>
        internal static DiskVolume ToDiskVolume(VHDInfo vinfo)
        {
            return new DiskVolume
            {
                Name = vinfo.Path,
                Type = DiskVolumeType.Disk,
                Number = 0,
                ManagedStatus = ManagedStatus.Managed
            };
        }
        #endregion

        #region DiskPartition
        /// <summary>
        /// Datastore view of a host volume. Raw device mappings are offered as unoccupied LUNs
        /// usable for RDM, and other volumes become file stores usable for VMs.
        /// </summary>
        internal static DiskPartition ToDiskPartition(HyperVScope scope, VolumeInfo volumeInfo)
        {
            DiskPartition partition = new DiskPartition();
            if (volumeInfo.isRawDeviceMapping)
            {
                partition.Name = volumeInfo.Name;
                partition.RdmAvailable = true;
                partition.Type |= DiskType.Unknown;
                partition.LunStatus = LunStatus.Unoccupied;
                // Only a nonzero size gets the adjustment, so an empty device keeps size 0.
                if (volumeInfo.TotalSize != 0)
                {
                    //Adjust size for RDM
                    partition.Size = Converter.Parse(volumeInfo.TotalSize + DISK_SIZE_ADJUST_UNIT);
                }
                else
                {
                    // Parse returns 0 for any size that does not fit in int, in either branch.
                    partition.Size = Converter.Parse(volumeInfo.TotalSize);
                }
            }
            else
            {
                // The name is translated to the datastore name the scope uses for this volume.
                partition.Name = scope.GetDataStoreName(volumeInfo.Name);
                // An Auto file system type is reported as NFS, and any other value is kept.
                if (!FileSystemType.Auto.Equals(volumeInfo.FileSystemType))
                {
                    partition.FileSystem = volumeInfo.FileSystemType;
                }
                else
                {
                    partition.FileSystem = FileSystemType.NFS;
                }
                partition.Type |= DiskType.FileStore;
                if (volumeInfo.BootVolume)
                {
                    partition.Type |= DiskType.System;
                }
                partition.Size = Converter.Parse(volumeInfo.TotalSize);
                // Usage is used space, total minus free, in the same units as TotalSize. For
                // example, 100 total and 30 free give 70.
                partition.Usage = Converter.Parse((volumeInfo.TotalSize - volumeInfo.Freespace));
                partition.RemoteHostName = volumeInfo.RemoteHostName;
                partition.MountPoint = volumeInfo.MountPoint;
                partition.IsoAvailable = volumeInfo.IsoAvailable;
                partition.VmAvailable = true;
            }
            return partition;
        }

        /// <summary>
        /// Picks the partition form by resource type and disk name. Virtual hard disks and ISO
        /// images use their own converters, and physical disks are filled in here.
        /// </summary>
        internal static DiskPartition ToDiskPartition(VMDisk disk)
        {
            if (disk.ResourceType == 21 ||
                disk.ResourceType == 31)
            {
                if (disk.Name.Equals("Microsoft Virtual Hard Disk") ||
                    disk.Name.Equals("Microsoft:Hyper-V:Virtual Hard Disk"))
                {
                    // Resource type 21 or 31 with a virtual hard disk name is converted from its
                    // VHD info.
                    return ToDiskPartition(disk.info);
                }
                else if (disk.Name.Equals("Microsoft Virtual CD/DVD Disk") ||
                    disk.Name.Equals("Microsoft:Hyper-V:Virtual CD/DVD Disk"))
                {
                    // The same resource types with a DVD drive name hold an ISO image.
                    return ToISOFile(disk.info);
                }
            }

            DiskPartition partition = new DiskPartition();
            // Pass-through disk, found by resource type 22 or by the physical drive name. Usage -1
            // marks usage as unknown.
            if (disk.ResourceType == 22 
                || disk.Name.Equals("Microsoft:Hyper-V:Physical Disk Drive"))
            {
                partition.Name = disk.info.DataStorePath;
                partition.FileSystem = FileSystemType.NTFS;
                partition.Size = Converter.SetDiskSize(disk.info.Size);
                partition.Type |= DiskType.PhysicalDrive;
                partition.Type |= DiskType.RdmPhysical;
                partition.Type |= disk.info.Type;
                partition.Usage = -1;
            }
            // Disks matching no branch return an empty partition with no name or size, never null.
            return partition;
        }

        /// <summary>
        /// Size is the virtual size and Usage is the file size on disk, both in MiB through
        /// SetDiskSize.
        /// </summary>
        internal static DiskPartition ToDiskPartition(VHDInfo vinfo)
        {
            DiskPartition partition = new DiskPartition();
            partition.Name = vinfo.DataStorePath;
            partition.DeviceFilePath = vinfo.Path;
            partition.FileSystem = FileSystemType.VMDiskFileSystem;
            // The flags derived from the VHD type are combined with whatever flags the info
            // already carries.
            partition.Type |= ToDiskType(vinfo.VHDType);
            partition.Type |= vinfo.Type;
            if (vinfo.VHDType.Equals(VHDType.Differencing))
            {
                // Difference Disk Can't Get Size
                partition.Size = -1;
            }
            else
            {
                partition.Size = Converter.SetDiskSize(vinfo.Size);
            }
            partition.Usage = Converter.SetDiskSize(vinfo.FileSize);
            return partition;
        }

        /// <summary>
        /// Size -1 marks an ISO whose path ends with the missing-file suffix, compared
        /// case-insensitively. Otherwise Size is 0, and Usage is always -1.
        /// </summary>
        internal static DiskPartition ToISOFile(VHDInfo info)
        {
            return new DiskPartition
            {
                Name = info.DataStorePath,
                FileSystem = FileSystemType.ISOFileFileSystem,
                DeviceFilePath = info.Path,
                Size = info.Path.EndsWith(HyperVWMIBase.FILE_MISSING_SUFFIX, StringComparison.OrdinalIgnoreCase) ? -1 : 0,
                Usage = -1
            };
        }

        /// <summary>
        /// Flags are tested in this order and the first one fully present wins, so PreAllocated
        /// takes precedence over Dynamic, and so on. A value with none of them gives Unknown.
        /// </summary>
        internal static VHDType ToVHDType(DiskType type)
        {
            if (((int)type & (int)DiskType.PreAllocated) == (int)DiskType.PreAllocated)
            {
                return VHDType.Fixed; 
            }
            else if (((int)type & (int)DiskType.Dynamic) == (int)DiskType.Dynamic)
            {
                return VHDType.Dynamic;
            }
            else if (((int)type & (int)DiskType.Differencing) == (int)DiskType.Differencing)
            {
                return VHDType.Differencing;
            }
            else if (((int)type & (int)DiskType.PhysicalDrive) == (int)DiskType.PhysicalDrive)
            {
                return VHDType.PassThrough;
            }
            return VHDType.Unknown;
        }

        /// <summary>
        /// Fixed, Dynamic and Differencing also carry the VMDiskFile flag, while pass-through is a
        /// plain physical drive. Unknown types are logged and give Unknown.
        /// </summary>
        internal static DiskType ToDiskType(VHDType vhd)
        {
            switch (vhd)
            {
                case VHDType.Fixed:
                    return DiskType.PreAllocated | DiskType.VMDiskFile;
                case VHDType.Dynamic:
                    return DiskType.Dynamic | DiskType.VMDiskFile;
                case VHDType.Differencing:
                    return DiskType.Differencing | DiskType.VMDiskFile;
                case VHDType.PassThrough:
                    return DiskType.PhysicalDrive;
                default:
                    Logger.Debug.Log("Unknown VHD Type: {0}", (int)vhd);
                    return DiskType.Unknown;
            }
        }
        #endregion
        #region DiskSize
        /// <summary>
        /// Bytes to whole MiB, rounding down. For example, 10737418240 gives 10240, while 0 gives
        /// -1, meaning empty. Sizes whose MiB count exceeds int.MaxValue give 0 through Parse.
        /// </summary>
        internal static int SetDiskSize(ulong size)
        {
            // Empty Size
            if (size == 0)
            {
                return -1;
            }
            return Parse(size / 1024 / 1024);
        }

        /// <summary>
        /// MiB to bytes, with -1 mapping back to 0. For example, 10240 gives 10737418240. The cast
        /// to ulong comes before the multiplication, so large sizes do not overflow int.
        /// </summary>
        internal static ulong DiskSizeToHyperV(int size)
        {
            // Equal from SetDiskSize
            if (size == -1)
            {
                return 0;
            }
            return (ulong)size * 1024 * 1024;
        }
        #endregion

        #endregion

        #region Volume

        /// <summary>
        /// VLANs are reported as access port groups with no IP configuration, so both addresses are
        /// IPAddress.None.
        /// </summary>
        internal static DeviceVlan ToDeviceVlan(DeviceVLANData vlan)
        {
            return new DeviceVlan
            {
                Name = vlan.Name,
                VlanId = vlan.VLANID,
                Type = vlan.Type,
                IpAddress = IPAddress.None,
                NetMask = IPAddress.None,
                ManagedStatus = ManagedStatus.Managed,
                PortGroupType = NetworkType.Access
            };
        }

        /// <summary>
        /// The switch Uuid is derived from its Name, the switch id. The readable ElementName
        /// becomes the model name.
        /// </summary>
        internal static NetworkDevice ToNetworkDevice(VirtualSwitchData vs)
        {
            NetworkDevice switcher = new NetworkDevice();
            switcher.Name = vs.ElementName;
            switcher.Type = NetworkDeviceType.Switch;
            switcher.ModelName = "Hyper-V Virtual Network";
            switcher.FunctionType = FunctionType.Client;
            switcher.ManagedStatus = ManagedStatus.Managed;
            switcher.ConnectedAddress = vs.ConnectedMACAddress;
            string id = vs.Name;
            // An empty id is logged and Uuid keeps its default, because GetNetworkDeviceUuid would
            // throw on it.
            if (!string.IsNullOrEmpty(id))
            {
                switcher.Uuid = GetNetworkDeviceUuid(id);
            }
            else
            {
                Logger.Debug.Log("Empty Virtual Switch ID: {0}", switcher.Name);
            }
            return switcher;
        }

        /// <summary>
        /// Gives a stable Guid for a switch name. "Switch-SM-" names and names that are not GUIDs
        /// are hashed, and real GUID strings are parsed directly. Empty input throws
        /// OperationException.
        /// </summary>
        internal static Guid GetNetworkDeviceUuid(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, "virtual switch name"));
            }
            if (name.StartsWith("Switch-SM-"))
            {
                Logger.Debug.Log("NetworkDevice Name : {0}", name);
                return Converter.CreateGuidFromString(name);
            }
            try
            {
                Guid i = new Guid(name);
                // A parsed Guid.Empty is rejected by a plain Exception. It is neither
                // FormatException nor OverflowException, so the catch does not hash it and control
                // falls through to the invalid-parameter OperationException.
                if (Guid.Empty.Equals(i))
                {
                    throw new Exception();
                }
                return i;
            }
            catch (Exception e)
            {
                if(e is FormatException || e is OverflowException)
                {
                    Logger.Debug.Log("Virtual Switch Name: {0}", name);
                    return Converter.CreateGuidFromString(name);
                }
            }
            throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, name));
        }

        /// <summary>
        /// Reads ElementName and Name from the WMI switch object. The connected MAC address is
        /// looked up by the switch Name.
        /// </summary>
        internal static NetworkDevice ToNetworkDevice(HyperVScope scope, ManagementObject vSwitch)
        {
            return Converter.ToNetworkDevice(
                new VirtualSwitchData
                {
                    ElementName = HyperVWMIBase.GetString(vSwitch, "ElementName"),
                    Name = HyperVWMIBase.GetString(vSwitch, "Name"),
                    ConnectedMACAddress = scope.GetConnectedMACAddress(HyperVWMIBase.GetString(vSwitch, "Name"))
                });
        }

        /// <summary>
        /// MD5 of the ASCII bytes fills the 16 bytes of a Guid, so the same string always gives the
        /// same Guid. Encoding.ASCII replaces non-ASCII characters with '?', so names differing
        /// only in such characters give the same Guid.
        /// </summary>
        private static Guid CreateGuidFromString(string s)
        {
            MD5 md5 = new MD5CryptoServiceProvider();

            try
            {
                byte[] value = System.Text.Encoding.ASCII.GetBytes(s);
                byte[] md5Bytes = md5.ComputeHash(value);
                return new Guid(md5Bytes);
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }
        #endregion

        #region Software
        /// <summary>
        /// The guest or host operating system is reported as installed software, and a null OS name
        /// becomes an empty string.
        /// </summary>
        internal static InstalledSoftware ToInstalledSoftware(IHyperVMachine machine)
        {
            InstalledSoftware sw = new InstalledSoftware();
            sw.Name = machine.OSName == null ? "" : machine.OSName;
            sw.Type = SoftwareType.OperatingSystem;
            sw.Version = machine.OSVersion;
            return sw;
        }
        #endregion

        #region Traffic Shaping

        /// <summary>
        /// Returns null when all three values are 0, meaning no shaping is set, so callers must
        /// handle a null policy.
        /// </summary>
        internal static TrafficShapingPolicy ToTrafficShapingPolicy(SyntheticNIC nic)
        {
            if (nic.limit == 0 && nic.burstlimit == 0 && nic.burstsize == 0)
            {
                return null;
            }
            return new TrafficShapingPolicy
            {
                Type = TrafficShapingType.Outbound,
                AverageBandwidth = (long)nic.limit,
                PeakBandwidth = (long)nic.burstlimit,
                BurstSize = (long)nic.burstsize
            };
        }
        #endregion

        #region OS Service

        /// <summary>
        /// Maps the WMI StartMode string to a startup type, and Auto with delayed start becomes
        /// AutomaticDelayStart. Strings matching no case leave StartupType at its default.
        /// WaitForStartup is always false.
        /// </summary>
        internal static OsServiceSetting TOOsServiceSetting(VMService service)
        {
            OsServiceSetting setting = new OsServiceSetting();
            setting.DisplayName = service.DisplayName;
            setting.Name = service.Name;
            setting.WaitForStartup = false;

            switch (service.StartMode)
            {
                case "Auto":
                    if (service.DelayedAutoStart)
                    {
                        setting.StartupType = ServiceStartupType.AutomaticDelayStart;
                    }
                    else
                    {
                        setting.StartupType = ServiceStartupType.Automatic;
                    }
                    break;
                case "Manual":
                    setting.StartupType = ServiceStartupType.Manual;
                    break;
                case "Disalbe":
                    setting.StartupType = ServiceStartupType.Disable;
                    break;
                default: break;
            }
            return setting;
        }
        #endregion


        #region Utilities

        /// <summary>
        /// Looks through the direct children of root for the first one whose NAME attribute equals
        /// target, and returns the inner text of that child's first child. It returns null when
        /// root is null or has no children, when no child matches, or when the match is empty.
        /// </summary>
        internal static string GetProperty(XmlNode root, String target)
        {
            if (root == null || !root.HasChildNodes)
            {
                return null;
            }

            for (XmlNode c = root.FirstChild; c != null; c = c.NextSibling)
            {
                string name = c.Attributes.GetNamedItem("NAME").Value;
                if (name == target)
                {
                    if (c.FirstChild == null)
                    {
                        return null;
                    }
                    return c.FirstChild.InnerText;
                }
            }
            return null;
        }

        /// <summary>
        /// Widens through the decimal string, so any value above int.MaxValue fails TryParse and
        /// gives 0 instead of wrapping.
        /// </summary>
        internal static int Parse(UInt64 l)
        {
            int i = 0;
            Int32.TryParse(l.ToString(), out i);
            return i;
        }

        /// <summary>
        /// Reverses the byte order within each of the first three GUID groups and leaves the last
        /// two groups as they are. For example, "00112233-4455-6677-8899-aabbccddeeff" becomes
        /// "33221100-5544-7766-8899-aabbccddeeff". Enclosing braces are dropped, and null gives
        /// null.
        /// </summary>
        internal static String GUIDOrderChange(String org)
        {
            if (org == null)
            {
                return null;
            }
            String guidOrg;
            if (org.StartsWith("{"))
            {
                // Takes the 36 characters inside the braces, so "{...}" input is handled like the
                // bare form.
                guidOrg = org.Substring(1, 36);
            }
            else
            {
                guidOrg = org;
            }

            String[] guidReOrg = new String[5];
            String[] args = guidOrg.Split('-');

            guidReOrg[0] = (
                GUIDOrderChangeHelper(args[0].Substring(4, 4)) + GUIDOrderChangeHelper(args[0].Substring(0, 4)));
            guidReOrg[1] = (GUIDOrderChangeHelper(args[1]));
            guidReOrg[2] = (GUIDOrderChangeHelper(args[2]));
            guidReOrg[3] = (args[3]);
            guidReOrg[4] = (args[4]);
            return string.Join("-", guidReOrg);
        }

        /// <summary>
        /// Swaps the two bytes of a four-digit hex group, for example "4455" gives "5544".
        /// </summary>
        private static String GUIDOrderChangeHelper(String org)
        {
            return org.Substring(2, 2) + org.Substring(0, 2);
        }

        /// <summary>
        /// Splits the first 12 hex characters into upper-case pairs joined by spit. For example,
        /// "00155d01020a" with ":" gives "00:15:5D:01:02:0A".
        /// </summary>
        internal static String ToMacAddress(String orig, String spit)
        {
            List<String> res = new List<string>();
            try
            {
                for (int i = 0; i < 12; i += 2)
                {
                    res.Add(orig.Substring(i, 2).ToUpper());
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
                return ToMacAddress("000000000000", spit);
            }
            return String.Join(spit, res.ToArray());
        }

        /// <summary>
        /// Parses hex digits without a prefix, for example "1F" gives 31. Invalid or overflowing
        /// input gives 0.
        /// </summary>
        internal static UInt64 HexNumberToUInt64(String HexNumber)
        {
            UInt64 res = 0;
            UInt64.TryParse(HexNumber, NumberStyles.HexNumber, null, out res);
            return res;
        }

        /// <summary>
        /// Writes each byte as two hex digits, with a dash after every second byte except the last.
        /// For example, bytes 20 00 00 25 give "2000-0025", and null gives an empty string.
        /// </summary>
        internal static string ToWWNName(byte[] WWN)
        {
            String WWNName = "";
            if (WWN != null)
            {
                for (int i = 0; i < WWN.Length; i++)
                {
                    WWNName += WWN[i].ToString("X2");
                    if (i % 2 != 0 && i != WWN.Length - 1)
                    {
                        WWNName += "-";
                    }
                }
            }
            return WWNName;
        }

        /// <summary>
        /// Network name with its VLAN. VLAN 0 means untagged, for example "vs-VLAN:NONE", and 10
        /// gives "vs-VLAN:10".
        /// </summary>
        internal static string NetworkNameToTALTANOR(string vsName, int VlanId)
        {
            if (VlanId == 0)
            {
                return string.Format("{0}-VLAN:NONE", vsName);
            }
            else
            {
                return string.Format("{0}-VLAN:{1}", vsName, VlanId);
            }
        }

        /// <summary>
        /// Turns a null network name into an empty string, so the model never gets null here.
        /// </summary>
        private static string NetworkNameToModel(string NetworkName)
        {
            if (NetworkName == null)
            {
                return string.Empty;
            }
            return NetworkName;
        }

        /// <summary>
        /// IPv4 addresses come before IPv6 in the result. Each input is a semicolon-separated list,
        /// and entries that fail to parse are skipped.
        /// </summary>
        internal static IPAddress[] AnalyzeIP(string IPv4, string IPv6)
        {
            List<IPAddress> iplist = new List<IPAddress>();
            SplitIPList(iplist, IPv4);
            SplitIPList(iplist, IPv6);
            return iplist.ToArray();
        }

        private static void SplitIPList(List<IPAddress> iplist, string iparray)
        {
            if (!string.IsNullOrEmpty(iparray))
            {
                foreach (string ip in iparray.Split(';'))
                {
                    ParseIP(iplist, ip);
                }
            }
        }

        /// <summary>
        /// Empty strings are ignored and bad addresses are only logged, so one bad entry does not
        /// stop the list.
        /// </summary>
        internal static void ParseIP(List<IPAddress> iplist, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    IPAddress ip = IPAddress.Parse(s);
                    iplist.Add(ip);
                }
                catch (FormatException)
                {
                    Logger.Debug.Log("Unknown IP Address: {0}", s);
                }
            }
        }

        /// <summary>
        /// Undoes the "[id] path" form built by ToMachine by returning the text after the first
        /// space. UNC paths are returned unchanged. Null, and paths with no space, give null.
        /// </summary>
        internal static String GetReallyPath(String path)
        {
            if (path != null)
            {
                if (path.StartsWith(@"\\"))
                {
                    return path;
                }
                else
                {
                    int splitBegin = path.IndexOf(' ');
                    if (splitBegin != -1)
                    {
                        return path.Substring(splitBegin + 1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Connected gives Normal and Disconnected gives Failed. Any other status gives Unknown.
        /// </summary>
        internal static HardwarePartsState ToHardwarePartsState(ConnectionStatus status)
        {
            if (ConnectionStatus.Connected.Equals(status))
            {
                return HardwarePartsState.Normal;
            }
            else if (ConnectionStatus.Disconnected.Equals(status))
            {
                return HardwarePartsState.Failed;
            }
            return HardwarePartsState.Unknown;
        }

        /// <summary>
        /// Available gives Normal and Deny gives Failed. Any other access status is reported as
        /// FailPrediction, not Unknown.
        /// </summary>
        internal static HardwarePartsState ToHardwarePartsState(DiskAccessStatus status)
        {
            if (DiskAccessStatus.Available.Equals(status))
            {
                return HardwarePartsState.Normal;
            }
            else if (DiskAccessStatus.Deny.Equals(status))
            {
                return HardwarePartsState.Failed;
            }
            return HardwarePartsState.FailPrediction;
        }

        /// <summary>
        /// Combined flags are checked in this order and every bit of the combination must be set,
        /// so the first full match wins. Other types fall back to the enum's own name.
        /// </summary>
        internal static string ToTALTANORDiskType(DiskType type)
        {
            if ((type & DiskType.PhysicalDriveIndependentPersistentVirtual) == DiskType.PhysicalDriveIndependentPersistentVirtual)
            {
                return Resources.DISK_TYPE_RDM_VIRTUAL;
            }
            else if ((type & DiskType.PhysicalDriveIndependentPersistentReadOnly) == DiskType.PhysicalDriveIndependentPersistentReadOnly)
            {
                return Resources.DISK_TYPE_INDEPENDENT_RO;
            }
            else if ((type & DiskType.PhysicalDriveIndependentPersistentReadWrite) == DiskType.PhysicalDriveIndependentPersistentReadWrite)
            {
                return Resources.DISK_TYPE_INDEPENDENT_RW;
            }
            return type.ToString();
        }
        #endregion

        #region DataStore
        /// <summary>
        /// Describes a SAN volume. DevicePath joins port, bus, target and LUN, for example
        /// "2:0:1:3", and IndexId is the LUN alone.
        /// </summary>
        internal static StorageProfile ToStoreageProfile(VolumeInfo volume)
        {
            return new StorageProfile
            {
                Type = StorageType.SAN,
                FileSystemType = FileSystemType.NFS,
                Name = volume.Name,
                Size = (int)volume.TotalSize,
                IndexId = (int)volume.SCSILogicalUnit,
                DevicePath = string.Format("{0}:{1}:{2}:{3}", volume.SCSIPort, volume.SCSIBus, volume.SCSITargetId, volume.SCSILogicalUnit),
                UniqueId = volume.UniqueId 
            };
        }

        /// <summary>
        /// Builds a non-boot, non-RDM CIFS volume from a storage profile for use as an ISO-capable
        /// file store.
        /// </summary>
        internal static VolumeInfo ToVolumeInfo(StorageProfile profile)
        {
            return new VolumeInfo
            {
                Name = profile.Name,
                BootVolume = false,
                isRawDeviceMapping = false,
                RemoteHostName = profile.RemoteHostName,
                MountPoint = profile.MountPoint,
                FileSystemType = FileSystemType.CommonInternetFileSystem,
                IsoAvailable = true
            };
        }
        #endregion

        #region Datastore File
        /// <summary>
        /// Directories are listed with a trailing backslash and size 0. The name comes from
        /// GetSingleName applied to the full path.
        /// </summary>
        internal static DatastoreFile ToDatastoreFile(DirectoryInfo directoryInfo)
        {
            DatastoreFile file = new DatastoreFile();

            string fullName = directoryInfo.FullName;
            file.Name = HyperVWMI.GetSingleName(fullName) + @"\";

            file.Size = Convert.ToInt64(0);
            file.CreationTime = directoryInfo.CreationTime;
            file.LastAccessTime = directoryInfo.LastAccessTime;
            file.LastUpdateTime = directoryInfo.LastWriteTime;
            file.Type = DatastoreFileType.Directory;

            return file;
        }

        /// <summary>
        /// The file type is looked up from the upper-cased extension, including its dot.
        /// </summary>
        internal static DatastoreFile ToDatastoreFile(FileInfo fileInfo)
        {
            return new DatastoreFile
            {
                Name = fileInfo.Name,
                Size = fileInfo.Length,
                CreationTime = fileInfo.CreationTime,
                LastAccessTime = fileInfo.LastAccessTime,
                LastUpdateTime = fileInfo.LastWriteTime,
                Type = HyperVWMI.GetFileType(fileInfo.Extension.ToUpper())
            };
        }

        /// <summary>
        /// Builds the entry from a WMI file or folder object. The using block disposes obj, so
        /// callers must not use it after this call.
        /// </summary>
        internal static DatastoreFile ToDatastoreFile(ManagementObject obj, bool isFolder)
        {
            DatastoreFile file = new DatastoreFile();

            using (obj)
            {
                if (isFolder)
                {
                    // Folders get a trailing backslash like the DirectoryInfo overload, but keep
                    // the size WMI reports.
                    file.Name = HyperVWMI.GetSingleName(HyperVWMIBase.GetString(obj, "Name")) + @"\";
                    file.Type = DatastoreFileType.Directory;
                }
                else
                {
                    file.Name = HyperVWMI.GetSingleName(HyperVWMIBase.GetString(obj, "Name"));
                    file.Type = HyperVWMI.GetFileType(HyperVWMIBase.GetString(obj, "Extension").ToUpper());
                }
                file.Size = Convert.ToInt64(HyperVWMIBase.GetValue<UInt64>(obj, "FileSize"));
                file.CreationTime = HyperVWMIBase.GetDatetime(obj, "CreationDate");
                file.LastAccessTime = HyperVWMIBase.GetDatetime(obj, "LastAccessed");
                file.LastUpdateTime = HyperVWMIBase.GetDatetime(obj, "LastModified");
                return file;
            }
        }
        #endregion

        /// <summary>
        /// Groups the raw WMI state numbers into PoweredOff, Suspended and PoweredOn. Any number
        /// not listed gives Unknown.
        /// </summary>
        internal static PowerStatus ConvertPowerStatus(UInt16 pwstatus)
        {
            switch (pwstatus)
            {
                case 3:
                case 4:
                case 32774:
                    return PowerStatus.PoweredOff;
                case 6:
                case 9:
                case 32768:
                case 32769:
                case 32773:
                case 32776:
                    return PowerStatus.Suspended;
                case 2:
                case 10:
                case 32770:
                case 32771:
                case 32777:
                    return PowerStatus.PoweredOn;
                default:
                    return PowerStatus.Unknown;
            }
        }

        #endregion
    }
}
