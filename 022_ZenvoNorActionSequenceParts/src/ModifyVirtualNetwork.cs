/*
 * Brings the VLANs on a virtual switch in line with the VLAN definitions of the network settings,
 * as the concrete step behind the base class's switch workflow. The base calls DeleteUndefinedVlan
 * and then CreateVlan for each switch it obtains. Both read the switch's current VLANs from the
 * configuration database and turn the differences into NetworkProfile requests.
 * DeleteUndefinedVlan queues Delete requests for leaf VLAN port groups whose names appear in no
 * definition. SetNetwork queues Add requests for missing names and Update requests for names whose
 * type or IDs differ. Each method sends its collected requests to the provider in one
 * ConfigureNetwork operation through ExecuteOperation.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using DAODeviceVlan = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想スイッチ構成変更(VirtualNetworkControl)
    /// </summary>
    public class ModifyVirtualNetwork : VirtualNetworkControlBase
    {
        /// <summary>
        /// Bits of a port group type that IsSkip inspects; only the pattern Vlan plus IsLeaf, with
        /// IsSwitching, IsRouting and IsUplink all clear, counts as a deletable VLAN, and bits
        /// outside this mask are ignored.
        /// </summary>
        private const NetworkType PORTGROUP_MASK = NetworkType.Vlan | NetworkType.IsLeaf | NetworkType.IsSwitching | NetworkType.IsRouting | NetworkType.IsUplink;

        /// <summary>
        /// 仮想スイッチ構成変更(ModifyVirtualNetwork)のコンストラクタです。
        /// </summary>
        public ModifyVirtualNetwork()
            : base()
        {
            this.PartsDescription = Resource.ModifyVirtualNetwork_PartsDescription;
            // Makes the base CreateSwitch rethrow any failure while creating the switch, instead
            // of reporting it as a warning and carrying on.
            throwException = true;
        }

        /// <summary>
        /// Called by the base for each switch after undefined VLANs were handled; sets the status
        /// text and then reconciles the switch's VLANs with the given settings.
        /// </summary>
        internal override void CreateVlan(NetworkDevice networkDevice, List<NetworkSetting> settings)
        {
            this.StatusDescription = Resource.ModifyVirtualNetwork_StatusDescription;
            SetNetwork(networkDevice, settings);
        }

        /// <summary>
        /// Walks every VLAN definition of every setting and compares it by name with the VLANs the
        /// database records for this device. It gathers the needed requests so they go to the
        /// provider together at the end.
        /// </summary>
        private void SetNetwork(NetworkDevice networkDevice, List<NetworkSetting> settings)
        {
            List<NetworkProfile> networkProfiles = new List<NetworkProfile>();
            List<DeviceVlan> vlanList = GetVlanList(networkDevice);

            foreach (NetworkSetting setting in settings)
            {
                this.Logger(DLevel.TRACE, "Network:[{0}]", setting.Network.Name);

                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    // The name match ignores case and takes the first VLAN found, so a definition
                    // named Prod matches an existing PROD.
                    DeviceVlan targetVlan = GetSameNameVlan(vlanList, vlanDef);

                    // No VLAN of that name exists, so an Add request is queued and the creation is
                    // announced at WARN level.
                    if (targetVlan == null)
                    {
                        NetworkProfile profile = CreateAddVlanProfile(networkDevice, vlanDef);
                        networkProfiles.Add(profile);

                        this.Logger(DLevel.TRACE, "Vlan:[{0}] (Create type:[{1}] primary-id:[{2}] secondary-id:[{3}])",
                            profile.Name, profile.ProfileVlanType, profile.VlanId, profile.ExtendVlanId);
                        this.StatusDescriptionWithLevel(
                            this, new MessageEventArgs(string.Format(Resource.VirtualNetworkControlBase_CreateVlan, networkDevice.Name, profile.Name),
                            EventHistoryLevel.WARN, Progress));
                        continue;
                    }

                    // Same name with the same type and IDs needs no change, so nothing is queued
                    // or announced.
                    if (IsSameVlanId(targetVlan, vlanDef))
                    {
                        this.Logger(DLevel.TRACE, "Vlan:[{0}] (Match:[{1}] type:[{2}] primary-id:[{3}] secondary-id:[{4}])",
                            vlanDef.Name, targetVlan.Identifier, vlanDef.Type, vlanDef.PrimaryId, vlanDef.SecondaryId);
                        continue;
                    }

                    // Same name but a different type or ID queues an Update aimed at the existing
                    // VLAN's Identifier, so the port group is changed in place rather than added
                    // again.
                    NetworkProfile modifyProfile = CreateModifyVlanProfile(networkDevice, vlanDef, targetVlan);
                    networkProfiles.Add(modifyProfile);

                    this.Logger(DLevel.TRACE, "Vlan:[{0}] (Modify:[{1}] type:[{2}] primary-id:[{3}] secondary-id:[{4}])",
                       modifyProfile.Name, targetVlan.Identifier, modifyProfile.ProfileVlanType, modifyProfile.VlanId, modifyProfile.ExtendVlanId);
                    this.StatusDescriptionWithLevel(
                        this, new MessageEventArgs(string.Format(Resource.VirtualNetworkControlBase_ModifyVlan, networkDevice.Name, modifyProfile.Name),
                        EventHistoryLevel.WARN, Progress));
                }
            }

            // All additions and modifications for this switch go out in a single provider call.
            ExecuteOperation(networkProfiles, networkDevice);
        }

        private void ExecuteOperation(List<NetworkProfile> networkProfiles, NetworkDevice networkDevice)
        {
            // An empty request list means the switch already matches, so no operation is built or
            // invoked.
            if (networkProfiles.Count == 0)
            {
                return;
            }

            //Vlanの更新
            this.Operation =
                OperationFactory.ConfigureNetwork(null, vmServer, networkDevice, null, networkProfiles);

            // A null operation means the VM server's provider cannot configure networks for this
            // device.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.VirtualNetworkControlBase_NotSupport);
            }

            try
            {
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (Exception e)
            {
                // Failures are logged at DEBUG and rethrown unchanged, leaving the caller to
                // decide whether they stop the sequence.
                this.Logger(DLevel.DEBUG, e.GetType().Name);
                this.Logger(DLevel.DEBUG, e.Message);
                throw;
            }
        }

        internal override void DeleteUndefinedVlan(NetworkDevice networkDevice, List<NetworkSetting> settings)
        {
            // With no settings nothing is deleted; otherwise every leaf VLAN on the switch would
            // count as undefined and be removed.
            if (settings.Count == 0)
            {
                return;
            }

            List<NetworkProfile> networkProfiles = new List<NetworkProfile>();
            List<DeviceVlan> vlanList = GetVlanList(networkDevice);

            foreach (DeviceVlan target in vlanList)
            {
                this.Logger(DLevel.TRACE, "Vlan:[{0}] Type:[{1}] PortGroupType:[{2}]", target.Name, target.Type.ToString(), target.PortGroupType.ToString());

                // Only leaf VLAN port groups are candidates; uplink, switching or routing port
                // groups are not queued here.
                if (IsSkip(target))
                {
                    continue;
                }

                // A VLAN survives when any definition on this NIC has its name, compared without
                // regard to case as in SetNetwork.
                if (ExistSameNameSetting(target, settings))
                {
                    continue;
                }

                this.StatusDescriptionWithLevel(
                    this, new MessageEventArgs(string.Format(Resource.VirtualNetworkControlBase_DeleteVlan, networkDevice.Name, target.Name),
                    EventHistoryLevel.WARN, Progress));

                networkProfiles.Add(CreateRemoveVlanProfile(networkDevice, target));
            }

            // A failed deletion is only logged at DEBUG, so it does not keep the base from going
            // on to create VLANs.
            try
            {
                ExecuteOperation(networkProfiles, networkDevice);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.DEBUG, e.Message);
            }
        }

        private bool IsSkip(DeviceVlan dv)
        {
            // Example: a port group typed Vlan | IsLeaf passes this test, while Vlan | IsLeaf |
            // IsUplink, or Vlan alone, is skipped.
            if ((dv.PortGroupType & PORTGROUP_MASK) != (NetworkType.Vlan | NetworkType.IsLeaf))
            {
                return true;
            }

            // When the VM server's type holds every bit of UndefinedVlanToDeleteAndRouteLevel7, a
            // VLAN whose VlanId is 0 is also kept.
            if ((this.vmServer.Type & MachineType.UndefinedVlanToDeleteAndRouteLevel7) == MachineType.UndefinedVlanToDeleteAndRouteLevel7)
            {
                if (dv.VlanId == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any definition of any setting has the VLAN's name, compared
        /// without regard to case.
        /// </summary>
        private bool ExistSameNameSetting(DeviceVlan target, List<NetworkSetting> settings)
        {
            foreach (NetworkSetting setting in settings)
            {
                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    if (String.Compare(vlanDef.Name, target.Name, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the device's VLANs out of the database inside one transaction, so the list stays
        /// usable after the transaction is disposed. Each call reads the records again rather than
        /// reusing an earlier list.
        /// </summary>
        private List<DeviceVlan> GetVlanList(NetworkDevice networkDevice)
        {
            List<DeviceVlan> vlanList = new List<DeviceVlan>();

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                DAODeviceVlan DVDao = t.GetDao<DAODeviceVlan>();

                foreach (DeviceVlan vlan in DVDao.Enumerate(networkDevice))
                {
                    vlanList.Add(vlan);
                }
            }
            return vlanList;
        }

        /// <summary>
        /// Returns the first VLAN whose name equals the definition's name ignoring case, or null
        /// when none does.
        /// </summary>
        private DeviceVlan GetSameNameVlan(List<DeviceVlan> vlanList, VlanDefinition vlanDef)
        {
            foreach (DeviceVlan vlan in vlanList)
            {
                if (String.Compare(vlan.Name, vlanDef.Name, true) == 0)
                {
                    return vlan;
                }
            }
            return null;
        }

        /// <summary>
        /// Both sides must have the same type. NonTagging matches without looking at IDs,
        /// UplinkPublic needs equal primary IDs, and ContainerPrivate needs equal primary and
        /// secondary IDs. Any other pairing, including DownlinkPrivate on both sides, gives false.
        /// Example: an existing UplinkPublic VLAN with VlanId 100 against a definition UplinkPublic
        /// with PrimaryId 200 gives false, so an Update is queued.
        /// </summary>
        private bool IsSameVlanId(DeviceVlan vlan, VlanDefinition vlanDef)
        {
            if ((vlanDef.Type == VlanType.NonTagging) &&
                (vlan.Type == VlanType.NonTagging))
            {
                return true;
            }

            if ((vlanDef.Type == VlanType.UplinkPublic) &&
                (vlan.Type == VlanType.UplinkPublic))
            {
                if (vlan.VlanId == vlanDef.PrimaryId)
                {
                    return true;
                }
            }

            if ((vlanDef.Type == VlanType.ContainerPrivate) &&
                (vlan.Type == VlanType.ContainerPrivate))
            {
                if ((vlan.VlanId == vlanDef.PrimaryId) &&
                    (vlan.SecondaryId == vlanDef.SecondaryId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
