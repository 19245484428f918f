/*
 * Serves VLAN and device port operations backed by the configuration database. DeleteVLAN runs
 * through TryInvokeAdministrators: it validates every VLAN first, then builds one numbered delete
 * action per VLAN and runs them together as a single job whose id it returns. The read methods run
 * through TryInvokeUsers. Each one either opens a Cmdb transaction and uses DAOs, or calls the
 * static ZenvoNor.DataAccess helpers. Most of the list methods skip entries whose ProtectFlag is
 * set, but QueryVLAN and EnumerateDeviceVlanByVMServerId return what they read unfiltered.
 * GetSwitchDevice and IsTarget are small private helpers that take their inputs directly.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
using NetworkSettingDao = ZenvoNor.ConfigurationManagement.Dao.NetworkSetting;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DevicePortDao = ZenvoNor.ConfigurationManagement.Dao.DevicePort;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;
using LoggingMethodParameter = ZenvoNor.DLevel;

namespace ZenvoNor.UniversalConnector
{
    partial class UniversalConnectorServer
    {
        #region VLAN operation

        /// <summary>
        /// Delete the VLAN.
        /// </summary>
        /// <param name="deviceVlanIdentifierList">
        /// Array of the VLAN identifier.
        /// </param>
        /// <param name="switchIdentifier">
        /// Network device identifier.
        /// </param>
        /// <returns>
        /// Request Id.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        [APIAttribute(Outline = "DeleteVLAN")]
        public string DeleteVLAN(Guid[] deviceVlanIdentifierList, Guid switchIdentifier)
        {
            // The delegate returns the job id, which is cast back to String for the caller.
            return this.TryInvokeAdministrators(() =>
            {
                // A null list is reported as a "not found" ArgumentException naming DeviceVlan,
                // not as ArgumentNullException. An empty array passes this check and produces a
                // job with no actions.
                if (deviceVlanIdentifierList == null)
                {
                    throw new ArgumentException(
                        String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));
                }

                // The current thread's event is taken from activeEventList and becomes the job's
                // only event, as in the other mutating calls.
                UniversalConnectorEvent ev = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { ev };
                List<ActionOrder> actions = new List<ActionOrder>();
                NetworkDevice switchInfo = null;
                Dictionary<Guid, NetworkDevice> dicSwitchInfo = new Dictionary<Guid, NetworkDevice>();
                List<string> targetDeviceName = new List<string>();
                // transactionID numbers the actions in vlanList order. For example, three VLANs
                // receive 0, 1 and 2.
                int transactionID = 0;

                using (Transaction transObject = Cmdb.Default.GetTransaction())
                {
                    NetworkDeviceDao networkDeviceDao = transObject.GetDao<NetworkDeviceDao>();
                    DeviceVlanDao deviceVlanDao = transObject.GetDao<DeviceVlanDao>();
                    NetworkSettingDao networkSettingDao = transObject.GetDao<NetworkSettingDao>();
                    ServerGroupDao serverGroupDao = transObject.GetDao<ServerGroupDao>();

                    List<DeviceVlan> vlanList = new List<DeviceVlan>();

                    // If the identifier of the network switch is specified, judge the existence.
                    if (switchIdentifier != Guid.Empty)
                    {
                        // When a switch is given, every VLAN is deleted against that single switch
                        // and dicSwitchInfo stays empty. When none is given, each VLAN's switch is
                        // looked up below.
                        switchInfo = networkDeviceDao.Read(switchIdentifier);

                        if (switchInfo == null)
                        {
                            throw new ArgumentException(
                                String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice"));
                        }
                    }

                    // Every VLAN is read and checked before any action is built, so one unknown
                    // identifier aborts the whole call and no job is created.
                    foreach (Guid deviceVlanIdentifier in deviceVlanIdentifierList)
                    {
                        Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, "DeviceVlan Identifier     : " + deviceVlanIdentifier);

                        DeviceVlan deviceVlan = deviceVlanDao.Read(deviceVlanIdentifier);

                        if (deviceVlan == null)
                        {
                            throw new ArgumentException(
                                String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));
                        }

                        vlanList.Add(deviceVlan);

                        // With no switch given, the first linked device of type
                        // PhysicalStackSwitch or PhysicalWorkerSwitch is remembered under the VLAN
                        // identifier. A VLAN with no such device gets no entry. A duplicate
                        // identifier adds the VLAN to vlanList twice and rewrites the same
                        // dictionary entry.
                        if (switchInfo == null)
                        {
                            foreach (NetworkDevice nd in networkDeviceDao.Enumerate(deviceVlan))
                            {
                                if (nd.Type == NetworkDeviceType.PhysicalStackSwitch || nd.Type == NetworkDeviceType.PhysicalWorkerSwitch)
                                {
                                    dicSwitchInfo[deviceVlan.Identifier] = nd;
                                    break;
                                }
                            }
                        }
                    }

                    foreach (DeviceVlan vlan in vlanList)
                    {
                        ActionOrder action = null;

                        // The order is chosen as follows. A per-VLAN physical switch uses
                        // DeleteVirtualSwitchVLANOrder. A given physical stack or worker switch
                        // also uses DeleteVirtualSwitchVLANOrder, while a given switch of any
                        // other type uses DeleteVLANOrder. With neither, DeleteVLANOrder is called
                        // with a null switch.
                        if (switchInfo == null && dicSwitchInfo.Count > 0 && dicSwitchInfo.ContainsKey(vlan.Identifier))
                        {
                            action = ActionOrder.DeleteVirtualSwitchVLANOrder(Guid.Empty, transactionID, dicSwitchInfo[vlan.Identifier], vlan, null);
                            Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, String.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.DeleteVirtualSwitchVLANOrder: VLAN is {0}", vlan.Name));
                        }
                        else
                        {
                            if (switchInfo != null)
                            {
                                if (switchInfo.Type == NetworkDeviceType.PhysicalStackSwitch || switchInfo.Type == NetworkDeviceType.PhysicalWorkerSwitch)
                                {
                                    action = ActionOrder.DeleteVirtualSwitchVLANOrder(Guid.Empty, transactionID, switchInfo, vlan, null);
                                    Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, String.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.DeleteVirtualSwitchVLANOrder: VLAN is {0}", vlan.Name));
                                }
                                else
                                {
                                    action = ActionOrder.DeleteVLANOrder(Guid.Empty, transactionID, switchInfo, vlan);
                                    Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, String.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.DeleteVLANOrder: VLAN is {0}", vlan.Name));
                                }
                            }
                            else
                            {
                                // Only reached when no switch was given and no physical switch was
                                // found for this VLAN, so switchInfo is null here.
                                action = ActionOrder.DeleteVLANOrder(Guid.Empty, transactionID, switchInfo, vlan);
                                Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, String.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.DeleteVLANOrder: VLAN is {0}", vlan.Name));
                            }
                        }

                        // The VLAN name is appended to whatever description the order already has.
                        // For example, VLAN "v10" adds " (v10)".
                        action.Description += String.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", vlan.Name);
                        actions.Add(action);
                        transactionID++;

                        // Device names are gathered once each for the log line. A given switch
                        // takes priority, and the per-VLAN switch name is used only when no switch
                        // was passed in.
                        if (switchInfo != null && !String.IsNullOrEmpty(switchInfo.Name) && !targetDeviceName.Contains(switchInfo.Name))
                        {
                            targetDeviceName.Add(switchInfo.Name);
                        }
                        else if (dicSwitchInfo.Count > 0 && dicSwitchInfo.ContainsKey(vlan.Identifier) && !String.IsNullOrEmpty(dicSwitchInfo[vlan.Identifier].Name) && !targetDeviceName.Contains(dicSwitchInfo[vlan.Identifier].Name))
                        {
                            targetDeviceName.Add(dicSwitchInfo[vlan.Identifier].Name);
                        }
                    }
                }

                // Produces a line such as "<event message> (Device : sw1, sw2)". When no names
                // were gathered, it is the message followed by a space and nothing else.
                ZenvoNor.DataAccess.ManagementLog.InformationLog(ev.ID, EventHistoryLevel.Info,
                    String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}",
                        (null != ev.EventHistory ? ev.EventHistory.Message : ""),
                        targetDeviceName.Count == 0 ? "" : "(Device : " + string.Join(", ", targetDeviceName.ToArray()) + ")"));

                // The job is built from all actions after the transaction has been disposed. It
                // runs through DoJob(false), and its JobId is returned as the request id.
                ZenvoNor.Core.Job job = new ZenvoNor.Core.Job(events, actions.ToArray());
                job.DoJob(false);

                Logger.DebugLogging(LoggingMethodParameter.THIRD_ARGUMENT, "JobId : " + job.JobId);

                return job.JobId;
            }) as String;
        }

        /// <summary>
        /// Get the VLAN.
        /// </summary>
        /// <param name="vLANIdentifier">
        /// The VLAN identifier.
        /// </param>
        /// <returns>
        /// The VLAN object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DeviceVlan QueryVLAN(Guid vLANIdentifier)
        {
            // The VLAN is read through the static DataAccess helper without an explicit
            // transaction. It is logged and returned with no null check and no ProtectFlag
            // filtering.
            return this.TryInvokeUsers(() =>
            {
                if (vLANIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("vLANIdentifier");
                }

                DeviceVlan deviceVlan = ZenvoNor.DataAccess.DeviceVlan.Read(vLANIdentifier);
                Logger.DeviceVlanLogging(deviceVlan);

                return deviceVlan;
            }) as DeviceVlan;
        }

        /// <summary>
        /// Get the VLAN list.
        /// </summary>
        /// <param name="switchIdentifier">
        /// The switch identifier.
        /// </param>
        /// <returns>
        /// The DeviceVlan object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DeviceVlanCollection EnumerateVLANBySwitchId(Guid switchIdentifier)
        {
            return this.TryInvokeUsers(() =>
            {
                // Unlike the sibling methods, an empty Guid raises ArgumentException, with the
                // parameter name as its message.
                if (switchIdentifier == Guid.Empty)
                {
                    throw new ArgumentException("switchIdentifier");
                }

                DeviceVlanCollection collection = new DeviceVlanCollection();
                using (Transaction transObject = Cmdb.Default.GetTransaction())
                {
                    NetworkDeviceDao networkDeviceDao = transObject.GetDao<NetworkDeviceDao>();
                    DeviceVlanDao deviceVlanDao = transObject.GetDao<DeviceVlanDao>();

                    NetworkDevice switchObj = networkDeviceDao.Read(switchIdentifier);

                    if (switchObj == null)
                    {
                        throw new ArgumentException(
                            String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, switchIdentifier.ToString("B")));
                    }

                    // The switch type picks the query. The two virtual IOV types use
                    // EnumerateDeviceVlan and PhysicalStackSwitch uses Enumerate. Every other
                    // type, PhysicalWorkerSwitch included, yields an empty collection without
                    // error.
                    if (switchObj.Type == NetworkDeviceType.VirtualIOVMSwitch || switchObj.Type == NetworkDeviceType.VirtualIOVSwitch)
                    {
                        foreach (DeviceVlan deviceVlan in deviceVlanDao.EnumerateDeviceVlan(switchObj))
                        {
                            // Protected VLANs are never returned from this method, whatever the
                            // switch type.
                            if (deviceVlan.ProtectFlag)
                            {
                                continue;
                            }

                            collection.Add(deviceVlan);
                        }
                    }
                    else
                    {
                        if (switchObj.Type == NetworkDeviceType.PhysicalStackSwitch)
                        {
                            foreach (DeviceVlan deviceVlan in deviceVlanDao.Enumerate(switchObj))
                            {
                                if (deviceVlan.ProtectFlag)
                                {
                                    continue;
                                }

                                collection.Add(deviceVlan);
                            }
                        }
                    }
                }

                Logger.DeviceVlanCollectionLogging(collection);

                return collection;
            }) as DeviceVlanCollection;
        }

        /// <summary>
        /// Get the VLAN list.
        /// </summary>
        /// <param name="vmsMachineIdentifier">
        /// The machine identifier of the virtual machine server.
        /// </param>
        /// <returns>
        /// The DeviceVlan object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DeviceVlanCollection EnumerateDeviceVlanByVMServerId(Guid vmsMachineIdentifier)
        {
            return this.TryInvokeUsers(() =>
            {
                if (vmsMachineIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("vmsMachineIdentifier");
                }

                DeviceVlanCollection deviceVlanCollection = new DeviceVlanCollection();
                using (Transaction transObject = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transObject.GetDao<ManagerDao>();
                    DeviceVlanDao deviceVlanDao = transObject.GetDao<DeviceVlanDao>();
                    NetworkDeviceDao networkDeviceDao = transObject.GetDao<NetworkDeviceDao>();

                    // Every manager is scanned, and only those whose InstalledMachineId matches
                    // are used. An unknown machine simply yields an empty collection.
                    foreach (Manager manager in managerDao.Enumerate())
                    {
                        if (manager.InstalledMachineId != vmsMachineIdentifier)
                        {
                            continue;
                        }

                        foreach (NetworkDevice networkDevice in networkDeviceDao.Enumerate(manager))
                        {
                            // VLANs from every network device of each matching manager are added
                            // as read. Nothing here checks ProtectFlag or filters duplicates.
                            foreach (DeviceVlan deviceVlan in deviceVlanDao.Enumerate(networkDevice))
                            {
                                deviceVlanCollection.Add(deviceVlan);
                            }
                        }
                    }

                    // Logging happens before the transaction is disposed; the collection is
                    // returned after it.
                    Logger.DeviceVlanCollectionLogging(deviceVlanCollection);
                }

                return deviceVlanCollection;
            }) as DeviceVlanCollection;
        }

        /// <summary>
        /// Get the Port list using the VLAN.
        /// </summary>
        /// <param name="deviceVlanIdentifier">
        /// the VLAN identifier.
        /// </param>
        /// <returns>
        /// The DevicePort object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DevicePortCollection EnumerateDevicePortByVlanId(Guid deviceVlanIdentifier)
        {
            return TryInvokeUsers(() =>
            {
                if (deviceVlanIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("deviceVlanIdentifier");
                }

                DevicePortCollection devicePortCollection = new DevicePortCollection();

                // The VLAN's existence is not checked here, unlike the switch, machine and parts
                // lookups, so an unknown identifier raises no argument error.
                foreach (DevicePort devicePort in ZenvoNor.DataAccess.DevicePort.Enumerate(deviceVlanIdentifier))
                {
                    if (devicePort.ProtectFlag)
                    {
                        continue;
                    }
                    devicePortCollection.Add(devicePort);
                }

                Logger.DevicePortCollectionLogging(devicePortCollection);

                return devicePortCollection;
            }) as DevicePortCollection;
        }

        /// <summary>
        /// Get the Port list.
        /// </summary>
        /// <param name="switchIdentifier">
        /// the switch identifier.
        /// </param>
        /// <returns>
        /// The DevicePort object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DevicePortCollection EnumerateDevicePortBySwitchId(Guid switchIdentifier)
        {
            return TryInvokeUsers(() =>
            {
                if (switchIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("switchIdentifier");
                }

                // An unknown switch is rejected with the identifier formatted in braces ("B"
                // format).
                NetworkDevice networkDevice = ZenvoNor.DataAccess.NetworkDevice.Read(switchIdentifier);

                if (networkDevice == null)
                {
                    throw new ArgumentException(
                        String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, switchIdentifier.ToString("B")));
                }

                DevicePortCollection devicePortCollection = new DevicePortCollection();

                foreach (DevicePort devicePort in ZenvoNor.DataAccess.DevicePort.Enumerate(networkDevice))
                {
                    if (devicePort.ProtectFlag)
                    {
                        continue;
                    }

                    // For a VirtualIOVMSwitch, only uplink ports are returned. Other switch types
                    // return all unprotected ports.
                    if (networkDevice.Type == NetworkDeviceType.VirtualIOVMSwitch && devicePort.Type != PortType.Uplink)
                    {
                        continue;
                    }

                    devicePortCollection.Add(devicePort);
                }

                Logger.DevicePortCollectionLogging(devicePortCollection);

                return devicePortCollection;
            }) as DevicePortCollection;
        }

        /// <summary>
        /// Get the unused Port list of the switch.
        /// </summary>
        /// <param name="switchIdentifier">
        /// the switch identifier.
        /// </param>
        /// <returns>
        /// The DevicePort object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DevicePortCollection EnumerateUnusedDevicePortBySwitchId(Guid switchIdentifier)
        {
            return TryInvokeUsers(() =>
            {
                if (switchIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("switchIdentifier");
                }

                using (Transaction transObject = Cmdb.Default.GetTransaction())
                {
                    NetworkDeviceDao networkdDeviceDao = transObject.GetDao<NetworkDeviceDao>();
                    DevicePortDao devicePortDao = transObject.GetDao<DevicePortDao>();

                    NetworkDevice switchObj = networkdDeviceDao.Read(switchIdentifier);

                    if (switchObj == null)
                    {
                        throw new ArgumentException(
                            String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, switchIdentifier.ToString("B")));
                    }

                    DevicePortCollection devicePortCollection = new DevicePortCollection();

                    foreach (DevicePort devicePort in devicePortDao.Enumerate(switchObj))
                    {
                        // "Unused" means any ManagedStatus other than InUse. Protected ports are
                        // excluded as well.
                        if (devicePort.ManagedStatus == ManagedStatus.InUse)
                        {
                            continue;
                        }

                        if (devicePort.ProtectFlag)
                        {
                            continue;
                        }

                        devicePortCollection.Add(devicePort);
                    }

                    Logger.DevicePortCollectionLogging(devicePortCollection);

                    // Returning from inside the using block still disposes the transaction before
                    // the collection reaches the caller.
                    return devicePortCollection;
                }
            }) as DevicePortCollection;
        }

        /// <summary>
        /// Get the Port list of the machine.
        /// </summary>
        /// <param name="machineIdentifier">
        /// the machine identifier.
        /// </param>
        /// <returns>
        /// The DevicePort object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DevicePortCollection EnumerateDevicePortByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(() =>
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("machineIdentifier");
                }

                Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);

                if (machine == null)
                {
                    throw new ArgumentException(
                        String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, machineIdentifier.ToString("B")));
                }

                DevicePortCollection devicePortCollection = new DevicePortCollection();

                // Only NIC parts of the machine are searched. Their ports are appended NIC by NIC,
                // in enumeration order.
                foreach (Parts nic in ZenvoNor.DataAccess.Parts.Enumerate(machine, PartsType.NIC))
                {                    
                    foreach (DevicePort devicePort in ZenvoNor.DataAccess.DevicePort.Enumerate(nic))
                    {
                        if (devicePort.ProtectFlag)
                        {
                            continue;
                        }

                        devicePortCollection.Add(devicePort);
                    }
                }

                Logger.DevicePortCollectionLogging(devicePortCollection);

                return devicePortCollection;
            }) as DevicePortCollection;
        }

        /// <summary>
        /// Get the Port list of the parts.
        /// </summary>
        /// <param name="partsIdentifier">
        /// the parts identifier.
        /// </param> 
        /// <returns>
        /// The DevicePort object.
        /// </returns>
        /// <exception cref="FaultException">
        /// The SystemProvisioning Exception.
        /// </exception>
        public DevicePortCollection EnumerateDevicePortByPartsId(Guid partsIdentifier)
        {
            return TryInvokeUsers(() =>
            {
                if (partsIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("partsIdentifier");
                }

                using (Transaction transObject = Cmdb.Default.GetTransaction())
                {
                    PartsDao partsDao = transObject.GetDao<PartsDao>();
                    DevicePortDao devicePortDao = transObject.GetDao<DevicePortDao>();

                    // The parts record is read by identifier with no restriction on its PartsType,
                    // unlike the machine lookup, which only looks at NICs.
                    ZenvoNor.Model.Parts parts = partsDao.Read(partsIdentifier);

                    if (parts == null)
                    {
                        throw new ArgumentException(
                            String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, partsIdentifier.ToString("B")));
                    }

                    DevicePortCollection devicePortCollection = new DevicePortCollection();

                    // Ports are enumerated from the parts record inside the same transaction, and
                    // protected ones are skipped.
                    foreach (DevicePort devicePort in devicePortDao.Enumerate(parts))
                    {
                        if (devicePort.ProtectFlag)
                        {
                            continue;
                        }
                        devicePortCollection.Add(devicePort);
                    }

                    Logger.DevicePortCollectionLogging(devicePortCollection);

                    return devicePortCollection;
                }
            }) as DevicePortCollection;
        }

        /// <summary>
        /// Get the network switch.
        /// </summary>
        /// <param name="session">
        /// Transaction.
        /// </param>
        /// <param name="vlan">
        /// VLAN.
        /// </param>
        /// <returns>
        /// Network switch.
        /// </returns>
        private ZenvoNor.Model.NetworkDevice GetSwitchDevice(ZenvoNor.ConfigurationManagement.Transaction session, DeviceVlan vlan)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (vlan == null)
            {
                throw new ArgumentNullException("vlan");
            }

            NetworkDeviceDao networkDeviceDao = session.GetDao<NetworkDeviceDao>();

            // Returns the first device linked to the VLAN, whatever its type.
            foreach (NetworkDevice networkDevice in networkDeviceDao.Enumerate(vlan))
            {
                return networkDevice;
            }

            // When the VLAN has no linked device, a new empty NetworkDevice is returned instead of
            // null, so a null check cannot detect "not found".
            return new NetworkDevice();
        }

        /// <summary>
        /// Get the target.
        /// </summary>
        /// <param name="tartgetIdentifier">
        /// Identifier.
        /// </param>
        /// <param name="searchList">
        /// Search target.
        /// </param>
        /// <returns>
        /// Bool value.
        /// </returns>
        private bool IsTarget(Guid tartgetIdentifier, Guid[] searchList)
        {
            // This is a linear search that stops at the first match. For example, a target present
            // in {a, b} returns true, and an empty list returns false. A null searchList makes the
            // foreach throw NullReferenceException.
            foreach (Guid identifierTemp in searchList)
            {
                if (identifierTemp == tartgetIdentifier)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
