/*
 * Builds ordered plans of VLAN bind and unbind operations that connect a machine's NIC ports on
 * physical switches to the VLANs defined in a server group's network settings. GetVLANBindList
 * reads the group's network settings, falling back to the parent group when none apply. It
 * flattens the physical-switch VLAN definitions into VlanSetting entries, resolves a virtual
 * machine to its physical host, matches each NIC's device port against those entries, and emits an
 * OperationParameter per match plus warnings for entries nothing matched. GetModifyVLANBindList
 * starts from that add plan, drops adds already bound on a port, and prepends removals for other
 * bindings found there. Every database read opens its own transaction from Cmdb.Default, and no
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    using PortCollection = ZenvoNor.Model.DevicePortCollection;
    /// <summary>
    /// Operate VLAN Binding
    /// </summary>
    internal class VLANOperationUtil
    {
        #region Member variable

        /// <summary>
        /// Management VLAN ID
        /// </summary>
        private const int MANAGEMENT_VLAN = 4094;

        /// <summary>
        ///  Status of the operation of the vlan
        /// </summary>
        public enum OperationType : int
        {
            /// <summary>
            /// Add
            /// </summary>
            Add = 1,

            /// <summary>
            /// Remove
            /// </summary>
            Remove = 2,
        }
        #endregion

        #region Method

        /// <summary>
        /// Get VLAN Bind List
        /// </summary>
        /// <param name="machine">The machine</param>
        /// <param name="modelGroup">Model Server Group</param>
        /// <param name="operationType">Type of operation</param>
        /// <param name="warningMessages">Warning Messages</param>
        /// <returns>Returns list of VLANs to bind</returns>
        internal static List<OperationParameter> GetVLANBindList(
            Machine machine,
            ServerGroup modelGroup,
            OperationType operationType,
            ref List<string> warningMessages)
        {
            // Every return path of this method hands back this same list, possibly empty and never
            // null.
            List<OperationParameter> operationPlan = new List<OperationParameter>();

            List<NetworkSetting> networks = GetNetworks(modelGroup);
            // With no physical-switch network settings there is nothing to bind and no warnings
            // are produced. A hardware resource group always takes this path because GetNetworks
            // returns an empty list for it.
            if (networks.Count == 0)
            {
                return operationPlan;
            }

            // For a virtual machine, the NIC enumeration below runs against the physical host
            // returned by ReadPhysical, and the plan stays empty if no host is found. The bitwise
            // AND test still treats the machine as virtual when other subtype bits are set
            // alongside Virtual.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                {
                    Machine physicalMachine = machineDao.ReadPhysical(machine);
                    if (physicalMachine == null)
                    {
                        return operationPlan;
                    }
                    machine = physicalMachine;
                }
            }

            // Two independent lists are built from the same networks. vlanDefinitions is only
            // read. nonApplicationSettings loses entries as they are matched, so what is left at
            // the end are definitions no NIC of the machine served, and those become the warnings.
            List<VlanSetting> vlanDefinitions = GetVlanDefinitions(networks);
            List<VlanSetting> nonApplicationSettings = GetVlanDefinitions(networks);

            PartsCollection nics = DataAccess.Parts.Enumerate(machine, ZenvoNor.PartsType.NIC);
            foreach (Model.Parts nic in nics)
            {
                // A NIC without a location is skipped, because matching below compares its
                // Location string with each setting's NIC number.
                if (nic.Location == null)
                    continue;

                DevicePort port = GetDevicePort(nic);
                if (port == null)
                {
                    PartsLog.Logger(DLevel.LEVEL7, "The port is not set in {0}(NIC{1}).", machine.Name, nic.Location);
                    continue;
                }

                NetworkDevice device = DataAccess.NetworkDevice.Read(port);
                PartsLog.Logger(DLevel.LEVEL7, "NetworkDevice:{0}[{1}]", device.Name, device.Identifier.ToString());

                // A setting matches when its nicNumber as a string equals the NIC's Location, so
                // NIC number 1 matches only Location "1". A blank switch name matches any device;
                // otherwise the switch and device names must be equal ignoring case, since both
                // are upper-cased. One NIC may match several settings, giving one operation each.
                foreach (VlanSetting vlanSetting in vlanDefinitions.FindAll((VlanSetting setting) =>
                {
                    return ((setting.nicNumber.ToString() == nic.Location)
                        && (string.IsNullOrEmpty(setting.vlanDef.SwitchName) || setting.vlanDef.SwitchName.ToUpper() == device.Name.ToUpper()));
                }))
                {
                    // The VLAN is first described by name, primary ID and type. If the device's
                    // manager already holds a VLAN with the same name and ID, that stored object
                    // replaces this one, along with its Identifier. The lookup runs twice with the
                    // same arguments, each time in its own transaction.
                    DeviceVlan operationVlan = new DeviceVlan();
                    operationVlan.Name = vlanSetting.vlanDef.Name;
                    operationVlan.VlanId = vlanSetting.vlanDef.PrimaryId;
                    operationVlan.Type = VlanType.VLAN;
                    if (GetDeviceVlan(GetManager(device), operationVlan) != null)
                    {
                        operationVlan = GetDeviceVlan(GetManager(device), operationVlan);
                    }

                    // A removal is dropped when the VLAN still has an empty Identifier. Because
                    // continue skips the RemoveAll below, that setting stays in
                    // nonApplicationSettings and is reported as a could-not-disconnect warning.
                    if (operationType == OperationType.Remove && operationVlan.Identifier == Guid.Empty)
                    {
                        continue;
                    }

                    PartsLog.Logger(DLevel.LEVEL7, "Add Operation(Device:{0}/Vlan:{1}/Port:{2}]", device.Name, operationVlan.Name, port.Name);

                    OperationParameter param = new OperationParameter();
                    param.operationType = operationType;
                    param.networkDevice = device;
                    param.deviceVlan = operationVlan;

                    // The port is read again for each operation, and its TagType is set from this
                    // setting's flag (true tagged, false untagged). The operation keeps the object
                    // returned by this call rather than the port read above.
                    DevicePort entryPort = GetDevicePort(nic);
                    entryPort.TagType = vlanSetting.tagType;
                    param.devicePort = entryPort;

                    operationPlan.Add(param);

                    // Every leftover entry with the same NIC number, tag type and VLAN definition
                    // Identifier is removed. Duplicate definitions served by this one match are
                    // therefore not reported either.
                    nonApplicationSettings.RemoveAll((VlanSetting setting) =>
                    {
                        return ((setting.nicNumber == vlanSetting.nicNumber)
                            && (setting.tagType == vlanSetting.tagType)
                            && (setting.vlanDef.Identifier == vlanSetting.vlanDef.Identifier));
                    });
                }
            }

            // The warning text depends on the operation type: Add reports a failed connect, and
            // Remove reports a failed disconnect.
            string messageFormat = operationType == OperationType.Add ?
                Resource.SetDeviceVlan_Warning_CouldNotConnect :
                Resource.SetDeviceVlan_Warning_CouldNotDisconnect;

            foreach (VlanSetting nonApplicationSetting in nonApplicationSettings)
            {
                // A null switch name is printed as an empty string. The format receives, in order,
                // the group name, switch name, VLAN name, NIC number and machine name. The machine
                // is the physical host when a virtual machine was passed in.
                string networkDeviceName = nonApplicationSetting.vlanDef.SwitchName == null ?
                    "" :
                    nonApplicationSetting.vlanDef.SwitchName;

                warningMessages.Add(
                    string.Format(messageFormat, modelGroup.Name, networkDeviceName, nonApplicationSetting.vlanDef.Name, nonApplicationSetting.nicNumber, machine.Name)
                    );
            }

            return operationPlan;
        }

        /// <summary>
        /// Get Modify VLANBind List
        /// </summary>
        /// <param name="machine">The machine</param>
        /// <param name="modelGroup">Model Server Group</param>
        /// <param name="warningMessages">Warning Messages</param>
        /// <returns>VLANBind operation list</returns>
        internal static List<OperationParameter> GetModifyVLANBindList(
            Machine machine,
            ServerGroup modelGroup,
            ref List<string> warningMessages)
        {
            // Warnings from building the add plan are appended to the caller's list. The plan's
            // adds are then reconciled against the bindings that already exist on each port.
            List<OperationParameter> operationPlan = GetVLANBindList(machine, modelGroup, OperationType.Add, ref warningMessages);

            // The host lookup is repeated here because GetVLANBindList replaced only its own copy
            // of the machine parameter, so this method still holds the original machine.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                if ((machine.MachineSubType & MachineSubType.Virtual) == MachineSubType.Virtual)
                {
                    Machine physicalMachine = machineDao.ReadPhysical(machine);
                    if (physicalMachine == null)
                    {
                        return operationPlan;
                    }
                    machine = physicalMachine;
                }
            }

            PartsCollection nics = DataAccess.Parts.Enumerate(machine, PartsType.NIC);
            foreach (Model.Parts nic in nics)
            {
                if (nic.Location == null)
                    continue;

                // The unbound-port message is logged at LEVEL2 here, while GetVLANBindList logs
                // the same case at LEVEL7.
                DevicePort port = GetDevicePort(nic);
                if (port == null)
                {
                    PartsLog.Logger(DLevel.LEVEL2, "The port is not set in ({0}).", machine.Name);
                    continue;
                }

                NetworkDevice device = DataAccess.NetworkDevice.Read(port);
                // These are the VLANs the configuration store currently records as bound to this
                // port.
                List<DeviceVlan> deviceVlans = GetDeviceVlans(port);
                foreach (DeviceVlan vlan in deviceVlans)
                {
                    // Do not create if the same VLAN is already connected
                    if (operationPlan.FindAll((OperationParameter parameter) =>
                    {
                        return (
                            parameter.deviceVlan.Name == vlan.Name &&
                            parameter.deviceVlan.VlanId == vlan.VlanId &&
                            parameter.deviceVlan.Type == VlanType.VLAN &&
                            parameter.devicePort.Name == port.Name &&
                            parameter.devicePort.TagType == port.TagType &&
                            (string.IsNullOrEmpty(parameter.networkDevice.Name) || parameter.networkDevice.Name == device.Name)
                            );
                    }).Count > 0)
                    {
                        // When an existing binding equals a planned add, every such add is removed
                        // and no removal is queued, so the binding is left as it is. Equality
                        // means the same VLAN name and ID, port name and tag type, with a device
                        // name that is blank or identical. Example: port P1 tagged with VLAN A/100
                        // already bound and planned as an add means the add disappears from the
                        // plan.
                        operationPlan.RemoveAll((OperationParameter parameter) =>
                        {
                            return (
                            parameter.deviceVlan.Name == vlan.Name &&
                            parameter.deviceVlan.VlanId == vlan.VlanId &&
                            parameter.deviceVlan.Type == VlanType.VLAN &&
                            parameter.devicePort.Name == port.Name &&
                            parameter.devicePort.TagType == port.TagType &&
                            (string.IsNullOrEmpty(parameter.networkDevice.Name) || parameter.networkDevice.Name == device.Name)
                            );
                        });
                        continue;
                    }

                    // Skip if VLAN is protected
                    if (vlan.ProtectFlag)
                    {
                        continue;
                    }

                    // Skip the management VLAN of an L2 switch
                    if (device.Type == NetworkDeviceType.L2_Switch && vlan.VlanId == MANAGEMENT_VLAN)
                    {
                        continue;
                    }

                    // Disconnect if vlan of the port does not exist in the current network setting.
                    PartsLog.Logger(DLevel.LEVEL7, "DeleteVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", device.Name, vlan.Name, port.Name);

                    // A removal reuses the stored VLAN and port objects. Each removal is inserted
                    // at index 0, so all removals come before the adds in the returned list, and
                    // among removals the last one found comes first.
                    OperationParameter param = new OperationParameter();
                    param.operationType = OperationType.Remove;
                    param.networkDevice = device;
                    param.deviceVlan = vlan;
                    port.TagType = port.TagType;
                    param.devicePort = port;
                    operationPlan.Insert(0, param);
                }
            }

            return operationPlan;
        }

        /// <summary>
        /// Get Managers
        /// </summary>
        /// <returns>List of network management</returns>
        public static List<Manager> GetManagers()
        {
            // Only managers of type DeviceManager or VlanManager are kept, and the list can be
            // empty. The enumeration is copied into a list while the transaction is still open.
            List<Manager> managers = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Manager managerDao = tran.GetDao<Dao.Manager>();
                managers = new List<Manager>(managerDao.Enumerate())
                            .FindAll((Manager manager) =>
                            {
                                return (manager.Type == ManagerType.DeviceManager ||
                                        manager.Type == ManagerType.VlanManager);
                            });
            }

            return managers;
        }

        /// <summary>
        /// Get Manager
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>Management Object</returns>
        public static Manager GetManager(NetworkDevice device)
        {
            // The first DeviceManager or VlanManager linked to the device is returned, in
            // enumeration order. The result is null when the device has none.
            Manager manager = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Manager managerDao = tran.GetDao<Dao.Manager>();
                List<Manager> managers = new List<Manager>(managerDao.Enumerate(device));
                manager = managers.Find((Manager searchManager) =>
                {
                    return (searchManager.Type == ManagerType.DeviceManager ||
                            searchManager.Type == ManagerType.VlanManager);
                });
            }

            return manager;
        }

        /// <summary>
        /// Get Manager
        /// </summary>
        /// <param name="vlan">Device Vlan</param>
        /// <returns>Management Object</returns>
        public static Manager GetManager(DeviceVlan vlan)
        {
            // This overload works like the device overload, but selects among the managers linked
            // to the given VLAN.
            Manager manager = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Manager managerDao = tran.GetDao<Dao.Manager>();
                List<Manager> managers = new List<Manager>(managerDao.Enumerate(vlan));
                manager = managers.Find((Manager searchManager) =>
                {
                    return (searchManager.Type == ManagerType.DeviceManager ||
                            searchManager.Type == ManagerType.VlanManager);
                });
            }

            return manager;
        }

        /// <summary>
        /// Get DevicePort
        /// </summary>
        /// <param name="nic">Parts of NIC</param>
        /// <returns>Device Port</returns>
        public static DevicePort GetDevicePort(Model.Parts nic)
        {
            // Every port enumerated for the NIC is visited and the last one is kept. The result is
            // null when the NIC has no port.
            DevicePort port = null;
            PortCollection ports = DataAccess.DevicePort.Enumerate(nic);
            foreach (DevicePort findedPort in ports)
            {
                port = findedPort;
            }

            return port;
        }

        /// <summary>
        /// Get Device Vlans
        /// </summary>
        /// <param name="port">Device Port</param>
        /// <returns>Device VLAN</returns>
        public static List<DeviceVlan> GetDeviceVlans(DevicePort port)
        {
            // The VLANs bound to the port are copied into a list inside the transaction, so the
            // result can still be used after the transaction is disposed.
            List<DeviceVlan> deviceVlans = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DeviceVlan deviceVlanDao = tran.GetDao<Dao.DeviceVlan>();
                deviceVlans = new List<DeviceVlan>(deviceVlanDao.Enumerate(port));
            }

            return deviceVlans;
        }

        /// <summary>
        /// Get VLAN
        /// </summary>
        /// <param name="manager">Network Management</param>
        /// <param name="targetVlan">Target VLAN</param>
        /// <returns>Target VLAN</returns>
        public static DeviceVlan GetDeviceVlan(Manager manager, DeviceVlan targetVlan)
        {
            // A VLAN is matched on both name and VLAN ID, and its type is not compared. The first
            // match among the manager's VLANs is returned, or null when none matches.
            DeviceVlan vlan = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DeviceVlan deviceVlanDao = tran.GetDao<Dao.DeviceVlan>();
                List<DeviceVlan> deviceVlans = new List<DeviceVlan>(deviceVlanDao.Enumerate(manager));
                vlan = deviceVlans.Find((DeviceVlan searchVlan) =>
                {
                    return (searchVlan.Name == targetVlan.Name &&
                            searchVlan.VlanId == targetVlan.VlanId);
                });
            }

            return vlan;
        }

        /// <summary>
        /// Get Network
        /// </summary>
        /// <param name="modelGroup">Server Group Model</param>
        /// <returns>List of NetworkSetting</returns>
        public static List<NetworkSetting> GetNetworks(ServerGroup modelGroup)
        {
            // Only primary, model and hardware resource groups are accepted. Any other group type
            // is logged at LEVEL0 and rejected with an ArgumentException whose message is
            // formatted with the group name.
            if (modelGroup.Type != ServerGroupType.PrimaryGroup &&
                modelGroup.Type != ServerGroupType.ModelGroup &&
                modelGroup.Type != ServerGroupType.HardwareResourceGroup)
            {
                PartsLog.Logger(DLevel.LEVEL0, "ServerGroup.Name:{0} ServerGroup.Type:{1}"
                                        , modelGroup.Name, modelGroup.Type);

                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.Part_ArgumentException, modelGroup.Name));
            }

            // For the model of HW resource group network setting is not required
            if (modelGroup.Type == ServerGroupType.HardwareResourceGroup)
            {
                return new List<NetworkSetting>();
            }

            // A network setting is kept whole if at least one of its VLAN definitions targets a
            // physical switch. Its non-physical definitions are dropped later by
            // GetVlanDefinitions.
            List<NetworkSetting> networks = new List<NetworkSetting>();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkSetting networkSettingDao = tran.GetDao<Dao.NetworkSetting>();
                networks.AddRange(new List<NetworkSetting>(networkSettingDao.Enumerate(modelGroup)).FindAll(delegate(NetworkSetting settings)
                {
                    foreach (VlanDefinition def in settings.VlanDefinitions)
                    {
                        // Return if not the setting of "vswitch"
                        if (IsPhysicalNetworkSetting(def))
                        {
                            return true;
                        }
                    }

                    return false;
                }));

                // If the group has no qualifying settings, its direct parent's settings are
                // returned without the physical-switch filter. Only one level up is checked, and
                // with no parent the empty list is returned.
                if (networks.Count == 0)
                {
                    //Search the Network setting Of parent Model group
                    Dao.ServerGroup serverGroupDao = tran.GetDao<Dao.ServerGroup>();
                    ServerGroup parentGroup = serverGroupDao.GetParent(modelGroup);
                    if (parentGroup != null)
                        return new List<NetworkSetting>(networkSettingDao.Enumerate(parentGroup));
                }
            }

            return networks;
        }

        /// <summary>
        /// Get VLAN definition
        /// </summary>
        /// <param name="networks">Network Setting</param>
        /// <returns>VLAN configuration</returns>
        public static List<VlanSetting> GetVlanDefinitions(List<NetworkSetting> networks)
        {
            // Each physical-switch definition becomes one VlanSetting that copies the NIC number
            // and tag type of its enclosing setting. Example: a NIC 2 tagged setting holding a
            // Leaf definition and a virtual-switch definition yields one entry: NIC 2, tagged,
            // with the Leaf definition.
            List<VlanSetting> vlanSettings = new List<VlanSetting>();
            foreach (NetworkSetting setting in networks)
            {
                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    if (IsPhysicalNetworkSetting(vlanDef))
                    {
                        VlanSetting vlanSetting = new VlanSetting();
                        vlanSetting.vlanDef = vlanDef;
                        vlanSetting.nicNumber = setting.NicNumber;
                        vlanSetting.tagType = setting.TagType;

                        vlanSettings.Add(vlanSetting);

                        PartsLog.Logger(DLevel.LEVEL7, "Network:{0}[{1}]/NicNumber:{2}/VLAN:{3}/Tag:{4}"
                            , setting.Network.Name, setting.Network.Identifier, setting.NicNumber
                            , vlanDef.Name, setting.TagType);
                    }
                }
            }

            return vlanSettings;
        }

        /// <summary>
        /// Determine whether the VLAN definition is for a physical switch
        /// </summary>
        /// <param name="vlanDef">VLAN information</param>
        /// <returns>True if the VLAN definition is for a physical switch</returns>
        public static bool IsPhysicalNetworkSetting(VlanDefinition vlanDef)
        {
            // Leaf, L2_Switch and Spine definitions count as physical, and any other switch type
            // returns false.
            if (vlanDef.SwitchType == NetworkDeviceType.Leaf ||
                vlanDef.SwitchType == NetworkDeviceType.L2_Switch ||
                vlanDef.SwitchType == NetworkDeviceType.Spine)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region VLAN setting

        /// <summary>
        /// Operational parameters
        /// </summary>
        public class OperationParameter
        {
            /// <summary>
            /// Type of operation
            /// </summary>
            public OperationType operationType;

            /// <summary>
            /// Network Device
            /// </summary>
            public NetworkDevice networkDevice = new NetworkDevice();

            /// <summary>
            /// Virtual LAN in a device
            /// </summary>
            public DeviceVlan deviceVlan = new DeviceVlan();

            /// <summary>
            /// Port on the device
            /// </summary>
            public DevicePort devicePort = new DevicePort();
        }

        /// <summary>
        /// Virtual LAN and NIC number settings
        /// </summary>
        public class VlanSetting
        {
            /// <summary>
            /// NIC number
            /// </summary>
            public int nicNumber;

            /// <summary>
            /// Tagged or untagged
            /// true(tagged) or false(untagged)
            /// </summary>
            public bool tagType;

            /// <summary>
            /// Configure virtual LAN
            /// </summary>
            public VlanDefinition vlanDef = new VlanDefinition();
        }
        #endregion

    }
}
