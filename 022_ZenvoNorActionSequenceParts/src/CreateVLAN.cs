/*
 * Creates a VLAN through provider operations and then binds it to the given device ports. Lock
 * registers the network device, each port and each port's parent device as lock targets before
 * calling base.Lock. Invoke collects managers only when the port array is empty, runs one
 * configure-network operation per manager and locks the VLAN each manager then reports. It then
 * reads each port's owning device and runs one bind operation per port. Both kinds of operation
 * report through ProgressChanged, which uses the shared operationCounter and operationCount, and
 * Cancel forwards to whichever stored operation is still busy.
 */
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Part to create a VLAN.
    /// </summary>
    [Accessible]
    public class CreateVLAN : PartBase
    {
        #region Resource Key of Parameters

        /// <summary>
        /// Parameter keys are used by the description table, the type registration and every
        /// PartsParams lookup in Lock and Invoke, so a caller must pass values under these exact
        /// strings.
        /// </summary>
        private const string keyNetworkDevice = "networkDevice";
        private const string keyDeviceVlan = "deviceVlan";
        private const string keyDevicePort = "devicePortIdentifiers";

        #endregion Resource Key of Parameters

        #region field

        /// <summary>
        /// Operation for create a VLAN to Network Equipment.
        /// </summary>
        private IConfigureNetwork createVLAN = null;

        /// <summary>
        /// Operation for create a VLAN bind to Network Device..
        /// </summary>
        private ICreateVLANBind createVLANBind = null;

        /// <summary>
        /// Initialization of a progress.
        /// </summary>
        private int operationCounter = 0;

        /// <summary>
        /// Operation count
        /// </summary>
        private int operationCount = 1;

        #endregion field

        #region Constructor

        /// <summary>
        /// A constructor.
        /// </summary>
        public CreateVLAN()
            : base()
        {
            // Description of Part
            this.PartsDescription = Resource.CreateVLAN_PartsDescription;

            // Description of parameters
            this.PartsParamsDescription.Add(keyNetworkDevice, new ParamsDescription(Resource.CreateVLAN_ParamDescription_NetworkDevice));
            this.PartsParamsDescription.Add(keyDeviceVlan, new ParamsDescription(Resource.CreateVLAN_ParamDescription_DeviceVlan));
            this.PartsParamsDescription.Add(keyDevicePort, new ParamsDescription(Resource.CreateVLAN_ParamDescription_DevicePort));

            // Registration of parameters type
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyNetworkDevice, typeof(NetworkDevice)));
            // The registered types must match the `as` casts in Lock and Invoke. Ports are
            // expected as a DevicePort array, not a list, or the cast yields null.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyDeviceVlan, typeof(DeviceVlan)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyDevicePort, typeof(DevicePort[])));

            // Event identifiers for start, end, cancel and error, as a block of four consecutive
            // numbers; DeleteDataCenter uses the next block.
            this.EventStart = 3088;
            this.EventEnd = 3089;
            this.EventCancel = 3090;
            this.EventError = 3091;
        }

        #endregion Constructor

        #region Method For Transaction Control

        /// <summary>
        /// Lock Resource.
        /// </summary>
        public override void Lock()
        {
            // Records device IDs already locked with Change so a port's parent is not registered
            // again. Only the network device parameter is ever added here, so the check skips only
            // a parent that equals that device.
            List<Guid> lockedNwdeviceIdList = new List<Guid>();
            // The network device is optional here; when it is null only the ports and their
            // parents are locked.
            NetworkDevice networkDevice = PartsParams[keyNetworkDevice] as NetworkDevice;
            if (networkDevice != null)
            {
                this.LockTarget.AddLockTargetId(networkDevice.Identifier, ASLockManager.LockAction.Change, true);
                lockedNwdeviceIdList.Add(networkDevice.Identifier);
            }

            DevicePort[] devicePorts = PartsParams[keyDevicePort] as DevicePort[];
            // A null or empty port array adds no port targets.
            if (devicePorts != null && 0 < devicePorts.Length)
            {
                foreach (DevicePort devicePort in devicePorts)
                {
                    // The port itself is locked for Handling, while its parent device is locked
                    // for Change.
                    this.LockTarget.AddLockTargetId(devicePort.Identifier, ASLockManager.LockAction.Handling, true);

                    if (!lockedNwdeviceIdList.Contains(devicePort.ParentId) )
                    {
                        this.LockTarget.AddLockTargetId(devicePort.ParentId, ASLockManager.LockAction.Change, true);
                    }
                }
            }

            // Runs after all targets are registered, so the base lock sees every ID added above.
            base.Lock();
        }

        #endregion

        #region Public method

        /// <summary>
        /// Execute function of a Part.
        /// </summary>
        public override void Invoke()
        {
            // Get a parameter.
            NetworkDevice networkDevice = PartsParams[keyNetworkDevice] as NetworkDevice;
            // Get a parameter.
            DeviceVlan vlan = PartsParams[keyDeviceVlan] as DeviceVlan;
            // Execption process when the parameter cannot be acquired.
            if (vlan == null)
            {
                // A missing VLAN is fatal, whereas a missing network device is allowed and changes
                // which managers are chosen below.
                ThrowArgumentNullException(keyDeviceVlan);
            }
            // Get a parameter.
            DevicePort[] devicePorts = PartsParams[keyDevicePort] as DevicePort[];
            // Execption process when the parameter cannot be acquired.
            if (devicePorts == null)
            {
                // Null ports throw, but an empty array is valid and switches Invoke to the
                // manager-based VLAN creation below.
                ThrowArgumentNullException(keyDevicePort);
            }

            // Sets the progress denominator: the initial 1 plus one per port. For example, 3 ports
            // give operationCount 4.
            operationCount += devicePorts.Length;

            // Collect the managers that handle the VLAN
            ManagerCollection managerList = new ManagerCollection();
            // Managers are gathered only when no ports are given. With ports, managerList stays
            // empty, the VLAN loop is skipped and Invoke goes straight to the bindings.
            if (devicePorts.Length == 0)
            {
                if (networkDevice != null)
                {
                    // With a device given, only the managers tied to that device are used.
                    foreach (Manager manager in DataAccess.Manager.Enumerate(networkDevice))
                    {
                        managerList.Add(manager);
                    }
                }
                else
                {
                    // Without a device, every manager is scanned and only file-sharing network
                    // equipment managers and virtual switch managers are kept.
                    foreach (Manager manager in DataAccess.Manager.Enumerate())
                    {
                        if (manager.Type == ManagerType.FileSharingNetworkEquipmentManager
                            || manager.Type == ManagerType.VirtualSwitchManager)
                        {
                            managerList.Add(manager);
                        }
                    }
                }
                
                // This check is reached only in the no-port branch; finding no suitable manager
                // ends the part as not supported.
                if (managerList.Count < 1)
                {
                    ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.CreateVLAN_NotSupport);
                }
            }

            // One ProviderOperation instance runs both the VLAN operations and the bind
            // operations.
            ProviderOperation providerOperation = new ProviderOperation(this, false, true);

            foreach (Manager manager in managerList)
            {
                // Reset for each manager so a lookup result from the previous manager is not
                // reused.
                DeviceVlan deviceVlan = null;

                List<NetworkProfile> networkProfileList = new List<NetworkProfile>();
                // Each manager gets a one-entry profile list: an Add request of type VLAN carrying
                // the parameter's name and VLAN ID, marked as a normal VLAN.
                NetworkProfile networkProfile = new NetworkProfile();
                networkProfile.Request = ProfileRequest.Add;
                networkProfile.Type = NetworkType.VLAN;
                networkProfile.Name = vlan.Name;
                networkProfile.VlanId = vlan.VlanId;
                networkProfile.ProfileVlanType = ProfileVlanType.VLAN_TYPE_NORMAL;
                networkProfileList.Add(networkProfile);

                // The result is stored in the field so Cancel can reach it. With several managers,
                // each iteration overwrites it, so Cancel sees only the latest one.
                createVLAN = OperationFactory.ConfigureNetwork(
                    manager,
                    null,
                    networkDevice,
                    null,
                    networkProfileList);

                // A null operation means no provider handles this manager. Event 2652 is logged,
                // with placeholder text when there is no device, and a NotSupported exception ends
                // the part.
                if (null == createVLAN)
                {
                    if (networkDevice != null)
                    {
                        // Submit of EventLog.
                        PartsLog.PutEventLog(
                            string.Format(Resource.EventLog_2652_Error_CreatVlan, networkDevice.Name, vlan.Name, devicePorts.ToString()),
                            System.Diagnostics.EventLogEntryType.Error,
                            2652);
                    }
                    else
                    {
                        // Submit of EventLog.
                        PartsLog.PutEventLog(
                            string.Format(Resource.EventLog_2652_Error_CreatVlan, "networkDevice is null", vlan.Name, devicePorts.ToString()),
                            System.Diagnostics.EventLogEntryType.Error,
                            2652);
                    }

                    // Error notice if the execution Provider cannot be found.
                    ThrowNotSupportedException(Resource.CreateVLAN_NotSupport);
                }

                // The progress handler is attached before the operation runs. operationCounter is
                // raised only after InvokeOperation returns, so each finished operation shifts the
                // progress base by 100.
                createVLAN.ProgressChanged += new EventHandler(ProgressChanged);
                providerOperation.InvokeOperation<IConfigureNetwork>(createVLAN, this);
                operationCounter++;

                // Reads the VLAN as this manager now records it. When one exists with a non-empty
                // ID, it is added as a Change target and base.Lock is called again so the new
                // target is locked too.
                deviceVlan = VLANOperationUtil.GetDeviceVlan(manager, vlan);
                if (deviceVlan != null && deviceVlan.Identifier != Guid.Empty)
                {
                    this.LockTarget.AddLockTargetId(deviceVlan.Identifier, ASLockManager.LockAction.Change, true);
                    base.Lock();
                }
            }

            // Runs once per port, so an empty array does nothing here.
            foreach (DevicePort devicePort in devicePorts)
            {
                PartsLog.Logger(DLevel.DEBUG, "Try to get networkDevice from devicePort({0})", devicePort.Name);
                
                // The transaction is disposed right after the read. The result replaces the
                // networkDevice parameter, so each binding uses the port's own owning device.
                using (var transation = Cmdb.Default.GetTransaction())
                {
                    networkDevice = transation.GetDao<ConfigurationManagement.Dao.NetworkDevice>().Read(devicePort);
                }

                // A port without a readable owning device stops the part before any binding for it
                // is attempted.
                if (networkDevice == null)
                {
                    ThrowFailStatusException(Resource.FailedToGetDeviceFromPort);
                }

                // Is object of Create of Virtual LAN 
                createVLANBind = OperationFactory.CreateVLANBind(networkDevice.Identifier, vlan, devicePort);

                // No bind provider: a status message naming the port and VLAN is raised, event
                // 2652 is logged, and the part throws NotSupported.
                if (null == createVLANBind)
                {
                    // Description of FailReason 
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.Cannot_register_port_to_vlan, devicePort.Name.ToString(), vlan.Name), EventHistoryLevel.None, this.Progress));
                    PartsLog.PutEventLog(
                        string.Format(Resource.EventLog_2652_Error_CreatVlan, networkDevice.Name, vlan.Name, devicePort.Name.ToString()),
                        System.Diagnostics.EventLogEntryType.Error,
                        2652);

                    // Error notice if the execution Provider cannot be found.
                    ThrowNotSupportedException(Resource.CreateVLANBind_NotSupport);
                }

                // set FailReturn EventLog
                this.SetFailReturnEventLog(string.Format(Resource.EventLog_2652_Error_CreatVlan, networkDevice.Name, vlan.Name, devicePort.Name.ToString())
                                , System.Diagnostics.EventLogEntryType.Error, 2652);

                // Uses the same handler as the VLAN operations, so progress stays on one scale
                // across both loops.
                createVLANBind.ProgressChanged += new EventHandler(ProgressChanged);
                providerOperation.InvokeOperation<ICreateVLANBind>(createVLANBind, this);
                // Counts the finished bind so later progress starts from the next 100-point block.
                operationCounter++;

                //Value set of EventLog
                string msgCreateVlanSuccessEventlog = string.Format(Resource.EventLog_2666_Info_CreateVlan, networkDevice.Name, vlan.Name, devicePort.Name.ToString());

                //log output to EventLog
                PartsLog.PutEventLog(msgCreateVlanSuccessEventlog, System.Diagnostics.EventLogEntryType.Information, 2666);
                //Output to Log(EventLog)
                PartsLog.Logger(DLevel.NOTICE, msgCreateVlanSuccessEventlog);
            }
        }
        /// <summary>
        /// Cancel function of a Part
        /// </summary>
        public override void Cancel()
        {
            // The base cancel runs first, then each stored provider operation is asked to stop.
            base.Cancel();

            // Cancels only when the provider supports cancellation and is currently busy; an idle
            // or finished operation is left alone.
            if (null != createVLAN && createVLAN.CancelSupported == true && createVLAN.IsBusy==true)
            {
                // processing suspension is instructed in Operation.
                createVLAN.Cancel();
            }
            // Holds only the most recently created bind operation, so only the port currently
            // being processed can be cancelled.
            if (null != createVLANBind && createVLANBind.CancelSupported == true && createVLANBind.IsBusy==true)
            {
                // processing suspension is instructed in Operation.
                createVLANBind.Cancel();
            }
        }

        /// <summary>
        /// Processing at the time of progression change.
        /// </summary>
        /// <param name="source">Operations generating a progress event.</param>
        /// <param name="args">EventArgs.</param>
        private void ProgressChanged(Object source, EventArgs args)
        {
            // If it is Operation
            IConfigureNetwork operation = source as IConfigureNetwork;
            // If it is Operation
            ICreateVLANBind createVLANBind = source as ICreateVLANBind;
            // Stays 0 when the source is neither operation type; a fatal log is written, but
            // progress is still computed.
            int progressPercentage = 0;
            if (null == operation && null == createVLANBind)
            {
                PartsLog.Logger(DLevel.FATAL, "Operation is not set");
            }

            if (null != operation)
            {
                progressPercentage = operation.ProgressPercentage;
            }

            if (null != createVLANBind)
            {
                progressPercentage = createVLANBind.ProgressPercentage;
            }

            // Overall progress is finished operations times 100 plus the current percentage,
            // divided by operationCount with integer division. For example, with 3 ports (count
            // 4), 1 finished operation and 50 percent: (100 + 50) / 4 = 37.
            this.Progress = (this.operationCounter * 100 + progressPercentage) / this.operationCount;
        }

        #endregion Public method
    }
}
