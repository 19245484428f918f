/*
 * Lists virtual network definitions by their owner, either a server group or a server definition,
 * using the table adapter the constructor takes from the transaction session. Both overloads
 * reduce the owner to its Identifier and run the same adapter query inside EnumerateModel.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VirtualNetworkDefinition : Element<Model.VirtualNetworkDefinition>
    {
        internal VirtualNetworkDefinition(Transaction session) : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VirtualNetworkDefinitionTableAdapters.TBL_VirtualNetworkDefinitionTableAdapter>();
        }

        /// <summary>
        /// サーバグループに属する仮想ネットワーク定義を列挙する。
        /// </summary>
        /// <param name="model">仮想ネットワーク定義が属しているサーバグループ</param>
        /// <returns>仮想ネットワーク定義の列挙子</returns>
        public IEnumerable<Model.VirtualNetworkDefinition> Enumerate(Model.ServerGroup model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the Identifier reaches the adapter, so the query sees no other field of the
                // server group.
                return ((Adapter.VirtualNetworkDefinitionTableAdapters.TBL_VirtualNetworkDefinitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
            });
        }

        public IEnumerable<Model.VirtualNetworkDefinition> Enumerate(Model.ServerDefinition model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // This is the same call as the server group overload: a server definition is
                // matched by its Identifier alone.
                return ((Adapter.VirtualNetworkDefinitionTableAdapters.TBL_VirtualNetworkDefinitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
            });
        }
    }
}
