/*
 * Implements the port group create command. ParseParams copies four to six positional arguments
 * into the base class fields and then hands off to the VXLAN or VLAN parsing in PortGroupCommand,
 * depending on the type text. Invoke refuses duplicates and invalid private VLAN requests, then
 * creates either a VLAN port group on the switch or a VXLAN setting. A VXLAN creation sets
 * DoPostProcess, which PostProcess reads: it re-queries the scope and prints the port groups
 * belonging to the new setting.
 */
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// The command is registered under both word orders, and the second form names the first as its
    /// alias.
    /// </summary>
    [CommandAttribute("portgroup create", Help = "COMMANDPortGroupCreate", Description = "TargetPortGroupCreate")]
    [CommandAttribute("create portgroup", Alias = "portgroup create")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 6)]
    internal class PortGroupCreate : PortGroupCommand
    {
        //機能拡張時にPostProcessを使用するように変更された。
        private bool DoPostProcess = false;

        #region Method(Inherited)

        /// <summary>
        /// Parameter Parse
        /// </summary>
        protected override bool ParseParams(string[] args)
        {
            // CommandConstants declares 4..6 parameters, so a fifth argument becomes the single
            // VLAN id and a sixth makes an id pair. With exactly four arguments, stringVlanId
            // keeps its empty default.
            Logger.StartMessage();

            // 1. PortGroupName
            if (string.IsNullOrEmpty(this.CommandParams[0]))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PortGroupName");
                return false;
            }
            this.portGroupName = this.CommandParams[0];

            // 2. NetworkDeviceName
            if (string.IsNullOrEmpty(this.CommandParams[1]))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = this.CommandParams[1];

            // 3. Path
            if (string.IsNullOrEmpty(this.CommandParams[2]))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = this.CommandParams[2];

            // 4. VLANType
            if (string.IsNullOrEmpty(this.CommandParams[3]))
            {
                this.ParameterCheckErrorString = String.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "VLANType");
                return false;
            }
            this.stringVlanType = this.CommandParams[3];

            // VLANType - vlan only
            if (this.CommandParams.Length == 5)
            {
                this.stringVlanId = new string[1];
                this.stringVlanId[0] = this.CommandParams[4];
            }
            // VLANType - private only
            if (this.CommandParams.Length == 6)
            {
                this.stringVlanId = new string[2];
                this.stringVlanId[0] = this.CommandParams[4];
                this.stringVlanId[1] = this.CommandParams[5];
            }

            Logger.CompleteMessage();

            // 機能拡張を考慮し追加した。
            if (string.Equals("vxlan", stringVlanType.ToLower()))
            {
                // The text vxlan, in any case, is not in the VLAN type list, so it must be routed
                // here before base.ParseParams would reject it as an unknown type.
                return ParseParamsVxlan();
            }
            else
            {
                return base.ParseParams(args);
            }
        }

        protected override string Invoke()
        {
            // The checks run in order. First an existing name, then a private type on a
            // non-distributed switch, then a private type whose id pair was not found on the
            // chosen switch. A private port group can therefore only use a private VLAN that
            // already exists.
            Logger.StartMessage();

            if (this.vlanFind)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "PortGroupName", this.portGroupName));
            }

            if (this.isUnmatchPrivateVlanSwitch)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotCreate, "switch", "private VLAN"));
            }

            if (this.vlanType == VlanType.Private && !this.privateVlanIdFind)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "VlanId", this.primaryId + "," + this.secondaryId));
            }

            // vxlan is only set by ParseParamsVxlan, so its presence selects VXLAN creation. The
            // VLAN branch passes the prepared DeviceVlan and the resolved switchId.
            string ret;

            // 機能拡張を考慮し、VLANかVxlanの違いを判断するようにした。
            if (null == this.vxlan)
            {
                // Portgroup（VLAN）の作成
                ret = Context.Instance.Proxy.CreateVLAN(this.deviceVlan, null, this.switchId);
            }
            else
            {
                // Portgroup（VxLAN）の作成
                ret = Context.Instance.Proxy.CreateVxlan(vxlan);
                // Only the VXLAN branch arms the follow-up in PostProcess.
                DoPostProcess = true;

            }
            Logger.CompleteMessage();

            return ret;
        }

        protected override void PostProcess()
        {
            // Re-queries the scope the new setting targets and finds the setting by name, ignoring
            // case. A missing scope or setting is reported as a failed creation; otherwise the
            // name of each port group in the setting's list is printed.
            if (DoPostProcess)
            {
                //情報取得
                VirtualNetworkScope item = Context.Instance.Proxy.QueryVirtualNetworkScope(this.vxlan.TargetId);

                //情報が取得できていな場合はエラー
                if (null == item)
                {
                    throw new TaltanorCliException(String.Format(CultureInfo.CurrentCulture, Resource.NotCreate,this.networkDeviceName, this.portGroupName));
                }

                OverlayVlanSetting vlan = null;

                foreach (OverlayVlanSetting tmp in item.VxlanList)
                {
                    if (String.Equals(tmp.Name, this.portGroupName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        vlan = tmp;
                        break;
                    }
                }

                if (null == vlan)
                {
                    throw new TaltanorCliException(String.Format(CultureInfo.CurrentCulture, Resource.NotCreate, this.networkDeviceName, this.portGroupName));
                }

                foreach (DeviceVlan portGroup in vlan.PortGroupList)
                {

                    Console.WriteLine("Created the portgroup. {0}", portGroup.Name);
                }
            }
        }

        #endregion Method(Inherited)
    }
}
