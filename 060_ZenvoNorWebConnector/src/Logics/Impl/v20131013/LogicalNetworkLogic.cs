/*
 * Extends the v20130406 logical network builder by overriding its factory and fill hooks, so
 * responses come out as v20131013 models. CreateLogicalNetwork, CreatePortGroupDetail and
 * CreateIPAddressPool return the newer types, and the Set...Data hooks hard-cast their base-typed
 * argument back to them; an object made elsewhere would throw InvalidCastException. SetData runs
 * the inherited fill first, then adds the port group, one address pool and the firewall setting.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
    public class LogicalNetworkLogic : Impl.v20130406.LogicalNetworkLogic
    {
        internal override LogicalNetworkBase CreateLogicalNetwork()
        {
            return new ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetwork();
        }

        internal override PortGroupDetail CreatePortGroupDetail()
        {
            return new ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail();
        }

        internal override void SetPortGroupDetailData(PortGroupDetail r, VlanDefinition vlan)
        {
            ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail c = (ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail)r;

            c.SwitchType = vlan.SwitchType.ToWebSwitchType().ToLowerString();
        }

        internal override IPAddressPool CreateIPAddressPool()
        {
            return new ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool();
        }

        internal override void SetIPAddressPoolData(IPAddressPool r, IpAddressPool pool)
        {
            var c = (ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool)r;
            c.Name = pool.Name;
            // ToString writes the enum member name, so IpVersionType.IPv4 becomes the text IPv4.
            c.IPVersion = pool.IpVersion.ToString();
            c.SubnetPrefixLength = pool.SubnetPrefixLength;
        }

        /// <summary>
        /// This version's response takes the v20131013 port group and address pool.
        /// </summary>
        internal override void SetData(LogicalNetworkBase r)
        {
            base.SetData(r);
            // The as-cast lets a response of another type keep only the base fields instead of
            // failing.
            var x = r as ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetwork;
            if (x != null)
            {
                x.PortGroup = (ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail)CreatePortGroupDetailFromCmdbModel();
                // Only the first IPv4 pool is exposed and any other pools are left out; with no
                // IPv4 pool, FirstOrDefault passes null to the helper.
                x.IPAddressPool = (ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool)CreateIPAddressPoolFromCmdbModel(NetworkSetting.IpAddressPools.FirstOrDefault(e => e.IpVersion == IpVersionType.IPv4));
                x.FirewallSetting = CreateFirewallSettingFromCmdbModel();
            }
        }
    }
}
