/*
 * Adds a switch type to both port-group detail shapes. Each builder takes the base result, casts
 * it to this version's type and sets SwitchType. The switch type comes from reading the network
 * device named by the VLAN's SwitchId through the session. The factory overrides return this
 * version's PortGroupDetail and PortGroupDetail2 types, which the casts need.
 */
using ZenvoNor.WebConnector.Base.ModelExtensions;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using PortGroupDetail = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail;
using PortGroupDetail2 = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail2;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    internal partial class PortGroupDetailLogic : v20121020.PortGroupDetailLogic
    {
        /// <summary>
        /// The kind of the switch the port group stands on.
        /// </summary>
        internal string GetSwitchType(Transaction session, VlanDetail vlan)
        {
            // Reads the network device by the VLAN's SwitchId; when no device is found, the switch
            // type is null.
            var sw = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>().Read(vlan.SwitchId);
            return sw == null ? null : sw.Type.ToWebSwitchType().ToString();
        }

        public override PortGroupDetail
            CreatePortGroupDetailFromCmdbModel(Transaction session, VlanDetail vlan)
        {
            // The cast below throws unless the base result is this version's PortGroupDetail, the
            // type CreatePortGroupDetail here returns.
            var pvm = base.CreatePortGroupDetailFromCmdbModel(session, vlan);
            ((Models.Common.v20140410.PortGroupDetail) pvm).SwitchType = this.GetSwitchType(session, vlan);
            return pvm;
        }

        public override PortGroupDetail2
            CreatePortGroupDetail2FromCmdbModel(Transaction session, VlanDetail vlan)
        {
            // The same cast rule holds for PortGroupDetail2.
            var pvm = base.CreatePortGroupDetail2FromCmdbModel(session, vlan);
            ((Models.Common.v20140410.PortGroupDetail2) pvm).SwitchType = this.GetSwitchType(session, vlan);
            return pvm;
        }

        internal override PortGroupDetail
            CreatePortGroupDetail()
        {
            return new Models.Common.v20140410.PortGroupDetail();
        }

        internal override PortGroupDetail2
            CreatePortGroupDetail2()
        {
            return new Models.Common.v20140410.PortGroupDetail2();
        }
    }
}
