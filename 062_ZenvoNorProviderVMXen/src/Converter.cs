/*
 * Maps records read from a XenServer pool into the provider's model objects: the pool, hosts, VMs,
 * CPUs, memory, NICs, storage repositories, disks, networks, snapshots and datastore files. Every
 * conversion is a static method that builds a new model object and fills it from one XenAPI
 * record, plus any related records the caller passes in. Fixed values set the model type and
 * managed status, so no method keeps state between calls. Byte counts are divided down to
 * megabytes and narrowed to int through the shared Parse helper. Machine and Scenario also call
 * SetLocation to take a location from the VM's storage repositories.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    internal class Converter
    {
        #region const field

        /// <summary>
        /// Composite format with a single placeholder.
        /// </summary>
        internal const string CPUPERFGET_FORMAT = "cpu{0}";

        internal static readonly string MANAGER_PRODUCT_NAME = "Citrix XenServer Pool Master";
        internal static readonly string HOST_PRODUCT_NAME = "Citrix XenServer";
        internal static readonly string VM_PRODUCT_NAME = "Xen Virtual Machine";
        internal static readonly string SYSTEM_DISK_DEVICE_POSITION = "0";
        internal static readonly long DEFAULT_SHARE_VALUE = 256;
        /// <summary>
        /// The constants from here to KEY_VIRTUAL_NETWORK are keys and values for a model object's
        /// ExtendedParameters. ToMachine(host) writes the host UUID under EXTENDED_HOST_UUID and
        /// writes MASTER or SLAVE under KEY_XEN_SERVER_TYPE.
        /// </summary>
        internal static readonly string EXTENDED_HOST_UUID = "XEN_EXTENDED_HOST_UUID";
        internal static readonly string KEY_XEN_SERVER_TYPE = "XEN_SERVER_TYPE";
        internal static readonly string VALUE_POOL_MASTER = "MASTER";
        internal static readonly string VALUE_SLAVE = "SLAVE";
        internal static readonly string KEY_XEN_RECOVER_SLAVES = "XEN_RECOVER_SLAVES";
        internal static readonly string VALUE_NEED_RECOVER = "NEED_RECOVER";
        internal static readonly string KEY_VIRTUAL_NETWORK = "VirtualNetworkName";

        /// <summary>
        /// Keys and a value expected in an SR's sm_config map.
        /// </summary>
        internal static readonly string SM_CONFIG_KEY_VHD_PARENT = "vhd-parent";
        internal static readonly string SM_CONFIG_KEY_ALLOCATION = "allocation";
        internal static readonly string SM_CONFIG_VALUE_THIN = "thin";

        /// <summary>
        /// Key expected in a host's other_config map.
        /// </summary>
        internal static readonly string HOST_OTHER_CONFIG_KEY_BOOT_TIME = "boot_time";

        /// <summary>
        /// SR Type for diskfile Thick
        /// </summary>
        internal static readonly string[] LvmSRTypes = { "lvm", "lvmohba", "lvmoiscsi" };
        /// <summary>
        /// SR Type for diskfile Thin
        /// </summary>
        internal static readonly string[] ThinSRTypes = { "nfs", "ext" };

        /// <summary>
        /// Fixed names given to the single HBA and disk controller reported for every VM.
        /// ToPartsHba() and ToDiskController() use them.
        /// </summary>
        internal static readonly string XEN_VM_HBA_NAME = "XenHBA";
        internal static readonly string XEN_VM_DISKCONTROLLER_NAME = "SCSI0";
        #endregion 

        #region Convert Pool to PhysicalGroup

        /// <summary>
        /// Convert Pool to PhysicalGroup.
        /// </summary>
        /// <param name="pool">Pool</param>
        /// <returns>PhysicalGroup</returns>
        internal static PhysicalGroup ToPhysicalGroup(XenAPI.Pool pool)
        {
            // A uuid that is not in GUID format leaves Uuid at its default value, so the
            // conversion still returns a group.
            PhysicalGroup physicalGroup = new PhysicalGroup();

            try
            {
                physicalGroup.Uuid = new Guid(pool.uuid);
            }
            catch (FormatException)
            {
                // Nothing to do.
            }

            physicalGroup.Name = pool.name_label;
            physicalGroup.Type = PhysicalGroupType.Virtual;
            physicalGroup.ManagedStatus = ManagedStatus.Managed;

            return physicalGroup;
        }

        #endregion

        #region Convert Host to Manager,Compute,Machine

        #region Manager
        /// <summary>
        /// Convert Host to Manager.
        /// </summary>
        /// <param name="host">Host</param>
        /// <returns>Manager</returns>
        internal static Manager ToManager(XenAPI.Host host, XenAPI.Host_metrics metrics)
        {
            // host.address is used only when it parses as an IP address. If it is a host name,
            // IpAddress and Url are left unset.
            Manager manager = new Manager();

            System.Net.IPAddress ip = null;
            if (System.Net.IPAddress.TryParse(host.address, out ip))
            {
                manager.IpAddress = ip;
                try
                {
                    // Url is built from the same address. If the combined string is not a valid
                    // URI, Url stays unset and the manager is still returned.
                    manager.Url = new Uri("https://" + host.address);
                }
                catch (UriFormatException)
                {
                    // Nothing to do.
                }
            }

            manager.Type = ManagerType.XenServer; // 固定値
            manager.HostName = host.hostname;
            manager.ProductName = HOST_PRODUCT_NAME; // 固定値
            manager.ManagedStatus = ManagedStatus.Monitoring; // 固定値
            manager.Version = Mapper.GetManagerSoftwareVersion(host); // XenServerのバージョンから設定
            manager.ConnectionStatus = Mapper.GetHostConnectionStatus(metrics);

            return manager;
        }

        #endregion

        #region Machine

        /// <summary>
        /// Convert Host to Machine.
        /// </summary>
        /// <param name="host">Host</param>
        /// <returns>Machine</returns>
        internal static Machine ToMachine(XenAPI.Host host, XenAPI.Host_metrics metrics, bool IsMaster)
        {
            // The host UUID goes into ExtendedParameters as the raw string, not into Uuid, so it
            // is kept even if it is not a GUID.
            Machine machine = new Machine();
            machine.ExtendedParameters[EXTENDED_HOST_UUID] = host.uuid;
            machine.Type = MachineType.XenServer;
            machine.Name = host.hostname;
            // With no metrics record, PowerStatus and OperatingSystemStatus keep the defaults of a
            // new Machine.
            if (metrics != null)
            {
                machine.PowerStatus = Mapper.GetPowerStatus(metrics);
                machine.OperatingSystemStatus = Mapper.GetOperatingSystemStatus(metrics);
            }
            machine.ManagedStatus = ManagedStatus.Managed;
            // The caller decides master or slave. The result is stored under KEY_XEN_SERVER_TYPE
            // as VALUE_POOL_MASTER or VALUE_SLAVE.
            if (IsMaster)
            {
                machine.ExtendedParameters[KEY_XEN_SERVER_TYPE] = VALUE_POOL_MASTER;
            }
            else
            {
                machine.ExtendedParameters[KEY_XEN_SERVER_TYPE] = VALUE_SLAVE;
            }

            return machine;
        }

        /// <summary>
        /// Convert VM to Machine.
        /// </summary>
        /// <param name="vm">VM</param>
        /// <returns>Machine</returns>
        internal static Machine ToMachine(XenAPI.VM vm, XenAPI.VM_guest_metrics metrics, List<XenAPI.SR> srList)
        {
            // Builds the Machine for a VM. Power status comes from the VM record, and guest OS
            // status comes from the VM together with its guest metrics, which Mapper is passed as
            // given.
            Machine machine = new Machine();
            try
            {
                machine.Uuid = new Guid(vm.uuid);
            }
            catch (FormatException)
            {
                // Nothing to do.
            }
            machine.Type = MachineType.XenVirtualMachine;
            machine.Name = vm.name_label;
            machine.PowerStatus = Mapper.GetPowerStatus(vm.power_state);
            machine.OperatingSystemStatus = Mapper.GetOperatingSystemStatus(vm, metrics);
            machine.ManagedStatus = ManagedStatus.Managed;
            // The location is the first storage repository name in srList (see SetLocation). It
            // uses the same srList as ToScenario, so a VM's Machine and Scenario report the same
            // location.
            machine.Location = SetLocation(srList);
            machine.ProductName = VM_PRODUCT_NAME;
            
            Logger.TraceAll.Log("Name:[" + machine.Name + "]\n");
            Logger.TraceAll.Log("Location:[" + machine.Location + "]\n");
            return machine;
        }

        #endregion

        #region Scenario
        /// <summary>
        /// Convert VM to Scenario.
        /// </summary>
        /// <param name="vm">VM</param>
        /// <returns>Scenario</returns>
        internal static Scenario ToScenario(XenAPI.VM vm, List<XenAPI.SR> srList)
        {
            // Builds the Scenario for the same VM that ToMachine(vm) maps. It shares the
            // uuid-to-GUID handling, so a malformed uuid leaves Uuid at its default.
            Scenario scenario = new Scenario();

            try
            {
                scenario.Uuid = new Guid(vm.uuid);
            }
            catch (FormatException)
            {
                // Nothing to do.
            }

            scenario.Name = vm.name_label;
            scenario.ManagedName = vm.name_label;
            scenario.Type = ScenarioType.XenVirtualMachine;

            // TargetScope is a flags combination: the scenario covers both Node and External
            // targets.
            scenario.TargetScope = TargetScope.Node | TargetScope.External;
            scenario.ScenarioPolicy = ScenarioPolicy.None;
            scenario.Location = SetLocation(srList);

            Logger.TraceAll.Log("TargetScope:[" + scenario.TargetScope + "]\n");
            Logger.TraceAll.Log("ScenarioPolicy:[" + scenario.ScenarioPolicy + "]\n");
            Logger.TraceAll.Log("Location [" + scenario.Location + "]\n");
            return scenario;
        }

        #endregion

        #region  Set Location
        /// <summary>
        /// Set Location.
        /// </summary>
        /// <param name="srList">SR list</param>
        /// <returns>Location</returns>
        internal static string SetLocation(List<XenAPI.SR> srList)
        {
            // Returns the name_label of the first SR in list order whose name is not null or
            // empty. Example: names "", null, "Local storage" give "Local storage". An empty list,
            // or one with no named SR, gives "". A null list throws on the foreach.
            string location = "";

            foreach (var sr in srList)
            {
                if (!string.IsNullOrEmpty(sr.name_label))
                {
                    location = sr.name_label;
                    break;
                }
            }
            return location;
        }

        #endregion

        #endregion

        #region Convert Parts

        #region PartsGroup

        // Cpu用
        /// <summary>
        /// Convert Host to PartsGroup.
        /// </summary>
        /// <param name="host">Host</param>
        /// <returns>PartsGroup</returns>
        internal static PartsGroup ToPartsGroup(XenAPI.Host host)
        {
            // The host argument is not read. The host overload and the VM overload both return the
            // same fixed group built by GetPartsGroup.
            return GetPartsGroup();
        }

        // Memory/NetworkInterface/HostBusAdapter用
        /// <summary>
        /// Convert VM to PartsGroup.
        /// </summary>
        /// <param name="vm">VM</param>
        /// <returns>PartsGroup</returns>
        internal static PartsGroup ToPartsGroup(XenAPI.VM vm)
        {
            return GetPartsGroup();
        }

        /// <summary>
        /// Get PartsGroup.
        /// </summary>
        /// <returns>PartsGroup</returns>
        private static PartsGroup GetPartsGroup()
        {
            // A new group on each call, with Guid.Empty and the fixed name "PartsGroup".
            PartsGroup partsGroup = new PartsGroup();

            partsGroup.Name = "PartsGroup"; // 固定値
            partsGroup.Uuid = Guid.Empty;
            partsGroup.Type = PartsGroupType.Basic; // 固定値
            partsGroup.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            return partsGroup;
        }

        #endregion

        #region Processor

        /// <summary>
        /// Convert Host_cpu to Parts.
        /// </summary>
        /// <param name="cpu">Host_cpu</param>
        /// <param name="cpuIndex">cpu table index.</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsCpu(XenAPI.Host_cpu cpu, int cpuIndex)
        {
            // One Parts per physical CPU. The name is "cpu" plus the index the caller passes, so
            // index 2 gives "cpu2", and indexes should be unique per host for the names to differ.
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = "cpu" + cpuIndex.ToString();
            parts.Type = PartsType.Processor; // 固定値
            // speed goes through Parse, so a value outside the int range becomes 0.
            parts.Spec = Parse(cpu.speed);
            parts.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            // Version is set only when stepping has text, for example "stepping 7". Otherwise it
            // stays unset rather than being an empty string.
            if (cpu.stepping != null && cpu.stepping != "")
            {
                parts.Version = "stepping " + cpu.stepping;
            }
            parts.Product = cpu.modelname;

            return parts;
        }

        /// <summary>
        /// VM Processor
        /// </summary>
        /// <param name="cpuCount">cpu count</param>
        /// <returns>parts</returns>
        internal static Parts ToPartsCpu(int cpuCount)
        {
            // Models all of a VM's virtual CPUs as one Parts entry, with the count in Quantity
            // instead of one entry per CPU.
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = "VirtualCPU";
            parts.Product = "Xen Virtual CPU";
            parts.Version = string.Empty;
            parts.Type = PartsType.Processor;
            parts.ManagedStatus = ManagedStatus.Monitoring;
            parts.Quantity = cpuCount;

            return parts;
        }

        /// <summary>
        /// VM Processor
        /// </summary>
        /// <param name="vm">VM</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsCpu(XenAPI.VM vm)
        {
            // The count is VCPUs_max cast to int, so a VM with VCPUs_max 4 gets Quantity 4
            // whatever the current VCPU count is.
            Parts parts = ToPartsCpu((int)vm.VCPUs_max);

            // Mapper.GetShareValue supplies the scheduler share for the VM.
            parts.ShareValue = Mapper.GetShareValue(vm);

            Logger.TraceAll.Log(string.Format("CPU ShareValue:{0}", parts.ShareValue));

            return parts;
        }


        #endregion

        #region Memory

        /// <summary>
        /// Convert Host_metrics to Parts.
        /// </summary>
        /// <param name="metrics">Host_metrics</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsMemory(XenAPI.Host_metrics metrics)
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = "memory"; // 固定値
            parts.Type = PartsType.Memory;
            // memory_total is in bytes. Dividing twice by 1024 with integer division truncates to
            // whole MB, for example 8589934592 bytes gives 8192.
            parts.Spec = Parse(metrics.memory_total / 1024 / 1024); // 単位 MB
            parts.ManagedStatus = ManagedStatus.Monitoring;

            return parts;
        }

        /// <summary>
        /// VM Memory
        /// </summary>
        /// <param name="vm">VM</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsMemory(XenAPI.VM vm)
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = "memory"; // 固定値
            parts.Type = PartsType.Memory;
            // Uses memory_static_max, the VM's upper memory bound, converted to whole MB the same
            // way as the host.
            parts.Spec = Parse(vm.memory_static_max / 1024 / 1024);
            parts.ManagedStatus = ManagedStatus.Monitoring;
            // Quantity repeats Spec, so for memory both hold the size in MB.
            parts.Quantity = parts.Spec;

            return parts;
        }

        #endregion

        #region NetworkInterface

        /// <summary>
        /// Convert PIF to Parts.
        /// </summary>
        /// <param name="pif">Management IPAddress PIF</param>
        /// <param name="nicIndex">Index in ConnectedDevice</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsNic(XenAPI.PIF pif, int nicIndex)
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = pif.device;
            parts.Type = PartsType.NetworkInterface;
            // The MAC is upper-cased so that host and VM NIC addresses use one letter case.
            parts.Address = pif.MAC.ToUpper();
            parts.ManagedStatus = ManagedStatus.Monitoring;
            // Location holds the caller's NIC index as a string, for example index 0 gives "0".
            parts.Location = nicIndex.ToString();

            return parts;
        }

        /// <summary>
        /// Convert VIF to Parts.
        /// </summary>
        /// <param name="vif">VIF</param>
        /// <param name="nicIndex">Index of ConnectedDevice</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsNic(XenAPI.VIF vif, int nicIndex, string networkname)
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = vif.device;
            parts.Type = PartsType.NetworkInterface;
            parts.Address = vif.MAC.ToUpper();
            parts.ManagedStatus = ManagedStatus.Monitoring;
            parts.Location = nicIndex.ToString();
            // ConnectedDevice takes the network name the caller passes, and Disabled is always set
            // to false here.
            parts.ConnectedDevice = networkname;
            parts.Disabled = false;
            return parts;
        }

        #endregion

        #region HostBusAdapter

        /// <summary>
        /// Convert SR to Parts.
        /// </summary>
        /// <param name="sr">SR</param>
        /// <returns>Parts</returns>
        internal static Parts ToPartsHba(XenAPI.SR sr)
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = sr.name_label;
            parts.Type = PartsType.HostBusAdapter;
            // physical_size in bytes is truncated to MB. Through Parse, sizes of 2^31 MB or more,
            // about 2 PB, become 0.
            parts.Spec = Parse(sr.physical_size / 1024 / 1024); // 単位 MB
            parts.ManagedStatus = ManagedStatus.Monitoring;

            return parts;
        }

        /// <summary>
        /// VM HBA
        /// </summary>
        /// <returns>Parts</returns>
        internal static Parts ToPartsHba()
        {
            Parts parts = new Parts();

            parts.Uuid = Guid.Empty;
            parts.Name = XEN_VM_HBA_NAME;
            parts.Type = PartsType.HostBusAdapter;
            // The VM HBA has no size, so Spec is fixed at 0.
            parts.Spec = 0; // 固定値
            parts.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            return parts;
        }

        #endregion

        #endregion

        #region Convert Disk

        #region DiskVolume

        /// <summary>
        /// Convert SR to DiskVolume.
        /// </summary>
        /// <param name="sr">SR</param>
        /// <returns>DiskVolume</returns>
        internal static DiskVolume ToDiskVolume(XenAPI.SR sr)
        {
            // The same SR also feeds ToDiskController and ToDiskPartition(sr). All of them use
            // name_label as the name, so the resulting objects share one name.
            DiskVolume diskVolume = new DiskVolume();

            diskVolume.Name = sr.name_label;
            diskVolume.Type = DiskVolumeType.XenDiskVolume; // Host IdePartition の親要素に設定する場合、DiskVolumeType.XenDiskVolume 固定値
            diskVolume.Size = Parse(sr.physical_size / 1024 / 1024); // 単位 MB
            diskVolume.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            return diskVolume;
        }

        /// <summary>
        /// Convert VDI to DiskVolume.
        /// </summary>
        /// <param name="vdi">VDI</param>
        /// <param name="vbd">VBD</param>
        /// <returns>DiskVolume</returns>
        internal static DiskVolume ToDiskVolume(XenAPI.VDI vdi, XenAPI.VBD vbd)
        {
            DiskVolume diskVolume = new DiskVolume();

            diskVolume.Name = vdi.name_label;
            diskVolume.Type = DiskVolumeType.XenVirtualMachine; // Machine IdePartition の親要素に設定する場合、DiskVolumeType.XenVirtualMachine 固定値
            // Size is the VDI's virtual (provisioned) size in MB, not the space it uses on disk.
            diskVolume.Size = Parse(vdi.virtual_size / 1024 / 1024); // 単位 MB
            diskVolume.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            int number = 0;
            // Number is the VBD's userdevice position plus one, so "0" (the system disk position)
            // gives 1 and "3" gives 4. A non-numeric userdevice gives 0, which keeps it apart from
            // every parsed position.
            if (Int32.TryParse(vbd.userdevice, out number))
            {
                diskVolume.Number = number + 1;
            }
            else
            {
                diskVolume.Number = 0;
            }
            return diskVolume;
        }

        #endregion

        #region DiskController

        /// <summary>
        /// Convert SR to DiskController.
        /// </summary>
        /// <param name="sr">SR</param>
        /// <returns>DiskController</returns>
        internal static DiskController ToDiskController(XenAPI.SR sr)
        {
            // Only the name is set. Type and BusNumber keep the defaults of a new DiskController.
            DiskController diskController = new DiskController();

            diskController.Name = sr.name_label;

            return diskController;
        }

        /// <summary>
        /// VM DiskController
        /// </summary>
        /// <returns>DiskController</returns>
        internal static DiskController ToDiskController()
        {
            // Every VM gets the same single SCSI controller on bus 0, named by
            // XEN_VM_DISKCONTROLLER_NAME.
            DiskController diskController = new DiskController();

            diskController.Name = XEN_VM_DISKCONTROLLER_NAME;
            diskController.Type = ControllerType.Scsi;
            diskController.BusNumber = 0;

            return diskController;
        }

        #endregion

        #region DiskPartition

        /// <summary>
        /// Convert SR to DiskPartition.
        /// </summary>
        /// <param name="sr">SR</param>
        /// <returns>DiskPartition</returns>
        internal static DiskPartition ToDiskPartition(XenAPI.SR sr)
        {
            // Logs the SR's identity fields before mapping, to trace which repository each
            // partition came from.
            Logger.Debug.Log(string.Format("Name=[{0}], content_type=[{1}], type=[{2}], uuid=[{3}]"
                , sr.name_label
                , sr.content_type
                , sr.type
                , sr.uuid));

            DiskPartition diskPartition = new DiskPartition();

            diskPartition.Name = sr.name_label;
            diskPartition.Size = Parse(sr.physical_size / 1024 / 1024); // 単位 MB
            // Usage is physical_utilisation and Size is physical_size, both in whole MB, so
            // Usage/Size gives the fill level of the repository.
            diskPartition.Usage = Parse(sr.physical_utilisation / 1024 / 1024);
            diskPartition.FileSystem = FileSystemType.XenSharedVolume; // 親要素に DiskVolumeType.XenDiskVolume を設定しているため、FileSystemType.XenSharedVolume(LVM) 固定値
            diskPartition.Type = DiskType.None; // DiskVolumeType に変換できないので None
            // Removable storage, as judged by XenApiUtility.IsRemovableStorage, is marked as not
            // available for VMs.
            diskPartition.VmAvailable = !XenApiUtility.IsRemovableStorage(sr);

            return diskPartition;
        }

        /// <summary>
        /// Convert VDI to DiskPartition.
        /// </summary>
        /// <param name="vdi">VDI</param>
        /// <param name="vbd">VBD</param>
        /// <param name="sr">SR for VDI</param>
        /// <returns>DiskPartition</returns>
        internal static DiskPartition ToDiskPartition(XenAPI.VDI vdi, XenAPI.VBD vbd, XenAPI.SR sr, int diskCount, VDIFactory vdiFactory)
        {
            DiskPartition diskPartition = new DiskPartition();
            // The name joins the SR name and the VDI uuid, for example "[Local storage] <uuid>".
            // VDIs with the same label stay distinct this way, and the name also shows which SR
            // holds the disk.
            diskPartition.Name = string.Format("[{0}] {1}", sr.name_label, vdi.uuid);
            diskPartition.Size = Parse(vdi.virtual_size / 1024 / 1024); // 単位 MB
            diskPartition.Usage = Parse(vdi.physical_utilisation / 1024 / 1024);
            diskPartition.FileSystem = FileSystemType.XenLocalVolume; // 親要素に DiskVolumeType.XenVirtualMachine を設定しているため、FileSystemType.XenLocalVolume 固定値
            // The disk type depends on the VDI, its VBD, its SR, the caller's disk count and the
            // VDIFactory, which are all passed through to Mapper.GetDiskType.
            diskPartition.Type = Mapper.GetDiskType(vdi, vbd, sr, diskCount, vdiFactory);
            return diskPartition;
        }

        #endregion

        #endregion

        #region Convert DevicePort

        /// <summary>
        /// Convert PIF to Port.
        /// </summary>
        /// <param name="pif">PIF</param>
        /// <returns>Port</returns>
        internal static DevicePort ToDevicePorts(XenAPI.PIF pif)
        {
            DevicePort port = new DevicePort();

            port.Name = pif.device;
            port.Type = PortType.Ethernet; // 固定値
            // The MAC is upper-cased the same way as in ToPartsNic, so a port and its NIC report
            // the same address string.
            port.MacAddress = pif.MAC.ToUpper();
            port.ManagedStatus = ManagedStatus.Monitoring; // 固定値

            return port;
        }

        /// <summary>
        /// Convert VIF to Port.
        /// </summary>
        /// <param name="vif">VIF</param>
        /// <returns>Port</returns>
        internal static DevicePort ToDevicePorts(XenAPI.VIF vif)
        {
            DevicePort port = new DevicePort();

            port.Name = vif.device;
            port.Type = PortType.Ethernet;// 固定値
            port.MacAddress = vif.MAC.ToUpper();
            port.ManagedStatus = ManagedStatus.Monitoring;// 固定値

            return port;
        }

        #endregion

        #region Convert VLAN

        /// <summary>
        /// Convert Network to Vlan.
        /// </summary>
        /// <param name="network">Network</param>
        /// <param name="pifList">PIF list</param>
        /// <returns>DeviceVlan</returns>
        internal static DeviceVlan ToDeviceVlan(XenAPI.Network network, List<XenAPI.PIF> pifList)
        {
            DeviceVlan vlan = new DeviceVlan();

            vlan.Name = network.name_label;  //Network名称
            vlan.Description = network.bridge;  //Network概要

            // Only the first PIF decides the VLAN. No PIFs means the network has no physical
            // interface, which gives Disable with ID 0. A first PIF with VLAN greater than 0 gives
            // a tagged VLAN with that ID. Any VLAN of 0 or below gives Xen_NotUsed with ID 0.
            if (pifList.Count == 0)
            {
                vlan.Type = VlanType.Disable;
                vlan.VlanId = 0;
            }
            else if (pifList[0].VLAN > 0)
            {
                vlan.Type = VlanType.Xen_Tagged;
                // The PIF's VLAN value is cast to int for VlanId.
                vlan.VlanId = (int)pifList[0].VLAN;
            }
            else
            {
                vlan.Type = VlanType.Xen_NotUsed;
                vlan.VlanId = 0;
            }

            // The port group type, address and mask are the same for every network. IPAddress.None
            // marks that no address applies.
            vlan.PortGroupType = NetworkType.UntaggedPortGroup;
            vlan.IpAddress = System.Net.IPAddress.None;
            vlan.NetMask = System.Net.IPAddress.None;
            vlan.ManagedStatus = ManagedStatus.Monitoring;

            return vlan;
        }

        #endregion

        #region ToNetworkDevice

        /// <summary>
        /// XenAPI.Network → Model.NetworkDevice 変換処理
        /// </summary>
        /// <param name="network">XenAPI.Network</param>
        /// <returns>Model.NetworkDevice</returns>
        internal static NetworkDevice ToNetworkDevice(XenAPI.Network network)
        {
            NetworkDevice objNetworkDevice = new NetworkDevice();
            try
            {
                objNetworkDevice.Uuid = new Guid(network.uuid);
            }
            catch (FormatException)
            {
                // Nothing to do.
            }

            // The name prefers the bridge name and falls back to name_label when bridge is null or
            // empty. ModelName is always the bridge, even when it is empty.
            objNetworkDevice.Name = string.IsNullOrEmpty(network.bridge) ? network.name_label : network.bridge;
            objNetworkDevice.Type = NetworkDeviceType.Network;
            objNetworkDevice.ModelName = network.bridge;
            objNetworkDevice.FunctionType = FunctionType.Unknown;
            objNetworkDevice.ManagedStatus = ManagedStatus.Monitoring;

            return objNetworkDevice;
        }

        #endregion

        /// <summary>
        /// VM_guest_metrics to InstalledSoftware.
        /// </summary>
        /// <param name="api">VM_guest_metrics</param>
        /// <returns>InstalledSoftware</returns>
        internal static InstalledSoftware ToInstalledSoftware(XenAPI.VM_guest_metrics api)
        {
            // The type is OperationSystem even when no guest metrics exist. In that case name and
            // version are empty strings rather than null.
            InstalledSoftware installedSoftware = new InstalledSoftware();
            installedSoftware.Type = SoftwareType.OperationSystem;
            if (api != null)
            {
                installedSoftware.Name = Mapper.GetGuestOSName(api);
                installedSoftware.Version = Mapper.GetGuestOSVersion(api);
            }
            else
            {
                installedSoftware.Name = "";
                installedSoftware.Version = "";
            }

            return installedSoftware;
        }

        /// <summary>
        /// Host to InstalledSoftware.
        /// </summary>
        /// <param name="host">host</param>
        /// <returns>InstalledSoftware</returns>
        internal static InstalledSoftware ToInstalledSoftware(XenAPI.Host host)
        {
            // Same shape as the guest overload, but the host's product name and build version come
            // from Mapper. A null host gives empty strings.
            InstalledSoftware installedSoftware = new InstalledSoftware();
            installedSoftware.Type = SoftwareType.OperationSystem;
            if (host != null)
            {
                installedSoftware.Name = Mapper.GetManagerProductName(host);
                installedSoftware.Version = Mapper.GetManagerBuildVersion(host);
            }
            else
            {
                installedSoftware.Name = "";
                installedSoftware.Version = "";
            }

            return installedSoftware;
        }

        /// <summary>
        /// Convert long to int.
        /// </summary>
        /// <param name="l">long</param>
        /// <returns>int</returns>
        private static int Parse(long l)
        {
            // Narrows a long to int by formatting it as text and parsing it back. Any value
            // outside the int range fails TryParse and gives 0 instead of throwing or wrapping.
            // For example, 3000000000 becomes 0, and 2147483647 stays as it is.
            int result = 0;
            // The TryParse result is not checked, because a failed parse leaves result at 0, which
            // is the intended fallback.
            Int32.TryParse(l.ToString(), out result);

            return result;
        }

        #region ToSnapshot

        /// <summary>
        /// Convert XenAPI.VM(snapshot) to Scenario.Snapshot.
        /// </summary>
        /// <param name="vm">Model.Machine</param>
        /// <param name="snapshot">XenAPI.VM</param>
        /// <returns>Scenario.Snapshot</returns>
        internal static Snapshot ToSnapShot(Machine vm, XenAPI.VM snapshot, bool current, string path)
        {
            // ParentId links the snapshot to the model Machine's Identifier, not to the XenAPI VM
            // it was taken from.
            Snapshot shot = new Snapshot();

            shot.Name = snapshot.name_label;
            shot.Description = snapshot.name_description;
            shot.ParentId = vm.Identifier;
            shot.Type = SnapshotType.XenVirtualMachine;


            shot.Path = path;

            shot.Current = current;
            // The snapshot's size is not computed here and is always 0.
            shot.Size = 0;
            shot.SnapshotId = snapshot.uuid;
            // snapshot_time is marked as UTC without shifting its clock value, so times are
            // treated as UTC when compared.
            shot.CreateTime = DateTime.SpecifyKind(snapshot.snapshot_time, DateTimeKind.Utc);
            Logger.TraceAll.Log(string.Format("SnapshotName:[{0}] Current:[{1}] Path:[{2}]"
                                                        , shot.Name
                                                        , shot.Current
                                                        , shot.Path
                                                        ));

            return shot;
        }

        #endregion
        /// <summary>
        /// Maps a VDI to a datastore file named by its uuid. Size is the virtual size and
        /// ActualSize is the bytes used, both in bytes with no MB conversion. A null vm gives an
        /// empty RelatedName, for a VDI with no owning VM.
        /// </summary>
        internal static DatastoreFile ToDataStoreFile(XenAPI.VDI vdi, XenAPI.VM vm)
        {
            DatastoreFile datastorefile = new DatastoreFile();

            datastorefile.Type = DatastoreFileType.Virtualdisk;
            datastorefile.Name = vdi.uuid;
            datastorefile.Size = vdi.virtual_size;
            datastorefile.ActualSize = vdi.physical_utilisation;
            datastorefile.Description = vdi.name_description;
            datastorefile.SnapshotFlag = vdi.is_a_snapshot;
            datastorefile.RelatedName = (vm != null) ? vm.name_label : string.Empty;

            return datastorefile;
        }

        /// <summary>
        /// Copies only the name. Power and OS status are set to Unknown, and BootTime and Uptime to
        /// their MinValue sentinels, so none of them come from the source machine.
        /// </summary>
        internal static MachineBasic ToMachineBasic(Machine machine)
        {
            MachineBasic machineBasic = new MachineBasic();

            machineBasic.Name = machine.Name;
            machineBasic.PowerStatus = PowerStatus.Unknown;
            machineBasic.OperatingSystemStatus = OperatingSystemStatus.Unknown;
            machineBasic.BootTime = DateTime.MinValue;
            machineBasic.Uptime = TimeSpan.MinValue;
            return machineBasic;
        }
    }
}
