/*
 * Lists the bridge definitions stored for one virtual tenant network setting. It casts the table
 * adapter taken from the session to its concrete type and runs the query through the base class's
 * EnumerateModel wrapper.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VirtualBridgeDefinition : Element<Model.VirtualBridgeDefinition>
    {
        internal VirtualBridgeDefinition(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VirtualBridgeDefinitionTableAdapters.TBL_VirtualBridgeDefinitionTableAdapter>();
        }

        public IEnumerable<Model.VirtualBridgeDefinition> Enumerate(Model.VirtualTenantNetworkSetting model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The null check sits inside the delegate, so it fires when EnumerateModel invokes
                // it.
                return ((Adapter.VirtualBridgeDefinitionTableAdapters.TBL_VirtualBridgeDefinitionTableAdapter)TableAdapter).Enumerate(model);
            });
        }
    }
}
