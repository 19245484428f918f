/*
 * Sends a VLAN update for one network device to its managing software, as an action-sequence part.
 * Invoke first runs ValidateParameter, which fills the private fields from PartsParams; every
 * later builder reads those fields, so that call must come first. Next it finds a root manager
 * (for a hardware switch) or the host machine (for a VMS switch). It then builds a single
 * NetworkProfile update, which may carry traffic-shaping settings. OperationFactory turns this
 * into an operation, and ProviderOperation runs it; on failure the VLAN's name goes into
 * StatusDescription.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class ModifyVirtualSwitchVLAN : PartBase
    {
        #region Parameter KeyName Definition
        /// <summary>
        /// Parameter keys, used both to declare the expected types in ParamKeyList and to look
        /// values up in PartsParams.
        /// </summary>
        public const string NETWORKDEVICE = "NetworkDevice";
        public const string DEVICEVLAN = "DeviceVlan";
        public const string PRIVATEVLAN = "PrivateVlan";
        public const string TRAFFICSHAPINGPOLICY = "TrafficShapingPolicy";
        #endregion

        #region Private Members

        /// <summary>
        /// Set by ValidateParameter and read by the request builders and lookups, so they only hold
        /// meaningful values after Invoke has started.
        /// </summary>
        private NetworkDevice networkDevice;
        private DeviceVlan deviceVlan;
        private PrivateVlan privateVlan;
        private TrafficShapingPolicy traficShapingPolicy;

        #endregion Private Members

        #region Constructor
        public ModifyVirtualSwitchVLAN() :
            base()
        {
            ParamKeyList.Add(new KeyValuePair<String, Type>(NETWORKDEVICE, typeof(NetworkDevice)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(DEVICEVLAN, typeof(DeviceVlan)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(PRIVATEVLAN, typeof(PrivateVlan)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(TRAFFICSHAPINGPOLICY, typeof(TrafficShapingPolicy)));
            

            // Only the network device is registered as a lock target; the VLAN and policy
            // parameters are not locked by this part.
            LockTarget.AddLockTargetKey(NETWORKDEVICE, LockAction.LOOSE_UPDATE, false);

            PartsParamsDescription.Add(NETWORKDEVICE, new PartBase.ParamsDescription(Resource.ModifyVLAN_Param_NetworkDevice));
            PartsParametersDescription.Add(DEVICEVLAN, new PartBase.ParamsDescription(Resource.ModifyVLAN_Param_DeviceVlan));
            PartsParametersDescription.Add(PRIVATEVLAN, new PartBase.ParamsDescription(Resource.ModifyVLAN_Param_PrivateVlan));
            PartsParametersDescription.Add(TRAFFICSHAPINGPOLICY, new PartBase.ParamsDescription(Resource.ModifyVLAN_Param_TrafficShapingPolicy));

            PartsDescription = Resource.ModifyVLAN_PartsDescription;

            //EventLog
            EventStart = 3196;
            EventEnd = 3197;
            EventCancel = 3198;
            EventError = 3199;
        }

        

        #endregion Constructor

        #region public Method
        /// <summary>
        /// Modifies the VLAN settings of the virtual switch.
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();

            // GetRootManager returns null for any device that is not SWITCH_HW. A null here is
            // only an error for a hardware switch.
            Manager rootManager = GetRootManager();
            if (rootManager == null && 
                networkDevice.Type == NetworkDeviceType.SWITCH_HW)
            {
                ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetRootManager);
            }

            // Mirrors the manager check: a machine is only looked up for SWITCH_VMS devices. For a
            // hardware switch this stays null and is passed to ConfigureNetwork that way.
            Machine machine = GetVMSMachine();
            if (machine == null &&
                networkDevice.Type == NetworkDeviceType.SWITCH_VMS)
            {
                ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetVMServer);
            }

            // Because ValidateParameter allows exactly one of deviceVlan or privateVlan, this list
            // always holds a single profile.
            List<NetworkProfile> modifyRequest = CreateModifyReqeest();
            Operation = OperationFactory.ConfigureNetwork(rootManager, machine, networkDevice, null, modifyRequest);
            // A null operation from the factory is reported as an unsupported combination rather
            // than a failure.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.ModifyVLAN_NotSupport);
            }
            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(Operation);
            }
            catch (Exception e)
            {
                // Logs the exception type and message, then sets StatusDescription to name
                // whichever VLAN was supplied. The bare throw rethrows the original exception with
                // its stack intact.
                Logger(DLevel.MINOR, e.GetType().Name);
                Logger(DLevel.MINOR, e.Message);
                StatusDescription = String.Format(Resource.ModifyVLAN_Fail,
                        (privateVlan == null ? deviceVlan.Name : privateVlan.Name));
                throw;
            }
        }

        #endregion public Method

        #region Private Method

        /// <summary>
        /// Rejects bad input before any lookup. The network device is required, and exactly one of
        /// the device VLAN or private VLAN must be present; both or neither fails. Private VLANs of
        /// type CLONE are refused. The traffic-shaping policy is optional and is only logged at
        /// trace level.
        /// </summary>
        private void ValidateParameter()
        {
            networkDevice = PartsParams[NETWORKDEVICE] as NetworkDevice;
            if (networkDevice == null)
            {
                ThrowArgumentException(Resource.Part_NetworkDeviceInfo);
            }

            deviceVlan = PartsParams[DEVICEVLAN] as DeviceVlan;
            privateVlan = PartsParams[PRIVATEVLAN] as PrivateVlan;

            // Example: deviceVlan set and privateVlan null passes. Both set, or both null, throws
            // with the same message.
            if ((deviceVlan == null && privateVlan == null) ||
                (deviceVlan != null && privateVlan != null))
            {
                ThrowArgumentException(Resource.Part_DeviceVlanInfo);
            }

            if (privateVlan != null && 
                privateVlan.PrivateType == PrivateVlanType.CLONE)
            {
                ThrowArgumentException(Resource.Part_DeviceVlanInfo);
            }

            traficShapingPolicy = PartsParams[TRAFFICSHAPINGPOLICY] as TrafficShapingPolicy;
            if (traficShapingPolicy != null)
            {
                String policyStr = String.Format("BurstSize[{0}],AverageBandwidth[{1}],PeakBandwidth[{2}],Type[{3}]",
                    traficShapingPolicy.BurstSize,
                    traficShapingPolicy.AverageBandwidth,
                    traficShapingPolicy.PeakBandwidth,
                    traficShapingPolicy.Type);
                Logger(DLevel.TRACE, policyStr);
            }
        }

        /// <summary>
        /// Adds a profile for whichever VLAN kind is set; overload resolution picks the matching
        /// builder by static type.
        /// </summary>
        private List<NetworkProfile> CreateModifyReqeest()
        {
            List<NetworkProfile> requestList = new List<NetworkProfile>();

            if (deviceVlan != null)
            {
                requestList.Add(CreateModifyVlanRequest(deviceVlan));
            }

            if (privateVlan != null)
            {
                requestList.Add(CreateModifyVlanRequest(privateVlan));
            }

            return requestList;
        }

        /// <summary>
        /// Builds an Update profile for a device VLAN on the named connected device, then maps the
        /// VLAN type. DV becomes Tagging with one id. DVXE becomes QinQ with VlanId plus
        /// SecondaryId as the extended id. External becomes None with no ids. Any other type leaves
        /// ProfileVlanType unassigned here.
        /// </summary>
        private NetworkProfile CreateModifyVlanRequest(DeviceVlan deviceVlan)
        {
            NetworkProfile request = new NetworkProfile();

            request.TargetGuid = deviceVlan.Identifier;
            request.Name = deviceVlan.Name;
            request.Type = NetworkType.VLAN;

            request.Request = ProfileRequest.Update;
            request.ConnectedDevice = networkDevice.Name;

            switch (deviceVlan.Type)
            {
                case VlanType.DV:
                    request.ProfileVlanType = ProfileVlanType.Tagging;
                    request.VlanId = deviceVlan.VlanId;
                    break;

                case VlanType.DVXE:
                    request.ProfileVlanType = ProfileVlanType.QinQ;
                    request.VlanId = deviceVlan.VlanId;
                    request.ExtendVlanId = deviceVlan.SecondaryId;
                    break;

                case VlanType.External:
                    request.ProfileVlanType = ProfileVlanType.None;
                    break;
            }
            // Only device-VLAN profiles pass through traffic-shaping handling.
            return CreateTraficShapingPolicyRequest(request);
        }

        /// <summary>
        /// Builds a PVLAN update that carries only the target id, the type and the two VLAN ids. No
        /// name, connected device or traffic-shaping fields are set here.
        /// </summary>
        private NetworkProfile CreateModifyVlanRequest(PrivateVlan privateVlan)
        {
            NetworkProfile request = new NetworkProfile();

            request.TargetGuid = privateVlan.Identifier;
            request.Type = NetworkType.PVLAN;

            request.Request = ProfileRequest.Update;

            request.ProfileVlanType = ProfileVlanType.QinQ;
            // The role flag is OR-ed onto QinQ; for example, a PRIMARY private VLAN yields QinQ |
            // Primary. Other types get plain QinQ.
            if (privateVlan.PrivateType == PrivateVlanType.PRIMARY)
            {
                request.ProfileVlanType |= ProfileVlanType.Primary;
            }
            if (privateVlan.PrivateType == PrivateVlanType.SECONDARY)
            {
                request.ProfileVlanType |= ProfileVlanType.Secondary;
            }

            request.VlanId = privateVlan.PrimaryId;
            request.ExtendVlanId = privateVlan.SecondaryId;

            return request;
        }

        /// <summary>
        /// Fills the profile in layers according to the band-control mode. OFF adds nothing more.
        /// TRAFFIC_SHAPING_ONLY adds only the shaping type. The combined mode also copies average
        /// bandwidth, peak bandwidth and burst size.
        /// </summary>
        private NetworkProfile CreateTraficShapingPolicyRequest(NetworkProfile request)
        {
            request.BandControl = CreateBandControlType();
            if (request.BandControl == BandControlType.OFF)
            {
                return request;
            }

            // The policy is non-null here because CreateBandControlType returns OFF whenever it is
            // null.
            request.TrafficShaping = traficShapingPolicy.Type;
            if (request.BandControl == BandControlType.TRAFFIC_SHAPING_ONLY)
            {
                return request;
            }

            request.AverageBandwidth = traficShapingPolicy.AverageBandwidth;
            request.PeakBandwidth = traficShapingPolicy.PeakBandwidth;
            request.BurstSize = traficShapingPolicy.BurstSize;

            return request;
        }

        /// <summary>
        /// Picks the mode from the policy. No policy gives OFF. A zero in any of the three limits
        /// gives shaping only. For example, average 1000, peak 2000 and burst 0 yields
        /// TRAFFIC_SHAPING_ONLY, so only the type is sent.
        /// </summary>
        private BandControlType CreateBandControlType()
        {
            if (traficShapingPolicy == null)
            {
                return BandControlType.OFF;
            }

            if (traficShapingPolicy.AverageBandwidth == 0 ||
                traficShapingPolicy.PeakBandwidth == 0 ||
                traficShapingPolicy.BurstSize == 0)
            {
                return BandControlType.TRAFFIC_SHAPING_ONLY;
            }
            return BandControlType.TRAFFIC_SHPING_AND_CAP;
        }

        /// <summary>
        /// Searches the CMDB inside one transaction, which is read only and never committed. It
        /// takes the first NORMAL_DATACENTER physical group that contains the device. It then
        /// returns the first manager in that group whose type is one of the listed virtualization
        /// managers. A missing group or manager logs a warning and returns null.
        /// </summary>
        private Manager GetRootManager()
        {
            if (networkDevice.Type != NetworkDeviceType.SWITCH_HW)
            {
                return null;
            }

            PhysicalGroup physicalGroup = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                foreach (PhysicalGroup element in transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>().Enumerate(networkDevice))
                {
                    if (element.Type == PhysicalGroupType.NORMAL_DATACENTER)
                    {
                        physicalGroup = element;
                        break;
                    }
                }
                if (physicalGroup == null)
                {
                    Logger(DLevel.WARN, "DataCenter was not found.");
                    return null;
                }

                foreach (Manager element in transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>().Enumerate(physicalGroup))
                {
                    if (element.Type == ManagerType.VM_MANAGER ||
                        element.Type == ManagerType.VMS_RESOURCE_MANAGER ||
                        element.Type == ManagerType.VCENTER_MANAGER ||
                        element.Type == ManagerType.XEN_MANAGER ||
                        element.Type == ManagerType.HYPERV_MANAGER ||
                        element.Type == ManagerType.HYPERV_RESOURCE_MANAGER)
                    {
                        return element;
                    }
                }
            }

            Logger(DLevel.WARN, "RootManager was not found.");
            return null;
        }

        /// <summary>
        /// Returns the machine that the first manager linked to the device is installed on. With no
        /// linked manager it warns and returns null, which Invoke turns into a failure for VMS
        /// switches.
        /// </summary>
        private Machine GetVMSMachine()
        {
            if (networkDevice.Type != NetworkDeviceType.SWITCH_VMS)
            {
                return null;
            }

            ManagerCollection managerCollection = DataAccess.Manager.Enumerate(networkDevice);
            if (managerCollection.Count == 0)
            {
                Logger(DLevel.WARN, "VMSManager was not found.");
                return null;
            }

            return DataAccess.Machine.Read(managerCollection[0].InstalledMachineId);
        }

        #endregion Private Method
    }
}
