/*
 * Records the result of a network configuration on a VMware manager in the CMDB. It derives from
 * ConfigureNetworkBase, supplies only the connection and CMDB steps, and passes the base a default
 * timeout of 600. GetConnection stores the connection in conn, which the full-scan path of
 * WriteCMDB later reads. WriteCMDB either edits one VLAN record directly from a single port-group
 * profile, or rescans the whole VirtualCenter and rewrites the network records from that scan. The
 * direct path builds the VLAN record from the profile alone and fills in the values that can be
 * decided implicitly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ConfigureNetwork
    /// </summary>
    public class ConfigureNetwork : ConfigureNetworkBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="networkDevice"></param>
        /// <param name="datacenter"></param>
        /// <param name="networkProfiles"></param>
        internal ConfigureNetwork(
                Manager manager,
                Manager vmServerManager,
                Machine vmServerMachine,
                NetworkDevice networkDevice,
                PhysicalGroup datacenter,
                IList<NetworkProfile> networkProfiles)
            : base(manager, vmServerManager, vmServerMachine, networkDevice, datacenter, networkProfiles,
            timeout: VMwareOperation.GetTimeout("ConfigureNetwork", 600))
        {
        }

        /// <summary>
        /// Connectionの取得
        /// </summary>
        protected override void GetConnection()
        {
            // Kept in the shared conn field so that WriteCMDB can reuse the same connection when
            // it falls back to a full scan.
            this.conn = GetConnection(this.Manager);
        }

        /// <summary>
        /// CMDB更新
        /// </summary>
        protected override void WriteCMDB()
        {
            // The shortcut applies only when exactly one profile was requested; with zero or
            // several profiles the method always falls through to the full scan.
            if ((this.NetworkProfiles.Count == 1))
            {
                NetworkProfile profile = this.NetworkProfiles[0];
                // A single profile skips the scan only if it is non-null, is a virtual port group
                // configuration profile and asks for some operation; a NoOperation profile is
                // handled by the scan below.
                if (((profile.IsNotNull()
                            && (DbUtil.IsConfigureVirtualportgroupProfile(profile)
                                && (profile.Request != ProfileRequest.NoOperation)))))
                {
                    this.NonScanWriteCMDB(profile);
                    return;
                }
            }
            
            // Full path: scan VirtualCenter, convert the scanned tree into a manager structure for
            // this Manager, then let CmdbUtility reconcile the network records, reporting through
            // NotifyMessage.
            VirtualCenter vc = new VirtualCenter(this.conn);
            vc.Scan(true);
            VMManagerStructure vmc = VCManager.Convert(vc, this.Manager, true);
            ZenvoNor.Provider.VM.CmdbUtility.UpdateNetworks(this.Manager, vmc, new NotifyMessageDelegate(this.NotifyMessage));
        }

        /// <summary>
        /// VirtualCenter上でスキャンをせずCMDBを更新する
        /// </summary>
        /// <param name="profile"></param>
        private void NonScanWriteCMDB(NetworkProfile profile)
        {
            // Create builds a fresh VLAN record from the profile, and Delete removes the record
            // whose Identifier equals the profile's TargetGuid; any other request writes nothing.
            if ((profile.Request == ProfileRequest.Create))
            {
                DeviceVlanStructure vlanStructure = this.ConstructDeviceVlanStructure(profile);
                ZenvoNor.Provider.VM.CmdbUtility.CreateVlan(vlanStructure, this.NetworkDevice, new NotifyMessageDelegate(this.NotifyMessage));
            }
            else if ((profile.Request == ProfileRequest.Delete))
            {
                ZenvoNor.Provider.VM.CmdbUtility.DeleteVlan(new DeviceVlan { Identifier = profile.TargetGuid }, new NotifyMessageDelegate(this.NotifyMessage));
            }
        }
        
        /// <summary>
        /// ネットワーク構成情報構造体生成
        /// </summary>
        /// <param name="profile">ネットワークプロファイル</param>
        /// <returns>ネットワーク構成情報構造体</returns>
        /// <remarks>
        /// リソース設定値が暗黙的に決定できる項目に値をセットする
        /// </remarks>
        private DeviceVlanStructure ConstructDeviceVlanStructure(NetworkProfile profile)
        {
            return new DeviceVlanStructure(this.ConstructDeviceVlan(profile));
        }

        /// <summary>
        /// ネットワーク構成情報構造体取得
        /// </summary>
        /// <param name="profile">ネットワークプロファイル</param>
        /// <returns>ネットワークプロファイル</returns>
        /// <remarks>
        /// リソース設定値が暗黙的に決定できる項目に値をセットする
        /// </remarks>
        private DeviceVlan ConstructDeviceVlan(NetworkProfile profile)
        {
            // Defaults are set first: no addresses, VLAN type None and both IDs 0. A profile that
            // matches none of the three type checks below is stored with these values.
            DeviceVlan deviceVlan = new DeviceVlan();
            deviceVlan.Name = profile.Name;
            deviceVlan.ManagedStatus = ManagedStatus.Optional;
            deviceVlan.PortGroupType = NetworkType.portProfile;
            deviceVlan.IpAddress = IPAddress.None;
            deviceVlan.NetMask = IPAddress.None;
            deviceVlan.Type = VlanType.None;

            deviceVlan.VlanId = 0;
            deviceVlan.SecondaryId = 0;
            // Example: a private VLAN profile with VlanId 100 and ExtendVlanId 101 yields Type
            // PrivateVlan, VlanId 100 and SecondaryId 101. A port VLAN keeps SecondaryId 0, and a
            // trunk keeps both IDs at 0.
            if (DbUtil.IsPortVlanType(profile))
            {
                deviceVlan.Type = VlanType.Port;
                deviceVlan.VlanId = profile.VlanId;
            }
            else if (DbUtil.IsPrivateVlanType(profile))
            {
                deviceVlan.Type = VlanType.PrivateVlan;
                deviceVlan.VlanId = profile.VlanId;
                deviceVlan.SecondaryId = profile.ExtendVlanId;
            }
            else if (DbUtil.IsTrunkVlanType(profile))
            {
                deviceVlan.Type = VlanType.Trunk;
            }

            return deviceVlan;
        }
    }
}
