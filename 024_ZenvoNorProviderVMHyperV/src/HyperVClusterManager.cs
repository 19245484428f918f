/*
 * Builds the manager structure for a Hyper-V cluster. The manager model is first given the cluster
 * version and then wrapped. A single datacenter named ClusterDC is attached to it, and that
 * datacenter holds one host machine per cluster node.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVClusterManager : VMManagerStructure
    {
        private HyperVClusterManager(Manager model) : base(model)
        { }

        internal static HyperVClusterManager Convert(HyperVCluster cluster, Manager manager)
        {
            Logger.TraceAll.Log("start");
            Converter.SetClusterManager(manager, cluster.GetVersion());

            HyperVClusterManager cm = new HyperVClusterManager(manager);
            DatacenterStructure target = new DatacenterStructure(new PhysicalGroup { Name = "ClusterDC", Type = PhysicalGroupType.DataCenter, ManagedStatus = ManagedStatus.Active });
            cm.DatacenterCollection.Add(target);

            // Each node is converted on its own. A node that fails is logged as not found and left
            // out, so the other nodes still appear. A thread abort is rethrown rather than
            // swallowed.
            foreach (HyperVScope node in cluster.GetNodeScopes())
            {
                try
                {
                    target.VMServerMachineCollection.Add(HyperVHostMachine.Convert(node));
                }
                catch (System.Threading.ThreadAbortException) { throw; }
                catch (Exception e)
                {
                    Logger.Warning.Log("Node({0}) not found: {1}", node.Hostname, e);
                }
            }
            return cm;
        }
    }
}
