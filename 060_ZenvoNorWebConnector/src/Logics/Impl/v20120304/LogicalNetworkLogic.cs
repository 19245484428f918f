/*
 * Builds the v20120304 logical network response from a network setting, keeping NetworkLogic, the
 * setting and the fetched VLAN definition in instance properties between steps. The steps run in a
 * fixed order: set the properties, FetchData, create the response, set its name and group, then
 * SetData. The virtual steps let later versions load more data and add fields. Because the state
 * lives on the instance, each call overwrites the previous call's values.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using NSCr = ZenvoNor.WebConnector.Models.Responses.v20120304;

namespace ZenvoNor.WebConnector.Logics.Impl.v20120304
{
    public class LogicalNetworkLogic : LogicBase, ILogic
    {
        internal INetworkLogic NetworkLogic { get; private set; }
        internal VlanDefinition VlanDefinition { get; private set; }
        internal NetworkSetting NetworkSetting { get; private set; }

        /// <summary>
        /// The logical network as the API shows it: each version creates its response and adds
        /// its fields in SetData.
        /// </summary>
        internal NSCr.LogicalNetworkBase CreateLogicalNetworkFromCmdbModel(Transaction session, NetworkSetting setting)
        {
            // FetchData and SetData read these properties, so both must be set before either runs.
            this.NetworkLogic = this.LogicFactory.Get<INetworkLogic>();
            this.NetworkSetting = setting;
            this.FetchData(session);
            var r = this.CreateLogicalNetwork();
            r.Name = setting.Network.Name;
            // A dedicated network names its tenant's group.
            if (setting.Network.TenantId.IsNotBlank())
            {
                r.Group = this.LogicFactory.Get<IGroupLogic>().GetGroupFullPathByTenantId(session, setting.Network.TenantId);
            }
            this.SetData(r);
            return r;
        }

        internal virtual NSCr.LogicalNetworkBase CreateLogicalNetwork()
        {
            return new NSCr.LogicalNetwork();
        }

        internal virtual void FetchData(Transaction session)
        {
            // The VLAN definition is looked up by network name from the setting converted to the
            // connector model.
            this.VlanDefinition = this.NetworkLogic.GetVlanDefinitionByNetworkName(this.NetworkSetting.ToUcModel());
        }

        internal virtual void SetData(NSCr.LogicalNetworkBase r)
        {
            // The cast relies on CreateLogicalNetwork producing a LogicalNetwork; an override of
            // one must keep the other matching.
            var x = (NSCr.LogicalNetwork)r;
            x.VLANID = this.NetworkLogic.GetVlanId(this.VlanDefinition);
        }
    }
}
