/*
 * Manages Hyper-V virtual switch ports and "port groups" through WMI. It finds which VM
 * connections point at a switch, creates and deletes switch ports, resolves a NIC's network name,
 * builds a switch's VLAN list, and creates, checks, modifies and removes port groups, along with
 * VLAN and bandwidth feature settings. Most operations branch on IsLaterWS2012 or IsLaterWS2012R2.
 * The older path works on switch ports and VLAN endpoint setting data; the R2 path works on
 * ethernet port allocation data and feature settings that return a HyperVJob. On WS2012 and later,
 * a port group is recognised by an element name starting with PORT_GROUP_NAME_PREFIX.
 */
using System;
using System.Collections.Generic;

using System.Management;

using ZenvoNor.Provider;

using ArrayList = System.Collections.ArrayList;
using Resources = ZenvoNor.Provider.VM.HyperV.Resources;
using Converter = ZenvoNor.Provider.VM.HyperV.Converter;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Scopeクラス
    /// </summary>
    internal partial class HyperVScope : HyperVWMIBase,
        IHyperVMachine
    {
        /// <summary>
        /// Collects the port Name key of every ResourceType 10 allocation whose first Connection
        /// path names vsName as its SystemName. For example, a Connection[0] path carrying Name=P1
        /// and SystemName=SW adds "P1" when vsName is "SW". The comparison is an ordinal,
        /// case-sensitive Equals.
        /// </summary>
        internal List<String> GetVirtualSwitchPortsConnectVm(string vsName)
        {
            List<String> list = new List<String>();
            // A null or empty switch name returns an empty list without running the WMI query.
            if (string.IsNullOrEmpty(vsName))
            {
                return list;
            }

            string query = HyperVWMIBase.Condition("ResourceType", 10);
            SelectQuery query1 = new SelectQuery(CLASS_CIM_RESOURCE_ALLOCATION_SETTING_DATA, query);

            using (ManagementObjectCollection col = HyperVWMI.GetInstances(this.Scope, query1))
            {
                foreach (ManagementObject mo in col)
                {
                    // The inner using disposes each enumerated object when its iteration ends,
                    // including iterations left early through continue.
                    using (ManagementObject _mo = mo)
                    {
                        if (mo[PROPERTY_CONNECTION] == null)
                        {
                            continue;
                        }

                        // The "as" cast yields null for a value that is not a string array, so
                        // such entries are skipped rather than throwing.
                        string[] connection = mo[PROPERTY_CONNECTION] as string[];
                        if (connection == null || connection.Length == 0 
                            || string.IsNullOrEmpty(connection[0]))
                        {
                            continue;
                        }

                        string memberName = GetPropertyFromWMIPath(connection[0], PROPERTY_NAME);
                        string systemName = GetPropertyFromWMIPath(connection[0], PROPERTY_SYSTEM_NAME);

                        // A connection path that lacks either key cannot be matched to a switch,
                        // so it is logged and ignored.
                        if (string.IsNullOrEmpty(memberName) || string.IsNullOrEmpty(systemName))
                        {
                            Debug.Log("Unknown Port Format: {0}", connection[0]);
                            continue;
                        }

                        if (systemName.Equals(vsName))
                        {
                            list.Add(memberName);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true as soon as the Name of any port in portList appears among the ports that
        /// VMs connect to on vsName. An empty portList, or a switch with no VM connections, returns
        /// false. The port objects are only read here, not disposed.
        /// </summary>
        internal bool HasVmInPortGroup(string vsName, List<ManagementObject> portList)
        {
            List<String> list = GetVirtualSwitchPortsConnectVm(vsName);

            foreach(ManagementObject _port in portList)
            {
                if (list.Contains(GetString(_port, PROPERTY_NAME)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when at least one VM allocation's first connection names this switch. Callers can
        /// use it to keep a switch in use from being removed.
        /// </summary>
        internal bool HasVmConnecteVirtualSwitch(string vsName)
        {
            List<String> list = GetVirtualSwitchPortsConnectVm(vsName);

            if (list.Count > 0)
            {
                Debug.Log("Virtual switch({0}) has vm connected.", vsName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A fresh GUID string serves as the instance ID. It also becomes the element name when
        /// none is given, so the created port always has a non-empty name.
        /// </summary>
        internal ManagementObject CreateSwitchPort(ManagementObject vs, String elementName)
        {
            string instanceId = System.Guid.NewGuid().ToString();
            if (string.IsNullOrEmpty(elementName))
            {
                elementName = instanceId;
            }
            return HyperVWMI.CreateSwitchPort(this, elementName, instanceId, vs);
        }

        /// <summary>
        /// This overload passes the path straight to HyperVWMI.DeleteSwitchPort. It skips the
        /// in-use checks of the ManagementPath overload and discards the return value.
        /// </summary>
        internal void DeleteSwitchPort(string port)
        {
            HyperVWMI.DeleteSwitchPort(this, new ManagementPath(port));
        }

        /// <summary>
        /// Deletes the port only when no emulated or synthetic NIC setting still has it as its
        /// first Connection. A null path, or a port still referenced by a NIC, returns 0 without
        /// deleting anything.
        /// </summary>
        internal UInt32 DeleteSwitchPort(ManagementPath port)
        {
            if (port == null)
                return 0;

            // Checks emulated (legacy) NIC settings first. The synthetic ones are checked in a
            // second pass below.
            SelectQuery qemualoc = new SelectQuery(CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA);

            using (ManagementObjectCollection col = HyperVWMI.GetInstances(this.Scope, qemualoc))
            {
                foreach (ManagementObject mo in col)
                {
                    using (ManagementObject _mo = mo)
                    {
                        // The direct cast throws InvalidCastException if the property holds a
                        // non-array value. A null value casts to null and is filtered out by the
                        // next test.
                        string[] connection = (string[])mo[PROPERTY_CONNECTION];
                        if (connection != null && connection.Length != 0 
                            && connection[0] != String.Empty && port.Path.Equals(connection[0]))
                        {
                            // Returning from inside the using blocks disposes the current object
                            // and the collection. The port is left in place because a NIC still
                            // connects to it.
                            return 0;
                        }
                    }
                }
            }

            SelectQuery qemuala = new SelectQuery(CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA);

            using (ManagementObjectCollection col = HyperVWMI.GetInstances(this.Scope, qemuala))
            {
                foreach (ManagementObject mo in col)
                {
                    using (ManagementObject _mo = mo)
                    {
                        string[] connection = (string[])mo[PROPERTY_CONNECTION];
                        if (connection != null && connection.Length != 0 
                            && connection[0] != String.Empty && port.Path.Equals(connection[0]))
                        {
                            return 0;
                        }
                    }
                }
            }
            // Reached only when neither NIC class references the path, so the port is unused and
            // gets removed.
            return HyperVWMI.DeleteSwitchPort(this, port);
        }

        /// <summary>
        /// On WS2012 R2 and later, all paths are removed in one RemoveResourceSettings call, and
        /// its return code and job are passed back. Earlier versions delete the ports one by one
        /// through the checked DeleteSwitchPort, ignore each result, return 0 and set job to null.
        /// </summary>
        internal UInt32 DeletePorts(List<ManagementPath> ports, out HyperVJob job)
        {
            if (IsLaterWS2012R2)
            {
                return HyperVWMIV2.RemoveResourceSettings(this, ports.ToArray(),out job);
            }
            else
            {
                foreach(ManagementPath port in ports)
                {
                    DeleteSwitchPort(port);
                }
                job = null;
                return 0;
            }
        }

        /// <summary>
        /// Resolves a NIC's network name from its Connection array in the older WMI model. The
        /// first entry is a switch port path whose Name and SystemName keys give the port and the
        /// switch. With a NetInfo, resolution is delegated to it. Without one, the VLAN ID and the
        /// switch element name are read live. Returns null on any lookup failure.
        /// </summary>
        internal string GetNetworkName(String[] Connection, NetInfo netinfo)
        {
            if (Connection != null && Connection.Length != 0 && !string.IsNullOrEmpty(Connection[0]))
            {
                string portName = GetPropertyFromWMIPath(Connection[0], PROPERTY_NAME);
                string vsName = GetPropertyFromWMIPath(Connection[0], PROPERTY_SYSTEM_NAME);

                if (string.IsNullOrEmpty(portName) || string.IsNullOrEmpty(vsName))
                {
                    Debug.Log("Unknown Port Format: {0}", Connection[0]);
                    Debug.Log("Connection status is invalid");
                    return null;
                }
                // Holds the port group name; it is only assigned in the branch where netinfo is
                // null.
                string portGroup = string.Empty;

                if (netinfo == null)
                {
                    using (ManagementObject mo = HyperVWMI.GetPortVLANEndPointSettingData(this, portName, vsName))
                    {
                        if (mo == null)
                        {
                            Debug.Log("Get virtual switch Instance Error:{0}", portName);
                            return null;
                        }

                        // int.Parse throws if the AccessVLAN value is not numeric, and ToString
                        // throws if the property is null.
                        int vlanId = int.Parse(mo[PROPERTY_ACCESS_VLAN].ToString());

                        using (ManagementObject vs = GetVirtualSwitchByName(vsName))
                        {
                            if (vs == null)
                            {
                                Debug.Log("Get virtual switch Instance Error:{0}", vsName);
                                return null;
                            }

                            // When GetPortGroupName gives back the port name itself, the port is
                            // treated as a plain switch port. Its name is then built from the
                            // switch element name and the VLAN ID by
                            // Converter.NetworkNameToTALTANOR.
                            portGroup = GetPortGroupName(portName);
                            if (portName.Equals(portGroup))
                            {
                                return Converter.NetworkNameToTALTANOR(GetString(vs, PROPERTY_ELEMENT_NAME), vlanId);
                            }
                            else
                            {
                                // On WS2012 and later, only prefixed names mark a port group, so
                                // an unprefixed name falls back to the switch-based name.
                                if (IsLaterWS2012 && !portGroup.StartsWith(PORT_GROUP_NAME_PREFIX))
                                {
                                    return Converter.NetworkNameToTALTANOR(GetString(vs, PROPERTY_ELEMENT_NAME), vlanId);
                                }
                                else
                                {
                                    // The prefix is stripped, so PORT_GROUP_NAME_PREFIX + "Sales"
                                    // returns "Sales".
                                    if (portGroup.StartsWith(PORT_GROUP_NAME_PREFIX))
                                    {
                                        return portGroup.Substring(PORT_GROUP_NAME_PREFIX.Length);
                                    }

                                    // Before WS2012, port group names carry no prefix and are
                                    // returned unchanged.
                                    return portGroup;
                                }
                            }
                        }
                    }
                }

                // Only reached with a non-null netinfo, because every path of the netinfo == null
                // branch returns.
                return netinfo.GetNetworkName(CurrentOSVersion, vsName, portName);
            }
            Debug.Log("Connection status is invalid");
            return null;
        }

        /// <summary>
        /// Newer-model counterpart of GetNetworkName. It starts from the NIC object, finds its
        /// ethernet port allocation setting data, and returns null when that is missing, its
        /// EnabledState is not 2, or it has no HostResource. Otherwise it returns a port group
        /// name, a switch-plus-VLAN name, or the NetInfo result.
        /// </summary>
        internal string GetNetworkNameV2(ManagementObject nic,NetInfo netinfo)
        {
            if(nic == null)
            {
                Debug.Log("Connection status is invalid");
                return null;
            }

            using (ManagementObject eth = GetEthernetPortAllocationSettingDataByNic(nic.Path))
            {
                if(eth == null)
                {
                    return null;
                }

                if(GetValue<UInt16>(eth, PROPERTY_ENABLED_STATE) != 2)
                {
                    return null;
                }

                // The first HostResource entry is the switch path. Its Name key is the switch's
                // Name property, which GetVirtualSwitchByName takes as input.
                string[] Connection =(string[])eth[PROPERTY_HOSTRESOURCE];

                if(Connection == null)
                {
                    return null;
                }
                string vsName = GetPropertyFromWMIPath(Connection[0], PROPERTY_NAME);

                if (netinfo == null)
                {
                    // Looks up the VLAN feature setting attached to the allocation through the
                    // setting-data component association. When there is none, the VLAN ID stays 0.
                    using(ManagementObject portvlan = HyperVWMI.GetRelatedInstance(this.Scope
                    ,eth
                    ,CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA
                    ,CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT))
                    {
                        int vlanId = 0;
                        if(portvlan!=null)
                        {
                            vlanId = int.Parse(portvlan[PROPERTY_ACCESS_VLAN_ID].ToString());
                        }

                        using (ManagementObject vs = GetVirtualSwitchByName(vsName))
                        {
                            if (vs == null)
                            {
                                Debug.Log("Get virtual switch Instance Error:{0}", vsName);
                                return null;
                            }
                            string portElementName = GetString(eth, PROPERTY_ELEMENT_NAME);
                            // A prefixed element name identifies a port group and is returned
                            // without the prefix. Any other port gets the switch-based name with
                            // its VLAN ID, as in the older path.
                            if (portElementName.StartsWith(PORT_GROUP_NAME_PREFIX))
                            {
                                return portElementName.Substring(PORT_GROUP_NAME_PREFIX.Length);
                            }
                            return Converter.NetworkNameToTALTANOR(GetString(vs, PROPERTY_ELEMENT_NAME), vlanId);
                        }
                    }
                }
                else
                {
                    // In this model the port is identified to NetInfo by the allocation's
                    // InstanceID, not by a port Name.
                    string portName = GetString(eth, PROPERTY_INSTANCEID);

                    return netinfo.GetNetworkName(CurrentOSVersion, vsName, portName);
                }
            }
        }

        /// <summary>
        /// Builds the VLAN list shown for one switch. The outer dictionary is keyed by switch Name,
        /// and each inner dictionary maps a port key to its VlanInfo. The list always begins with
        /// an untagged VLAN 0 entry named from the switch element name. After that, addList lets
        /// each VLAN ID contribute at most one more entry.
        /// </summary>
        internal List<DeviceVLANData> UpdateVLANInSwitch(ManagementObject vs, Dictionary<string, Dictionary<string, VlanInfo>> vlanEndSDList)
        {
            List<int> addList = new List<int>();
            List<DeviceVLANData> vlanList = new List<DeviceVLANData>();
            DeviceVLANData device = default(DeviceVLANData);
            device.Name = Converter.NetworkNameToTALTANOR(GetString(vs, PROPERTY_ELEMENT_NAME), 0);
            device.VLANID = 0;
            device.Type = ZenvoNor.VlanType.Untagged;
            vlanList.Add(device);

            if (IsLaterWS2012R2)
            {
                Dictionary<string, VlanInfo> tmpList = null;
                string vsID = GetString(vs, PROPERTY_NAME);
                String elementName = GetString(vs, PROPERTY_ELEMENT_NAME);

                // A switch with no entry in vlanEndSDList ends up with only the default VLAN 0
                // entry.
                if (vlanEndSDList.TryGetValue(vsID, out tmpList)) 
                {
                    String portElementName = String.Empty;
                    DeviceVLANData item = default(DeviceVLANData);

                    foreach(KeyValuePair<string,VlanInfo> tmp in tmpList)
                    {
                        // When several ports share a VLAN ID, the first one enumerated wins. Which
                        // one that is depends on dictionary enumeration order.
                        if(!addList.Contains(tmp.Value.VlanID))
                        {
                            portElementName = tmp.Value.PortElementName;
                            // On R2 and later, only prefixed ports are listed. Unprefixed ports
                            // are ignored and do not reserve their VLAN ID. A prefixed group on
                            // VLAN 0 is added as Untagged next to the default entry.
                            if (portElementName.StartsWith(PORT_GROUP_NAME_PREFIX))
                            {
                                portElementName = portElementName.Substring(PORT_GROUP_NAME_PREFIX.Length);
                                item.Name = portElementName;
                                item.VLANID = tmp.Value.VlanID;
                                item.Type = (tmp.Value.VlanID == 0) ? ZenvoNor.VlanType.Untagged : ZenvoNor.VlanType.Tagged;
                                vlanList.Add(item);
                                addList.Add(tmp.Value.VlanID);
                            }
                        }               
                    }
                }
            }
            else
            {
                // Ports returned by GetPortsConnectEthernetPort for this switch are left out of
                // the list entirely.
                List<String> notAdd = GetPortsConnectEthernetPort(GetString(vs, PROPERTY_NAME));
                Dictionary<string, VlanInfo> items = null;
                if (vlanEndSDList.TryGetValue(GetString(vs, PROPERTY_NAME), out items))
                {
                    String portElementName = String.Empty;
                    DeviceVLANData item = default(DeviceVLANData);

                    foreach (KeyValuePair<string, VlanInfo> port in items)
                    {
                        if (!notAdd.Contains(port.Key) && !addList.Contains(port.Value.VlanID))
                        {
                            portElementName = port.Value.PortElementName;

                            #region WMIの仕様変更対応
                            // On WS2012 (before R2), unprefixed ports are skipped. The prefix is
                            // stripped before the element name is compared with the port key
                            // below.
                            if (IsLaterWS2012)
                            {
                                if(!portElementName.StartsWith(PORT_GROUP_NAME_PREFIX))
                                {
                                    continue;
                                }
                                portElementName = portElementName.Substring(PORT_GROUP_NAME_PREFIX.Length);
                            }
                            #endregion
                            // An element name equal to the port key marks a plain port, not a
                            // named group. On VLAN 0 it is dropped because the default entry
                            // already covers it. Otherwise it is listed as Tagged, with the
                            // switch-based name: key "P1", element "P1", VLAN 5 gives
                            // NetworkNameToTALTANOR(switch element name, 5).
                            if (portElementName.Equals(port.Key))
                            {
                                if (port.Value.VlanID == 0)
                                {
                                    continue;
                                }
                                item.Name = Converter.NetworkNameToTALTANOR(GetString(vs, PROPERTY_ELEMENT_NAME),port.Value.VlanID);
                                item.VLANID = port.Value.VlanID;
                                item.Type = ZenvoNor.VlanType.Tagged;
                            }
                            else
                            {
                                // A differing element name is the port group's own name. It is
                                // Untagged only when its VLAN ID is 0.
                                item.Name = portElementName;
                                item.VLANID = port.Value.VlanID;
                                item.Type = (port.Value.VlanID == 0) ? ZenvoNor.VlanType.Untagged : ZenvoNor.VlanType.Tagged;
                            }

                            vlanList.Add(item);
                            addList.Add(port.Value.VlanID);
                        }
                    }
                }
            }

            return vlanList;
        }

        /// <summary>
        /// Returns the switch ports of vsName whose VLAN endpoint AccessVLAN equals vlanId. The
        /// switch and port are parsed from the endpoint InstanceID. For example, "a:b:SW1\P7"
        /// splits on the backslash into two parts, then the first part on ':' into three, giving
        /// switch "SW1" and port "P7". Any other shape is logged and skipped.
        /// </summary>
        internal List<ManagementObject> GetAllPortsInPortGroupByVlanID(string vsName, int vlanId)
        {
            List<ManagementObject> portList = new List<ManagementObject>();

            if (string.IsNullOrEmpty(vsName))
            {
                return portList;
            }

            List<string> notAdd = GetPortsConnectEthernetPort(vsName);
            
            string query = HyperVWMIBase.Condition(PROPERTY_ACCESS_VLAN, vlanId);
            using (ManagementObjectCollection col = HyperVWMI.GetSelectedInstances(this.Scope,CLASS_MSVM_VLAN_ENDPOINT_SETTING_DATA,query))
            {
                foreach (ManagementObject mo in col)
                {
                    using (ManagementObject _mo = mo)
                    {
                        string elementName = GetString(mo, PROPERTY_ELEMENT_NAME);

                        // ToString throws if InstanceID is null, so the empty check only guards
                        // against an empty string.
                        string instanceId = mo[PROPERTY_INSTANCEID].ToString();
                        if (!string.IsNullOrEmpty(instanceId))
                        {
                            string[] arryTmp = instanceId.Split('\\');
                            if (arryTmp.Length != 2)
                            {
                                Debug.Log("The Instance ID is invalid. InstanceID : {0}", instanceId);
                                continue;
                            }
                            string[] arry = arryTmp[0].Split(':');

                            string systemName = null;
                            
                            if (arry.Length == 3)
                            {
                                systemName = arry[2];
                            }

                            if (string.IsNullOrEmpty(systemName))
                            {
                                Debug.Log("The Instance ID is invalid. InstanceID : {0}", instanceId);
                                continue;
                            }

                            string portID = arryTmp[1];
                            if (systemName.Equals(vsName))
                            {
                                // Ports that GetPortsConnectEthernetPort reports for the switch
                                // are excluded, matching the filter in UpdateVLANInSwitch.
                                if(notAdd.Contains(portID))
                                {
                                    continue;
                                }

                                // VLAN 0 needs extra filtering so that plain untagged ports are
                                // not taken as group members. On WS2012 and later only prefixed
                                // ports are kept; earlier, ports whose element name equals their
                                // port ID are dropped.
                                if (vlanId == 0)
                                {
                                    #region WMIの仕様変更対応
                                    if (IsLaterWS2012 && !elementName.StartsWith(PORT_GROUP_NAME_PREFIX))
                                    {
                                        continue;
                                    }
                                    #endregion
                                    if (!IsLaterWS2012 && portID.Equals(GetString(mo,PROPERTY_ELEMENT_NAME)))
                                    {
                                        continue;
                                    }

                                }

                                // The list holds switch port objects from GetSwitchPortByName, not
                                // the endpoint setting data, which is disposed here. The caller
                                // owns and disposes the returned objects.
                                ManagementObject port = GetSwitchPortByName(portID);

                                portList.Add(port);
                            }
                        }
                    }
                }
            }

            return portList;
        }

        /// <summary>
        /// Finds the allocation setting data of ports in the named group on one switch. The query
        /// always adds PORT_GROUP_NAME_PREFIX to the group name, whatever the OS version. vsName is
        /// compared with the Name key of the first HostResource path, which is the switch's Name,
        /// not its element name. Matching objects go to the caller undisposed.
        /// </summary>
        internal List<ManagementObject> GetAllEthernetPortAllocationSettingDataByPortElementName(string vsName, string portElementName)
        {
            List<ManagementObject> portList = new List<ManagementObject>();

            if (string.IsNullOrEmpty(vsName))
            {
                return portList;
            }

            string query = HyperVWMIBase.Condition(PROPERTY_ELEMENT_NAME, PORT_GROUP_NAME_PREFIX + portElementName);
            using (ManagementObjectCollection col = HyperVWMI.GetSelectedInstances(this.Scope, CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA, query))
            {
                foreach (ManagementObject mo in col)
                {

                    string[] enethost = (string[])mo[PROPERTY_HOSTRESOURCE];
                    if (enethost != null)
                    {
                        string vsID = GetPropertyFromWMIPath(enethost[0], PROPERTY_NAME);
                        if (vsID.Equals(vsName))
                        {
                            portList.Add(mo);
                        }
                    }
                }
            }

            return portList;
        }

        /// <summary>
        /// Force-deletes every port in the group. The first failure stops the loop and is rethrown
        /// as OperationException, with the VLAN ID in the message and the original message
        /// appended. Ports already deleted stay deleted.
        /// </summary>
        internal void RemovePortGroup(List<ManagementObject> ports,int vlanId)
        {
            try
            {
                foreach(ManagementObject port in ports)
                {
                    HyperVWMI.ForceDeleteSwitchPort(this, port.Path);
                }
            }
            catch(Exception ex)
            {
                throw new OperationException(string.Format(Resources.MSG_PORTGROUP_REMOVE_FAILED,vlanId) + " error detail:" + ex.Message);
            }


        }

        /// <summary>
        /// Applies a changed VLAN ID or name to all ports of an existing group, under a lock on
        /// this instance. The new VLAN is added to the switch trunk first. The ports are collected
        /// by the device's current VLAN ID before anything changes, because after the VLAN update
        /// they could no longer be found by the old ID.
        /// </summary>
        internal void ModifyPortGroup(ManagementObject vSwitch, DeviceVlan device, NetworkProfile profile)
        {
            lock (this)
            {
                AddTrunkedVlanId(GetString(vSwitch, PROPERTY_NAME), profile.VlanId);

                List<ManagementObject> ports = GetAllPortsInPortGroupByVlanID(GetString(vSwitch, PROPERTY_NAME), device.VlanId);

                if (!device.VlanId.Equals(profile.VlanId))
                {
                    foreach (ManagementObject port in ports)
                    {
                        try
                        {
                            SetVlanId(GetString(vSwitch, PROPERTY_NAME), GetString(port, PROPERTY_NAME), profile.VlanId);
                        }
                        catch (OperationException ex)
                        {
                            #region WMIの仕様変更対応
                            // Each port gets one retry after a one-second pause. A second failure
                            // propagates and leaves the remaining ports unchanged.
                            System.Threading.Thread.Sleep(1000);
                            SetVlanId(GetString(vSwitch, PROPERTY_NAME), GetString(port, PROPERTY_NAME), profile.VlanId);
                            #endregion
                        }
                    }
                }
                // The rename reuses the port list gathered under the old VLAN ID, so it also
                // reaches ports whose VLAN was just changed.
                if (!device.Name.Equals(profile.Name))
                {
                    foreach (ManagementObject port in ports)
                    {
                        try
                        {
                            ModifyPortGroupName(GetString(port, PROPERTY_NAME), profile.Name);
                        }
                        catch (OperationException ex)
                        {
                            #region WMIの仕様変更対応
                            System.Threading.Thread.Sleep(1000);
                            ModifyPortGroupName(GetString(port, PROPERTY_NAME), profile.Name);
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets bandwidth shaping on a NIC's port. If a bandwidth setting exists, it is modified
        /// with reservation 0 and the given limit, burst limit and burst size. Otherwise the
        /// default bandwidth feature setting is filled in and added under the path that
        /// GetBandwidthSettingByNIC returned. Either way, the setting is sent as CIM DTD 2.0 text
        /// and the WMI return code and job are passed back.
        /// </summary>
        internal UInt32 EnableBandControl(ManagementObject nic, HyperVScope scope,TrafficShapingInfo shapingPolicy, out HyperVJob job)
        {
            ManagementPath bandwidthSettingPath = null;
            UInt32 retCode = 0;
            using(ManagementObject hdBandwidthSetting = HyperVWMIV2.GetBandwidthSettingByNIC(scope,nic,out bandwidthSettingPath))
            {
                if (hdBandwidthSetting != null)
                {
                    hdBandwidthSetting[PROPERTY_RESERVATION] = 0;
                    hdBandwidthSetting[PROPERTY_LIMIT] = shapingPolicy.AverageBandwidth;
                    hdBandwidthSetting[PROPERTY_BANDWIDTH_BURST_LIMIT] = shapingPolicy.PeakBandwidth;
                    hdBandwidthSetting[PROPERTY_BANDWIDTH_BURST_SIZE] = shapingPolicy.BurstSize;
                    retCode = HyperVWMIV2.ModifyFeatureSettings(scope, new string[] { hdBandwidthSetting.GetText(TextFormat.CimDtd20) }, out job);
                }
                else
                {
                    // The add branch leaves the reservation at the default setting's value; only
                    // the modify branch forces it to 0.
                    string bandwidthSettingId = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Bandwidth);
                    using (ManagementObject bSetting = HyperVWMIV2.GetDefaultFeatureSetting(scope, bandwidthSettingId))
                    {
                        bSetting[PROPERTY_LIMIT] = shapingPolicy.AverageBandwidth;
                        bSetting[PROPERTY_BANDWIDTH_BURST_LIMIT] = shapingPolicy.PeakBandwidth;
                        bSetting[PROPERTY_BANDWIDTH_BURST_SIZE] = shapingPolicy.BurstSize;
                        retCode = HyperVWMIV2.AddFeatureSettings(scope, bandwidthSettingPath, new string[] { bSetting.GetText(TextFormat.CimDtd20) }, out job);
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Removes the NIC's bandwidth feature setting if there is one. With no setting, it returns
        /// 0 and a null job.
        /// </summary>
        internal UInt32 DisableBandControl(ManagementObject nic, HyperVScope scope, out HyperVJob job)
        {
            job = null;
            UInt32 retCode = 0;

            using(ManagementObject hdBandwidthSetting = HyperVWMIV2.GetBandwidthSettingByNIC(scope,nic))
            {
                if (hdBandwidthSetting != null)
                {
                    retCode = HyperVWMIV2.RemoveFeatureSettings(scope, new string[] { hdBandwidthSetting.Path.Path }, out job);
                }
            }

            return retCode;
        }
        /// <summary>
        /// Creates a port group on the switch named by the device. Both names are required, and the
        /// name and VLAN are checked for duplicates before anything is written.
        /// </summary>
        internal void CreatePortGroup(NetworkDevice networkDevice, NetworkProfile profile)
        {
            if (string.IsNullOrEmpty(networkDevice.Name) || string.IsNullOrEmpty(profile.Name))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, "virtual switch name or port group name"));
            }

            ManagementObject vs = GetVirtualSwitch(networkDevice.Name);
            if (vs == null)
            {
                throw new OperationException(string.Format(Resources.MSG_VIRTUALSWITCH_NOT_FOUND, networkDevice.Name));
            }

            // The duplicate check receives networkDevice.Name as the switch element name. The
            // writes below use the switch's Name property instead.
            CheckPortGroupDuplicate(networkDevice.Name, profile.VlanId, profile.Name);

            #region WMIの仕様変更対応
            string portElementName = GetPortGroupFriendlyName(profile.Name);
            string vsName = GetString(vs, PROPERTY_NAME);
            if (IsLaterWS2012R2)
            {
                // On R2 and later, the group is stored as a DWORD value named after the group's
                // element name, holding the VLAN ID, under a key named after the switch. No switch
                // port is created. Convert.ToUInt32 throws for a negative VLAN ID.
                UInt32 retCode = HyperVWMI.CreateKey(this, vsName);
                if (retCode == 0)
                {
                    retCode = HyperVWMI.SetDWORDValue(this, vsName, portElementName, Convert.ToUInt32(profile.VlanId));
                }

                // If the key or the value fails, the value is deleted as a rollback. A failed
                // deletion is only logged as a warning, and the original return code is thrown.
                if (retCode != 0)
                {
                    Debug.Log("Failed to create port group({0}).", portElementName);
                    if (HyperVWMI.DeleteValue(this, vsName, portElementName) != 0)
                    {
                        Warning.Log("Failed to remove port group({0}) from regestry.", portElementName);
                    }

                    throw new OperationException(string.Format(Resources.MSG_PORT_CREATION_FAILED, retCode));
                }
            }
            else
            {
                // Before R2, the VLAN is added to the switch trunk, then a switch port with the
                // group's element name is created and given the VLAN ID.
                AddTrunkedVlanId(GetString(vs, PROPERTY_NAME), profile.VlanId);

                ManagementObject ret = HyperVWMI.CreateSwitchPort(this, portElementName, vs);
                SetVlanId(GetString(vs, PROPERTY_NAME), GetString(ret, PROPERTY_NAME), profile.VlanId);

            }
            #endregion
        }

        /// <summary>
        /// On WS2012 and later the prefix is prepended, so "Sales" becomes PORT_GROUP_NAME_PREFIX +
        /// "Sales". Earlier versions use the name unchanged.
        /// </summary>
        internal string GetPortGroupFriendlyName(string name)
        {
            if (IsLaterWS2012)
            {
                return string.Format("{0}{1}", PORT_GROUP_NAME_PREFIX, name);
            }
            return name;
        }

        /// <summary>
        /// Refreshes VirtualSwitchData, then throws if groupName is already used by a VLAN entry on
        /// any switch, since names are unique across switches. It also throws if vlanId is already
        /// used on the switch with the given element name. The default untagged entry of that
        /// switch is ignored, so only an existing VLAN 0 port group blocks a new VLAN 0 group.
        /// </summary>
        internal void CheckPortGroupDuplicate(string vsElementName ,Int32 vlanId, string groupName)
        {
            Debug.Log("Check PortGroup duplicate:Name({0}), VlanID({1})", groupName, vlanId);
            if (string.IsNullOrEmpty(vsElementName))
            {
                // The message is formatted with the argument itself, which is null or empty at
                // this point.
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, vsElementName));
            }
            if (string.IsNullOrEmpty(groupName))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, groupName));
            }

            UpdateVirtualSwitch();

            foreach (VirtualSwitchData sw in VirtualSwitchData)
            {
                foreach (DeviceVLANData lans in sw.VLANList)
                {
                    if (lans.Name.Equals(groupName))
                    {
                        Debug.Log("Port group name({0}) duplicated.", groupName);
                        throw new OperationException(string.Format(Resources.MSG_PORTGROUP_NAME_DUPLICATE, groupName));
                    }
                }

                if (sw.ElementName.Equals(vsElementName))
                {
                    foreach (DeviceVLANData lans in sw.VLANList)
                    {
                        if (!(lans.VLANID == 0 && lans.Name.Equals(Converter.NetworkNameToTALTANOR(vsElementName, 0))))
                        {
                            if (lans.VLANID == vlanId)
                            {
                                Debug.Log("Vlan ID({0}) of Port group({1}) duplicated.", vlanId, groupName);
                                throw new OperationException(string.Format(Resources.MSG_VLANID_DUPLICATE, vlanId));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same checks as CheckPortGroupDuplicate, run only for what actually changes. The name is
        /// checked only when it differs from the device's current name, and the VLAN only when it
        /// differs, so a group never collides with its own entry.
        /// </summary>
        internal void CheckPortGroupModifyInfo(string vsElementName, DeviceVlan device,NetworkProfile profile)
        {
            if (string.IsNullOrEmpty(vsElementName))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_EMPTY, vsElementName));
            }

            UpdateVirtualSwitch();

            foreach (VirtualSwitchData sw in VirtualSwitchData)
            {
                if(!device.Name.Equals(profile.Name)){
                    foreach (DeviceVLANData lans in sw.VLANList)
                    {
                        if (lans.Name.Equals(profile.Name))
                        {
                            Debug.Log("Port group name({0}) duplicated.", profile.Name);
                            throw new OperationException(string.Format(Resources.MSG_PORTGROUP_NAME_DUPLICATE, profile.Name));
                        }
                    }
                }

                if (!device.VlanId.Equals(profile.VlanId) && sw.ElementName.Equals(vsElementName))
                {
                    foreach (DeviceVLANData lans in sw.VLANList)
                    {
                        if (!(lans.VLANID == 0 && lans.Name.Equals(Converter.NetworkNameToTALTANOR(vsElementName, 0))))
                        {
                            if (lans.VLANID == profile.VlanId)
                            {
                                Debug.Log("Vlan ID({0}) of Port group({1}) duplicated.", profile.VlanId, profile.Name);
                                throw new OperationException(string.Format(Resources.MSG_VLANID_DUPLICATE, profile.VlanId));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Older-model VLAN update: writes AccessVLAN on the port's VLAN endpoint setting and
        /// commits it with Put. A port without such a setting is silently left alone. Any failure
        /// is reported through ManagementErrorException and rethrown as OperationException, which
        /// is why ModifyPortGroup's retry catches all failures.
        /// </summary>
        internal void SetVlanId(string vSwitchName, string vPortName, Int32 vlanId)
        {
            try
            {
                using (ManagementObject mo = HyperVWMI.GetPortVLANEndPointSettingData(this, vPortName, vSwitchName))
                {
                    if (mo != null)
                    {
                        mo[PROPERTY_ACCESS_VLAN] = vlanId;
                        mo.Put();
                    }
                }
            }
            catch (Exception ex)
            {
                ManagementErrorException(string.Format(Resources.MSG_SET_VLANID_FAILED, vlanId), ex);
                throw new OperationException(string.Format(Resources.MSG_SET_VLANID_FAILED, vlanId));
            }
        }

        /// <summary>
        /// Returns the VLAN setting with the new ID applied but not yet saved. It returns null when
        /// there is no setting or the ID is already equal. A copy is handed back, since the object
        /// read is disposed when the using block ends; the caller owns the copy.
        /// </summary>
        internal ManagementObject GetPortVlanSettingDataForModify(ManagementPath portPath,int vlanid)
        {
            RelatedObjectQuery portVlanRO = new RelatedObjectQuery(portPath.Path
            ,CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA
            ,CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT
            ,null, null, null, null, false);

            using(ManagementObject o = HyperVWMI.GetInstance(this.Scope, portVlanRO))
            {
                if(o != null)
                {
                    // Parsing as UInt32 throws if the current value is missing or not numeric.
                    if(UInt32.Parse(o[PROPERTY_ACCESS_VLAN_ID].ToString()) != vlanid)
                    {
                        o[PROPERTY_ACCESS_VLAN_ID] = vlanid;
                        return (ManagementObject)o.Clone();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Newer-model VLAN update through feature settings. An existing setting is removed when
        /// vlanid is 0, or modified when its ID differs. A missing setting is added from the
        /// default VLAN feature with OperationMode 1 when vlanid is non-zero. An unchanged ID, or
        /// no setting with vlanid 0, returns 0 and a null job.
        /// </summary>
        internal UInt32 SetVlanIdV2(ManagementPath portPath,int vlanid,out HyperVJob job)
        {
            UInt32 ret = 0;
            job = null;

            RelatedObjectQuery portVlanRO = new RelatedObjectQuery(portPath.Path
            ,CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA
            ,CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT
            ,null, null, null, null, false);

            using(ManagementObject o = HyperVWMI.GetInstance(this.Scope, portVlanRO))
            {
                if(o != null)
                {
                    if (vlanid == 0)
                    {
                        ret = HyperVWMIV2.RemoveFeatureSettings(this, new string[] { o.Path.Path }, out job);
                    }
                    else if(UInt32.Parse(o[PROPERTY_ACCESS_VLAN_ID].ToString()) != vlanid)
                    {
                        o[PROPERTY_ACCESS_VLAN_ID] = vlanid;
                        ret = HyperVWMIV2.ModifyFeatureSettings(this, new string[] { o.GetText(TextFormat.CimDtd20) }, out job);
                    }
                }
                else if (vlanid != 0)
                {
                    // Despite the variable name, this is the feature ID for PortFeatureType.Vlan.
                    string bandwidthSettingId = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Vlan);
                    using (ManagementObject defaultSetting = HyperVWMIV2.GetDefaultFeatureSetting(this, bandwidthSettingId))
                    {
                        defaultSetting[PROPERTY_ACCESS_VLAN_ID] = vlanid;
                        defaultSetting[PROPERTY_OPERATION_MODE] = 1;
                        ret = HyperVWMIV2.AddFeatureSettings(this, portPath, new string[] { defaultSetting.GetText(TextFormat.CimDtd20) }, out job);
                    }
                }
            }
            return ret;
        }
    }
}
