/*
 * Converts a VMware host system into a VM server machine structure and builds its manager
 * structure, which carries the host's virtual machines, templates and virtual switches. The
 * Convert overloads all funnel into one worker. That worker returns the structure already cached
 * on host.StructureObject, rejects a host that has no Config, and then fills the manager, the
 * parts group and the installed software. The constructor also collects the host's SCSI LUNs
 * through the shared HostSystemCollectData and records them on the host. Small switch helpers map
 * the connection and power states to model statuses, and a standby power state takes precedence
 * over the connection state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using ZenvoNor.Provider.VM;
using ZenvoNor.Provider.VM.VMware;
using VimApi;
using ZenvoNor.Model;
using VMwareNs = ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware 用物理サーバクラス。
    /// </summary>
    public class VMwareHostMachine : VMServerMachineStructure
    {
        /// <summary>
        /// The host UUID is also copied as a string into the extended parameters under
        /// EXTENDED_HOST_UUID, so it can be read back by key.
        /// </summary>
        internal VMwareHostMachine( HostSystem host, HostSystemCollectData data)
        {
            Model.Uuid = host.GetUuid();
            Model.ExtendedParameters[EXTENDED_HOST_UUID] = Model.Uuid.ToString();
            Model.Type = MachineType.VMServer;
            Model.Name = host.Name;
            Model.HardwareStatus = HardwareStatus.None;
            Model.PowerStatus = ConvertPS(host.ConnectionState, host.PowerState);
            Model.OperatingSystemStatus = ConvertOSS(host.ConnectionState, host.PowerState);
            Model.ManagedStatus = ManagedStatus.NotManaged;
            Model.ProductName = host.HardwareModel();
            // The OR keeps any sub-status bits already set and adds AgentUnmanaged only for
            // failover hosts.
            if (host.IsFailoverHost)
            {
                Model.ManagedSubStatus |= ManagedSubStatus.AgentUnmanaged;
            }
            if (host.InMaintenance)
            {
                Model.SetMaintenance(MaintenanceOwner.ProviderUser);
            }
            // When the host has no storage info or no scsiLun array, CollectedScsiLunObject is
            // left untouched.
            if (host.Storage != null && host.Storage.scsiLun != null)
            {
                host.CollectedScsiLunObject = new Dictionary<string, VMwareLun>();
                foreach (ScsiLun lun in host.Storage.scsiLun)
                {
                    // Each LUN is converted with its RDM availability; the "as" cast passes null
                    // when the LUN is not a HostScsiDisk. A null result from TryGetAndRegister is
                    // skipped. Entries are keyed by Uuid, so a later LUN with the same Uuid
                    // overwrites the earlier one.
                    VMwareLun source = data.TryGetAndRegister(
                        VMwareLun.Convert(lun, VMwareLun.IsRdmAvailable(host, lun as HostScsiDisk, data)));
                    if (source != null)
                    {
                        host.CollectedScsiLunObject[source.Uuid] = source;
                    }
                }
            }
        }
        /// <summary>
        /// Maps connected to Normal, disconnected to Stopping and notResponding to Abnormal; every
        /// other state becomes Unknown.
        /// </summary>
        static internal ConnectionStatus ConvertConnectionState(HostSystemConnectionState connState)
        {
            Logger.Information.Trace5("called : " + connState);
            switch (connState)
            {
                case HostSystemConnectionState.connected : return ConnectionStatus.Normal;
                case HostSystemConnectionState.disconnected : return ConnectionStatus.Stopping;
                case HostSystemConnectionState.notResponding : return ConnectionStatus.Abnormal;
                default : return ConnectionStatus.Unknown;
            }
        }
        static internal OperatingSystemStatus ConvertOSS(
            HostSystemConnectionState connState, HostSystemPowerState power)
        {
            Logger.Information.Trace5(
                "called : {0} {1}", connState, power);
            // Standby wins over connection state: a connected host in standBy reports Stopping,
            // not Running.
            if (power == HostSystemPowerState.standBy) return OperatingSystemStatus.Stopping;
            switch (connState)
            {
                case HostSystemConnectionState.connected : return OperatingSystemStatus.Running;
                case HostSystemConnectionState.disconnected : return OperatingSystemStatus.Stopping;
                case HostSystemConnectionState.notResponding : return OperatingSystemStatus.Unknown;
                default : return OperatingSystemStatus.Unknown;
            }
        }
        static internal PowerStatus ConvertPS(
            HostSystemConnectionState connState, HostSystemPowerState power)
        {
            Logger.Information.Trace5(
                "called : {0} {1}", connState, power);
            // Same precedence as the OS status: a connected host in standBy reports
            // PowerStatus.Off.
            if (power == HostSystemPowerState.standBy) return PowerStatus.Off;
            switch (connState)
            {
                case HostSystemConnectionState.connected : return PowerStatus.On;
                case HostSystemConnectionState.disconnected : return PowerStatus.Off;
                case HostSystemConnectionState.notResponding : return PowerStatus.Unknown;
                default : return PowerStatus.Unknown;
            }
        }
        static internal readonly string EXTENDED_HOST_UUID = "VMWARE_EXTENDED_HOST_UUID";
        /// <summary>
        /// <see cref="HostSystem"/> クラスを <see cref="VMwareHostMachine"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="host">変換対象のインスタンス。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareHostMachine Convert( HostSystem host, HostSystemCollectData data)
        {
            // Passing a null manager makes the worker skip WriteBack.
            return Convert(host, null, false, data);
        }

        /// <summary>
        /// <see cref="HostSystem"/> クラスを <see cref="VMwareHostMachine"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="host">変換対象のインスタンス。</param>
        /// <param name="isOnlyVMServer">VMServerのみ変換する場合にtrueを指定。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareHostMachine Convert(HostSystem host, bool isOnlyVMServer, HostSystemCollectData data)
        {
            return Convert(host, null, isOnlyVMServer, data);
        }

        /// <summary>
        /// <see cref="HostSystem"/> クラスを <see cref="VMwareHostMachine"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="host">変換対象のインスタンス。</param>
        /// <param name="manager">変換対象の <see cref="Manager"/> クラスインスタンス。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareHostMachine Convert(HostSystem host, Manager manager, HostSystemCollectData data)
        {
            return Convert(host, manager, false, data);
        }

        /// <summary>
        /// <see cref="HostSystem"/> クラスを <see cref="VMwareHostMachine"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="host">変換対象のインスタンス。</param>
        /// <param name="manager">変換対象の <see cref="Manager"/> クラスインスタンス。</param>
        /// <param name="isOnlyVMServer">VMServerのみ変換する場合にtrueを指定。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareHostMachine Convert(HostSystem host, Manager manager, bool isOnlyVMServer, HostSystemCollectData data)
        {
            Logger.Information.Trace1("called : " + host.Name);
            // Returns the cached structure, so a host reached through several paths is converted
            // only once.
            if (host.StructureObject != null) return (VMwareHostMachine)host.StructureObject;
            // A host without Config cannot be converted; the exception message carries the host
            // name.
            if (host.Config == null) throw new ZenvoNor.Provider.OperationException(
                string.Format(VMwareNs.Resource.InvalidVMServerConfiguration, host.Name));
            VMwareHostMachine hostModel = new VMwareHostMachine(host, data);
            Logger.Information.Trace1("created : " + hostModel.Model.Uuid);
            // Cached before the manager, the parts and the software are converted.
            host.StructureObject = hostModel;
            // VMServerManager
            var eManager = ZenvoNor.Provider.VM.VMware.ESXManager.Convert(host, isOnlyVMServer, data.DvSwitches);
            // Stored manager settings override the values derived from the host only when a
            // manager is supplied; the flag controls whether connection status is copied too.
            if (null != manager) eManager.WriteBack(manager, host.Conn.IsHostAgentType);
            hostModel.VMServerManager = eManager;
            // PartsGroup
            VMwarePartsGroup partsGroup = VMwarePartsGroup.Convert(host);
            // When no parts group is returned, PartsGroup is left unset and no CPU, memory, HBA or
            // NIC conversion runs.
            if (null == partsGroup) {
                // nothing to do
            }
            else {
                VMwareCpu[] cpus = VMwareCpu.Convert(host);
                Array.ForEach(cpus, partsGroup.PartsCollection.Add);
                VMwareMemory mem = VMwareMemory.Convert(host);
                // The memory conversion can return null, and a null is not added to the parts.
                if (null!=mem)partsGroup.PartsCollection.Add(mem);
                VMwareHba[] hbas = VMwareHba.Convert(host);
                Array.ForEach(hbas, partsGroup.PartsCollection.Add);
                VMwareNic[] nics = VMwareNic.Convert(host);
                Array.ForEach(nics, partsGroup.PartsCollection.Add);
                hostModel.PartsGroup = partsGroup;
            }
            // InstalledSoftware
            hostModel.InstalledSoftware = VMwareInstalledSoftware.Convert(host);
            return hostModel;
        }
    }

    /// <summary>
    /// VMware 用 VMServerManager 変換クラス。
    /// </summary>
    public class ESXManager : VMServerManagerStructure
    {
        /// <summary>
        /// Starts with port 443 and the host name. IpAddress is set only when the host name parses
        /// as an IP address; a DNS name throws, and the exception is ignored.
        /// </summary>
        private ESXManager(HostSystem host)
        {
            Model.Type = ManagerType.Vmware;
            Model.HostName = host.Name;
            Model.PortNo = 443;
            try
            {
                Model.IpAddress = System.Net.IPAddress.Parse(host.Name);
            }
            catch (System.Exception)  
            {
            }
            if (host.IsEmbeddedEsx)
            {
                Model.ProductName = "VMware ESXi";
            }
            else
            {
                Model.ProductName = "VMware ESX";
            }
            // Version is copied only when product info and its version are both present.
            if (host.Product != null && host.Product.version != null)
            {
                Model.Version = host.Product.version;
            }
            Model.ManagedStatus = ManagedStatus.Managed;
            try{
                // A stored manager that is Stopping keeps that status for host-agent connections;
                // in every other case the host's own connection state is mapped. If the manager
                // lookup throws, host-agent connections leave the status unset and only log an
                // error.
                Manager manager = DbUtil.FindManagerByHostSystem(host);
                if(manager.ConnectionStatus == ConnectionStatus.Stopping && host.Conn.IsHostAgentType){
                    Model.ConnectionStatus = manager.ConnectionStatus;
                }else{
                    Model.ConnectionStatus = VMwareHostMachine.ConvertConnectionState(host.ConnectionState);
                }
            }catch(Exception){
                if(host.Conn.IsHostAgentType){
                    Logger.Information.Error("Not Update Connection Status : "+host.Name);
                }else{
                    Model.ConnectionStatus = VMwareHostMachine.ConvertConnectionState(host.ConnectionState);
                }
            }
        }
        /// <summary>
        /// Host name, URL and IP are copied only when set, and the port only when positive.
        /// Connection status is copied only when IsEsxConn is true.
        /// </summary>
        internal void WriteBack(Manager manager,bool IsEsxConn) 
        {
            if (manager.IpAddress != null) Model.IpAddress = manager.IpAddress;
            if (manager.HostName != null && manager.HostName != string.Empty) Model.HostName = manager.HostName;
            if (manager.Url != null) Model.Url = manager.Url;
            // バグ修正対応、VMManagerを作成時にマネージャの情報が登録出来るように
            if (manager.PortNo > 0) Model.PortNo = manager.PortNo;
            // User ID, password and description are always overwritten, even with null.
            Model.UserId = manager.UserId;
            Model.Password = manager.Password;
            Model.Description = manager.Description;
            if(IsEsxConn){
                Model.ConnectionStatus = manager.ConnectionStatus;
            }
        }
        /// <summary>
        /// With isOnlyVMServer set, virtual machines and templates are skipped; virtual switches
        /// are converted either way.
        /// </summary>
        internal static ESXManager Convert(
            HostSystem host, bool isOnlyVMServer, DistributedVirtualSwitchBase[] dvSwitches)
        {
            Logger.Information.Trace5("called : " + host.Name);

            ESXManager hostModel = new ESXManager(host);
            if (!isOnlyVMServer) {
                HostDatastoreBrowserUtils browserUtils = null;
                // The registry value CollectDeltaFileSize must be 1 to browse datastores for VMDK
                // file info. It defaults to 0, and then a null browserUtils is passed to each
                // conversion.
                if (1 == RegistryUtility.TryGetDword("CollectDeltaFileSize", 0))
                {
                    var browser = new HostDatastoreBrowser(host.Conn, host.DatastoreBrowser);
                    browserUtils = new HostDatastoreBrowserUtils(browser);
                    browserUtils.CollectVmdkFileInfo(host.DatastoreObjects);
                }
                // VirtualMachine , Template
                foreach (VirtualMachine vm in host.VirtualMachines) {
                    // Each VM goes to the template or the VM collection by its Template flag; a
                    // null conversion result is dropped.
                    if (vm.Template) 
                    {
                        VMwareTemplate template = VMwareTemplate.Convert(vm, browserUtils, dvSwitches);
                        if (null != template) hostModel.TemplateCollection.Add(template);
                    }
                    else 
                    {
                        VMwareVirtualMachine model = VMwareVirtualMachine.Convert(vm, browserUtils, dvSwitches);
                        if (null != model) hostModel.VMCollection.Add(model);
                    }
                }
            }
            // The network info is built from the shared switch array with no portgroup list; its
            // switches feed the switch collection.
            HostNetworkInfoObject networkInfo = new HostNetworkInfoObject(host.NetworkInfo, dvSwitches, null);
            Array.ForEach(VMwareSwitch.Convert(host, networkInfo), hostModel.VirtualSwitchCollection.Add);
            Logger.Information.Trace5("ok : " + host.Name);
            return hostModel;
        }
    }       

}
