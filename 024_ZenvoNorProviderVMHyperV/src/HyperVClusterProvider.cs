/*
 * Connects cluster-type managers to the provider framework. It claims any manager whose type is
 * CLUSTER and answers each framework request with a matching operation object: adding, removing,
 * collecting all, refreshing all, collecting one group, and listing or checking protocols. The
 * class keeps no state, so every call builds a new object.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.HyperV
{
    [Module("HyperVClusterProvider", RequiredLicenses = OptionLicenses.ProVMA)]
    public class HyperVClusterProvider : HyperVProviderBase, ICollectGroupFactory, IGetProtocolsFactory, ICheckProtocolFactory, IOperationFactory
    {
        public override bool IsResponsible(Manager manager)
        {
            // Only CLUSTER managers are accepted; any other manager type yields false.
            return manager.Type == ManagerType.CLUSTER;
        }

        public override IAddManager AddManager(Manager manager)
        {
            return new AddCluster(manager);
        }

        public override IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveCluster(manager);
        }

        public override ICollectAll CollectAll()
        {
            return new CollectAllClusters();
        }

        public override IRefreshAll RefreshAll()
        {
            return new RefreshAllClusters();
        }

        #region ICollectGroupFactory members

        public ICollectGroup CollectGroup(Manager manager, PhysicalGroup physicalGroup)
        {
            // Group collection reuses the same CollectManager worker that bulk collection creates
            // per manager, here with the physical group passed in.
            return new CollectManager(manager, physicalGroup);
        }

        #endregion

        #region IGetProtocolsFactory / ICheckProtocolFactory members

        public IGetProtocols GetProtocols(Machine machine, ConnectType connectType)
        {
            // The protocol calls delegate to the base-class overloads with the manager type fixed
            // to CLUSTER, so the shared logic runs in its cluster form.
            return GetProtocols(machine, connectType, ManagerType.CLUSTER);
        }

        public ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
        {
            return CheckProtocol(manager, machine, account, protocol, ManagerType.CLUSTER);
        }
        #endregion

    }
}
