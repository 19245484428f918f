/*
 * Applies a batch of network requests to a Hyper-V server through WMI. It can create port groups
 * or external virtual switches bound to physical NICs, change a port group's VLAN, name and
 * bandwidth, and remove port groups. WorkerImpl first sorts the profiles into add, modify and
 * remove lists, then runs those lists in that order against the scope obtained for the VM server.
 * Switch creation and NIC binding finish asynchronously, so the code either waits on a returned
 * job or polls the NIC's IsBound flag. When all requests are applied, the server's network state
 * is reread into the CMDB under a lock on the scope, and the switch named in vsElementName is
 * looked up for callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Collections;
using System.Data;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.VM.HyperV
{

    /// <summary>
    /// VMServerConfigureNetwork on HyperV server
    /// </summary>
    public class ConfigureNetwork : HyperVMachineOperation, IConfigureNetwork
    {
        private Manager vmServerManager;
        public Manager VMServerManager { get { return vmServerManager; } }
        private Machine vmServerMachine;
        public Machine VmServerMachine { get { return vmServerMachine; } }
        private NetworkDevice networkDevice;
        public NetworkDevice NetworkDevice { get { return networkDevice; } }
        private PhysicalGroup datacenter;
        public PhysicalGroup Datacenter { get { return datacenter; } }
        private IList<NetworkProfile> networkProfiles;
        public IList<NetworkProfile> NetworkProfiles { get { return networkProfiles; } }

        /// <summary>
        /// Assigned at the start of WorkerImpl, and every WMI helper below reads it, so none of
        /// them may run before WorkerImpl assigns it.
        /// </summary>
        private HyperVScope scope;
        /// <summary>
        /// These three lists are filled only by AnalyzeRequests, and WorkerImpl drains them in add,
        /// modify, remove order.
        /// </summary>
        private List<NetworkProfile> AddRequestList = new List<NetworkProfile>();
        private List<NetworkProfile> RemoveRequestList = new List<NetworkProfile>();
        private List<NetworkProfile> ModifyRequestList = new List<NetworkProfile>();
        /// <summary>
        /// Holds the switch name chosen or reused by the last physical add request processed.
        /// CompleteNetworkDevice reads it to find the resulting device, and it stays empty when no
        /// physical add ran.
        /// </summary>
        private string vsElementName = string.Empty;

        public ConfigureNetwork(Manager manager, Manager vmServerManager, Machine vmServerMachine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.networkDevice = networkDevice;
            this.datacenter = datacenter;
            this.networkProfiles = networkProfiles;

        }

        /// <summary>
        /// Worker
        /// </summary>
        protected override void WorkerImpl()
        {
            AnalyzeRequests(networkProfiles);
            // The scope must be assigned before any of the operations below, because all of them
            // call through it.
            scope = HyperVOperation.GetScope(vmServerManager);

            // Porgroup add or connect physical NIC 
            if (AddRequestList.Count > 0)
            {
                // The order is fixed: adds, then modifies, then removes. An exception from any
                // step stops the remaining steps and also skips the CMDB refresh below.
                AddOperation(AddRequestList);
            }
            // Portgroup set. 
            if (ModifyRequestList.Count > 0)
            {
                ModifyOperation(ModifyRequestList);
            }
            // Portgroup/Virtualswitch remove
            if (RemoveRequestList.Count > 0)
            {
                RemoveOpertion(RemoveRequestList);
            }

            // to make sure network setting be synchoronized under vmserver 
            lock (scope)
            {
                // Other operations, such as DeleteDatastoreFile, lock the object GetScope returns,
                // so locking on it serializes this refresh with them. update rereads the server
                // state before it is converted into a host model and written to the CMDB.
                scope.update();
                HyperVHostMachine host = HyperVHostMachine.Convert(vmServerManager, scope, null);
                CmdbUtility.UpdateVMServer(vmServerMachine, host, true, new NotifyMessageDelegate(NotifyMessage));
            }
            // Runs after the CMDB refresh, so the name lookup sees the refreshed records.
            CompleteNetworkDevice();
        }

        /// <summary>
        /// AddOperation
        /// </summary>
        /// <param name="AddRequestList"></param>
        internal void AddOperation(List<NetworkProfile> AddRequestList)
        {
            // A Group entry creates a port group on networkDevice, and a Physical entry ends with
            // an external virtual switch on the NIC. An entry of any other type matches no case
            // and is skipped.
            foreach (NetworkProfile profile in AddRequestList)
            {
                switch (profile.Type)
                {
                    case NetworkType.Group:
                        scope.CreatePortGroup(networkDevice, profile);
                        break;
                    case NetworkType.Physical:
                        {
                            bool isBound;
                            ManagementObject vSwitch;
                            // check if NIC is bound to another virtual switch which will not be removed if switch is set in SVF.
                            ManagementObject wmiNIC = GetNICByIndex(profile.IndexId, out isBound);
                            try
                            {
                                // A NIC that is already bound keeps its switch. Only that switch's
                                // ElementName is recorded in vsElementName, and no new switch is
                                // created.
                                if (isBound)
                                {
                                    vSwitch = scope.GetVirtualSwitchOfNIC(wmiNIC);
                                    try
                                    {
                                        vsElementName = HyperVWMIBase.GetString(vSwitch, "ElementName");
                                        HyperVOperation.Debug.Log(String.Format("Physical NIC{0}({1}) has a virtual switch({2}) connected. reuse it.", profile.IndexId, HyperVWMIBase.GetString(wmiNIC, "ElementName"), vsElementName));
                                    }
                                    finally
                                    {
                                        if (vSwitch != null) vSwitch.Dispose();
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(profile.ConnectedDevice))
                                    {
                                        // Builds a name from the NIC index, e.g. IndexId 2 gives
                                        // "Virtual Network#2". If a switch with that name already
                                        // exists, the whole operation is aborted and the switch is
                                        // not reused.
                                        vsElementName = string.Format("{0}{1}", "Virtual Network#", profile.IndexId);
                                        if (scope.CheckVirtualSwitchDuplicate(vsElementName))
                                        {
                                            throw new OperationException(string.Format(Resources.MSG_DUPLICATE_VIRTUALSWITCH_AUTO_DISTRIBUTE, profile.IndexId, vsElementName));
                                        }
                                    }
                                    else
                                    {
                                        // A name given in ConnectedDevice is used as it stands,
                                        // and it must not already be in use either.
                                        vsElementName = profile.ConnectedDevice;
                                        if (scope.CheckVirtualSwitchDuplicate(vsElementName))
                                        {
                                            throw new OperationException(string.Format(Resources.MSG_DUPLICATE_VIRTUALSWITCH, vsElementName));
                                        }
                                    }
                                    // On WS2012 R2 or later, the switch is created together with
                                    // the NIC in one call whose job is awaited. On older hosts,
                                    // the switch is created first, the NIC is connected
                                    // separately, and the NIC is then polled until it reports
                                    // bound.
                                    if (scope.IsLaterWS2012R2)
                                    {
                                        uint outValue = scope.CreateVirtualSwitchV2(wmiNIC, vsElementName, out job);
                                        WaitForJobCompleted(outValue);
                                    }
                                    else
                                    {
                                        vSwitch = scope.CreateVirtualSwitch(vsElementName);
                                        ConnectNicToVirtualSwitch(wmiNIC, vSwitch);
                                    }
                                }
                            }
                            finally
                            {
                                // The NIC object from GetNICByIndex is owned here, so it is
                                // disposed whichever path was taken.
                                if (wmiNIC != null) wmiNIC.Dispose();
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Handles only Group entries. It checks the inputs, changes the port group's name or VLAN
        /// when the stored record differs, and then applies or removes bandwidth limits on the VM
        /// NICs in that group.
        /// </summary>
        internal void ModifyOperation(List<NetworkProfile> ModifyRequestList)
        {
            foreach (NetworkProfile profile in ModifyRequestList)
            {
                switch (profile.Type)
                {
                    case NetworkType.Group:
                        {
                            // Both checks throw before any WMI change, so a bad entry leaves
                            // earlier entries applied and later ones untouched.
                            if (null == networkDevice || string.IsNullOrEmpty(networkDevice.Name))
                            {
                                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "virtual switch"));
                            }
                            if (profile.TargetGuid == Guid.Empty)
                            {
                                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "port group TargetGuid"));
                            }

                            // device is the record currently stored in the CMDB, and the WMI
                            // lookups below match on its old name and VLAN.
                            DeviceVlan device = GetVlanIdByTargetGuid(networkDevice, profile.TargetGuid);
                            // only when device/name is different, we call Cmdb to update the existed portgroup.
                            if (device.VlanId != profile.VlanId || device.Name != profile.Name)
                            {
                                ManagementObject wmiVSwitch = scope.GetVirtualSwitch(networkDevice.Name);
                                try
                                {
                                    if (null == wmiVSwitch)
                                    {
                                        throw new OperationException(String.Format(Resources.MSG_VIRTUALSWITCH_NOT_FOUND, networkDevice.Name));
                                    }
                                    // Validation against the scope happens before either path
                                    // changes anything.
                                    scope.CheckPortGroupModifyInfo(networkDevice.Name, device, profile);
                                    if (scope.IsLaterWS2012R2)
                                    {
                                        ModifyPortGroupV2(wmiVSwitch, device, profile);
                                    }
                                    else
                                    {
                                        scope.ModifyPortGroup(wmiVSwitch, device, profile);
                                    }
                                }
                                finally
                                {
                                    if (wmiVSwitch != null) wmiVSwitch.Dispose();
                                }
                            }
                            // set bandwidth to trafficshaping.
                            if (!profile.BandControl.Equals(BandControlType.None))
                            {
                                // virtual switch or port group switch bandwith. Only at least WS2012 support.
                                if (scope.IsLaterWS2012)
                                {
                                    // Bandwidth is applied on every modify that has BandControl
                                    // set, even when the name and VLAN are unchanged. The MACs are
                                    // narrowed to NICs whose VM is hosted by the manager that owns
                                    // the switch, and each matching synthetic adapter is changed
                                    // by one awaited job.
                                    NetworkDevice nd = DaoUtility.GetNetworkDeviceByVlan(device);
                                    Manager mgr = DaoUtility.GetManagerBySwitch(nd);
                                    // Passes profile.Name, the new port group name, rather than
                                    // device.Name.
                                    List<string> macList = GetMacListByPortgroup(mgr, profile.Name);
                                    List<ManagementObject> wmiSyntheticEthernetList = scope.GetSyntheticEthernetListByMac(macList);
                                    if (profile.BandControl.Equals(BandControlType.Enable))
                                    {
                                        TrafficShapingInfo data = new TrafficShapingInfo();
                                        data.AverageBandwidth = profile.AverageBandwidth;
                                        data.BurstSize = profile.BurstSize;
                                        data.PeakBandwidth = profile.PeakBandwidth;
                                        foreach (ManagementObject syntheticEthernet in wmiSyntheticEthernetList)
                                        {
                                            uint outReturn = scope.EnableBandControl(syntheticEthernet, scope, data, out job);
                                            WaitForJobCompleted(outReturn);
                                        }
                                        HyperVOperation.Debug.Log("Enable BandWidthControl, Ave:{0}, Peak:{1}, Burstsize:{2}, Portgroup:{3}, NIC COUNT:{4}",
                                            data.AverageBandwidth, data.PeakBandwidth, data.BurstSize, profile.Name, wmiSyntheticEthernetList.Count);
                                    }
                                    // A BandControl value other than Enable or Disable does
                                    // nothing here.
                                    if (profile.BandControl.Equals(BandControlType.Disable))
                                    {
                                        foreach (ManagementObject syntheticEthernet in wmiSyntheticEthernetList)
                                        {
                                            uint outReturn = scope.DisableBandControl(syntheticEthernet, scope, out job);
                                            WaitForJobCompleted(outReturn);
                                        }
                                        HyperVOperation.Debug.Log("Disable BandWidthControl, Portgroup:{0}, NIC COUNT:{1}",
                                            profile.Name, wmiSyntheticEthernetList.Count);
                                    }
                                }
                                else
                                {
                                    HyperVOperation.Debug.Log("BandWidthControl is not supported before windows server 2012.");
                                    // Hosts older than 2012 reject bandwidth requests with an
                                    // error, but any rename or VLAN change made above has already
                                    // been applied.
                                    throw new OperationException(Resources.MSG_VMS_BANDWIDTH_NOT_SUPPORTED);
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Finds every port allocation on this switch whose port name is the old group name, sets
        /// the new VLAN on each, renames them if the name changed, and finally records the change
        /// through ModifyRegPortGroup.
        /// </summary>
        internal void ModifyPortGroupV2(ManagementObject vSwitch, DeviceVlan device, NetworkProfile profile)
        {
            string switchName = HyperVWMIBase.GetString(vSwitch, "Name");
            uint ret;
            List<ManagementObject> EPASDlist = new List<ManagementObject>();

            lock (scope)
            {
                // The lookup uses device.Name, the old name, so it must run before the rename
                // below.
                EPASDlist = scope.GetAllEthernetPortAllocationSettingDataByPortElementName(switchName, device.Name);

                if (EPASDlist.Count > 0)
                {
                    foreach (ManagementObject instance in EPASDlist)
                    {
                        try
                        {
                            ret = scope.SetVlanIdV2(instance.Path, profile.VlanId, out job);
                            WaitForJobCompleted(ret);
                        }
                        // if job is already running by another thread, may raise InvalidException, retry again.
                        // while sleep the second , maximum time to run job must be less then 2 times of sleeping time. or the function may be fault.
                        catch
                        {
                            // One retry follows a one-second pause. If the retry also fails, the
                            // exception leaves the loop and later allocations stay unchanged.
                            System.Threading.Thread.Sleep(1000);
                            ret = scope.SetVlanIdV2(instance.Path, profile.VlanId, out job);
                            WaitForJobCompleted(ret);
                        }
                    }

                    if (!device.Name.Equals(profile.Name))
                    {
                        List<string> instanceList = new List<string>();
                        foreach (ManagementObject instance in EPASDlist)
                        {
                            // All renamed allocations are serialized as CIM DTD 2.0 text and sent
                            // in a single ModifyResourceSettings job.
                            instance["ElementName"] = profile.Name;
                            instanceList.Add(instance.GetText(TextFormat.CimDtd20));
                        }
                        if (instanceList.Count > 0)
                        {
                            ret = HyperVWMIV2.ModifyResourceSettings(scope, instanceList.ToArray(), out job);
                            WaitForJobCompleted(ret);
                        }
                    }
                }
            }
            // Runs outside the lock, and runs even when no allocation matched, passing both the
            // old and new name and the old and new VLAN.
            scope.ModifyRegPortGroup(switchName, device.Name, profile.Name, device.VlanId, profile.VlanId);
            return;
        }

        /// <summary>
        /// RemoveOpertion
        /// </summary>
        /// <param name="RemoveRequestList"></param>
        internal void RemoveOpertion(List<NetworkProfile> RemoveRequestList)
        {
            // Handles only Group entries. The list is reset for each profile, so ports found for
            // one group are never reused for the next.
            List<ManagementObject> allPortsInPortgroup = new List<ManagementObject>();
            foreach (NetworkProfile profile in RemoveRequestList)
            {
                allPortsInPortgroup = new List<ManagementObject>();
                switch (profile.Type)
                {
                    case NetworkType.Group:
                        {
                            if (null == networkDevice || string.IsNullOrEmpty(networkDevice.Name))
                            {
                                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "virtual switch"));
                            }
                            if (profile.TargetGuid == Guid.Empty)
                            {
                                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "port group TargetGuid"));
                            }

                            DeviceVlan vlan = GetVlanIdByTargetGuid(networkDevice, profile.TargetGuid);
                            // A client VLAN whose name equals the switch's default group name
                            // cannot be removed. That name is computed by
                            // Converter.NetworkNameToTALTANOR from the switch name and VLAN ID.
                            if (vlan.Type.Equals(VlanType.Client) && vlan.Name.Equals(Converter.NetworkNameToTALTANOR(networkDevice.Name, vlan.VlanId)))
                            {
                                throw new OperationException(String.Format(Resources.MSG_DEFAULT_PORT_GROUP_DELETE_ERRER, vlan.Name));
                            }
                            ManagementObject wmiVSwitch = scope.GetVirtualSwitch(networkDevice.Name);
                            try
                            {
                                string switchName = HyperVWMIBase.GetString(wmiVSwitch, "Name");
                                // On WS2012 R2 or later, a group counts as in use when any port
                                // allocation on the switch carries its name. Otherwise its value
                                // is deleted under the friendly name, and any nonzero result is
                                // treated as a failure.
                                if (scope.IsLaterWS2012R2)
                                {
                                    allPortsInPortgroup = scope.GetAllEthernetPortAllocationSettingDataByPortElementName(switchName, vlan.Name);
                                    if (allPortsInPortgroup.Count != 0)
                                    {
                                        throw new OperationException(String.Format(Resources.MSG_PORT_GROUP_INUSE, vlan.Name));
                                    }
                                    uint HRESULT = HyperVWMI.DeleteValue(scope, switchName, scope.GetPortGroupFriendlyName(vlan.Name));
                                    if (HRESULT != 0)
                                    {
                                        throw new OperationException(String.Format(Resources.MSG_PORTGROUP_REMOVE_FAILED, vlan.VlanId));
                                    }
                                }
                                else
                                {
                                    // On older hosts, ports are matched by VLAN ID and removed
                                    // only when no VM uses them. A group with no ports needs no
                                    // action here.
                                    allPortsInPortgroup = scope.GetAllPortsInPortGroupByVlanID(switchName, vlan.VlanId);
                                    if (allPortsInPortgroup.Count > 0)
                                    {
                                        if (scope.HasVmInPortGroup(switchName, allPortsInPortgroup))
                                        {
                                            throw new OperationException(String.Format(Resources.MSG_PORT_GROUP_INUSE, vlan.Name));
                                        }
                                        scope.RemovePortGroup(allPortsInPortgroup, vlan.VlanId);
                                    }
                                }
                            }
                            finally
                            {
                                if (wmiVSwitch != null) wmiVSwitch.Dispose();
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// AnalyzeRequests
        /// </summary>
        /// <param name="networkProfiles"></param>
        internal void AnalyzeRequests(IList<NetworkProfile> networkProfiles)
        {
            // A null list leaves all three request lists empty, so WorkerImpl then does only the
            // CMDB refresh.
            if (networkProfiles != null)
            {
                // A leading Virtual add followed by more entries means creating a switch on a NIC.
                // The first entry is dropped, and every later entry goes to the add list whatever
                // its Request. For example, [Virtual/Add, Physical/Add index 1] yields an add list
                // holding only the physical entry.
                if (ProfileRequest.Add == networkProfiles[0].Request && NetworkType.Virtual == networkProfiles[0].Type && 1 < networkProfiles.Count)
                {
                    HyperVOperation.Debug.Log("Add virtual switch({0}) and connect to physical NIC(Index:{1}).", networkProfiles[0].Name, networkProfiles[1].IndexId);
                    for (int i = 1; i < networkProfiles.Count; i++)
                        AddRequestList.Add(networkProfiles[i]);
                }
                else
                {
                    foreach (NetworkProfile profile in networkProfiles)
                    {
                        // Types other than Virtual, Physical and Group are logged and skipped.
                        // Virtual entries pass this check, but no operation acts on them.
                        if (profile.Type != NetworkType.Virtual && profile.Type != NetworkType.Physical && profile.Type != NetworkType.Group)
                        {
                            HyperVOperation.Debug.Log("Invalid Network Type: {0}", profile.Type.ToString());
                            continue;
                        }

                        HyperVOperation.Debug.Log("NIC Request: {0}, {1}", profile.Request.ToString(), profile.Type.ToString());
                        // Each accepted entry goes into exactly one list according to its Request,
                        // and an unknown request is logged and dropped.
                        switch (profile.Request)
                        {
                            case ProfileRequest.Add:
                                AddRequestList.Add(profile);
                                break;
                            case ProfileRequest.Remove:
                                RemoveRequestList.Add(profile);
                                break;
                            case ProfileRequest.Modify:
                                ModifyRequestList.Add(profile);
                                break;
                            default:
                                HyperVOperation.Debug.Log("Invalid Network Request: {0}", profile.Request.ToString());
                                continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fails fast on a null switch and starts the connect job. It then polls the NIC until it
        /// reports bound, instead of waiting on the job.
        /// </summary>
        internal void ConnectNicToVirtualSwitch(ManagementObject nic, ManagementObject vSwitch)
        {
            if (null == vSwitch)
            {
                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "virtual switch object"));
            }
            scope.ConnectVirtualSwitch2NIC(vSwitch, nic, out job);
            WaitForJobFinish(nic, true);
        }


        /// <summary>
        /// GetVlanIdByTargetId
        /// </summary>
        /// <param name="model"></param>
        /// <param name="TargetGuid"></param>
        /// <returns></returns>
        internal DeviceVlan GetVlanIdByTargetGuid(NetworkDevice model, Guid TargetGuid)
        {
            // Reads every VLAN record of the device inside a CMDB transaction, which is disposed
            // on return. The first record whose Identifier equals the GUID is returned, and no
            // match throws after the transaction closes.
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DeviceVlan dao = t.GetDao<ConfigurationManagement.Dao.DeviceVlan>();
                foreach (DeviceVlan deviceVlan in dao.Enumerate(model))
                {
                    if (deviceVlan.Identifier == TargetGuid)
                    {
                        return deviceVlan;
                    }
                }
            }
            throw new OperationException(String.Format(Resources.MSG_VLANID_NOT_FOUND, TargetGuid));
        }

        /// <summary>
        /// GetNICByIndex
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isBound"></param>
        /// <returns></returns>
        internal ManagementObject GetNICByIndex(int index, out bool isBound)
        {
            // isBound stays false on every path that throws.
            isBound = false;
            string physicalNICMac = "";
            // The NIC index is compared as text with the Location of the server's network parts,
            // e.g. index 3 matches Location "3", and the first match supplies the MAC.
            List<Parts> PartsList = DaoUtility.GetParts(vmServerMachine, PartsType.Net);
            if (null == PartsList)
            {
                throw new OperationException(String.Format(Resources.MSG_PHYSICALNIC_NOT_FOUND, index));
            }
            foreach (Parts parts in PartsList)
            {
                if (!string.IsNullOrEmpty(parts.Location) && parts.Location.Equals(index.ToString()))
                {
                    physicalNICMac = parts.Address;
                    HyperVOperation.Debug.Log("Physical NIC found({0}).", physicalNICMac);
                    break;
                }
            }

            if (!string.IsNullOrEmpty(physicalNICMac))
            {
                if (scope.IsLaterWS2012)
                {
                    // On WS2012 or later, a team port with this MAC takes precedence. A copy is
                    // returned, since the one read is disposed when the using block ends.
                    using (ManagementObject teamExternalEthernetPort = scope.GetNicTeamingExternalEthernetPortByMAC(physicalNICMac))
                    {
                        if (teamExternalEthernetPort != null)
                        {
                            isBound = bool.Parse(teamExternalEthernetPort["IsBound"].ToString());
                            return (ManagementObject)teamExternalEthernetPort.Clone();
                        }
                    }
                }

                // Exactly one external port must carry the MAC. None means not found, and more
                // than one is reported as unsupported NIC teaming.
                using (ManagementObjectCollection collection = scope.GetExternalEthernetPortByMAC(physicalNICMac))
                {
                    if (null == collection || 0 == collection.Count)
                    {
                        throw new OperationException(String.Format(Resources.MSG_PHYSICALNIC_NOT_FOUND, index));
                    }
                    else if (1 < collection.Count)
                    {
                        throw new OperationException(String.Format(Resources.MSG_NIC_TEAMING_NOT_SUPPORT));
                    }
                    else
                    {
                        foreach (ManagementObject nic in collection)
                        {
                            isBound = bool.Parse(nic["IsBound"].ToString());
                            // AddOperation disposes the object returned here.
                            return nic;
                        }
                    }
                }
                throw new OperationException(String.Format(Resources.MSG_PHYSICALNIC_NOT_FOUND, index));
            }
            else
            {
                throw new OperationException(String.Format(Resources.MSG_PHYSICALNIC_NOT_FOUND, index));
            }
        }

        /// <summary>
        /// Router bandwith network
        /// </summary>
        internal List<string> GetMacListByPortgroup(Manager manager, string portGroupName)
        {
            // Collects the MACs of NICs in the named port group whose VM is hosted by the given
            // manager, comparing managers by Identifier. A MAC shared by several matching machines
            // is added once per machine.
            List<string> list = new List<string>();
            List<Parts> partsList = DaoUtility.GetPartsByPortgroup(portGroupName, PartsType.Net);
            foreach (Parts parts in partsList)
            {
                List<Machine> machineList = DaoUtility.GetMachinesByMacAddress(parts.Address);
                foreach (Machine machine in machineList)
                {
                    Manager mgr = DaoUtility.GetHostManagerByVM(machine);
                    if (mgr.Identifier.Equals(manager.Identifier))
                    {
                        list.Add(parts.Address);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// A null switch is ignored. Otherwise the external port is torn down, the code polls until
        /// that port reports unbound, and only then is the switch deleted; a switch with no
        /// external port throws.
        /// </summary>
        internal void DestroyExternalVirtualSwitch(ManagementObject vs)
        {
            if (null == vs)
            {
                return;
            }

            ManagementObject defaultBoundNic = null;
            ManagementObject externalPort = null;
            scope.GetVirtualSwitchEthernetPorts(HyperVWMIBase.GetString(vs, "Name"), out externalPort, out defaultBoundNic);
            if (null != externalPort)
            {
                HyperVJob tearDownJob;
                ManagementPath externalPortPath = externalPort.Path;
                ManagementPath defaultBoundNicPath = null == defaultBoundNic ? null : defaultBoundNic.Path;
                scope.TearDownVirtualSwitch(externalPortPath, defaultBoundNicPath, out tearDownJob);
                //Wait for virtual switch work done.
                WaitForJobFinish(externalPort, false);
                scope.DeleteVirtualSwitch(vs.Path);
            }
            else
            {
                throw new OperationException(String.Format(Resources.MSG_VIRTUALSWITCH_ABNORMAL, HyperVWMIBase.GetString(vs, "ElementName")));
            }
        }

        /// <summary>
        /// WaitForJobFinish
        /// </summary>
        internal void WaitForJobFinish(ManagementObject nic, bool waitedResult)
        {
            // Polls up to 20 times, one second apart, about 20 seconds in all. Each attempt
            // rereads the NIC's Msvm_ExternalEthernetPort by DeviceID and stops once IsBound
            // equals waitedResult.
            int count = 0;
            while (count < 20)
            {
                try
                {
                    string condition = HyperVWMIBase.Condition("DeviceID", nic["DeviceID"].ToString());
                    using (ManagementObject externalNic = scope.GetSelectedInstance("Msvm_ExternalEthernetPort", condition))
                    {
                        if (externalNic != null)
                        {
                            if (bool.Parse(externalNic["IsBound"].ToString()).Equals(waitedResult))
                            {
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }
                // An exception while reading counts as a failed attempt and is ignored, so a
                // passing WMI error costs only one poll.
                HyperVOperation.Debug.Log("Try to get scope connection again.");

                // wait for ws2012 cache data update
                System.Threading.Thread.Sleep(1000);

                count++;
            }
            // The timeout message depends on whether binding or unbinding was being awaited.
            if (waitedResult)
            {
                throw new OperationException(String.Format(Resources.MSG_CONNECT_VIRTUALSWITCH_NIC_FAILED));
            }
            else
            {
                throw new OperationException(String.Format(Resources.MSG_DISCONNECT_VIRTUALSWITCH_NIC_FAILED));
            }
        }

        /// <summary>
        /// For MSM log, return new virtual switch
        /// </summary>
        internal void CompleteNetworkDevice()
        {
            // Any Virtual profile replaces networkDevice with the virtual device named
            // vsElementName on the VM server, which the NetworkDevice property then exposes. With
            // no Virtual profile, the original device stays.
            foreach (NetworkProfile request in networkProfiles)
            {
                if (request.Type == NetworkType.Virtual)
                {
                    networkDevice = DaoUtility.GetNetworkDeviceByName(vmServerManager, vsElementName, NetworkDeviceType.Virtual);
                }
            }
        }
    }
}
