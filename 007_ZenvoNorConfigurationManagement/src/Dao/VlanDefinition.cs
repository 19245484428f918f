/*
 * Lists VLAN definitions that belong to a network, passing the network model to the table adapter
 * inside EnumerateModel after a null check.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VlanDefinition : Element<Model.VlanDefinition>
    {
        internal VlanDefinition(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VlanDefinitionTableAdapters.TBL_VlanDefinitionTableAdapter>();
        }

        public IEnumerable<Model.VlanDefinition> Enumerate(Model.Network model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The whole network model, not just its identifier, goes to the adapter query.
                return ((Adapter.VlanDefinitionTableAdapters.TBL_VlanDefinitionTableAdapter)TableAdapter).Enumerate(model);
            });
        }
    }
}
