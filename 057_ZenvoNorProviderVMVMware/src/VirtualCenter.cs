/*
 * Scans a whole vCenter connection and holds the resulting datacenters, clusters and virtual
 * machines. Scan must run before the getters return anything. It feeds every datacenter and
 * cluster scan into one shared ManagedObjectPack and refreshes that pack in a single batch. Only
 * then does it update the DvPorts of the datacenters' switches.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VirtualCenter
    {
        private Connection conn;
        private Datacenter[] datacenters;
        private ClusterComputeResource[] clusterComputeResoures;
        private VirtualMachine[] virtualMachines;

        public Connection Conn { get { return conn; } }
        public Datacenter[] Datacenters { get { return datacenters; } }
        public ClusterComputeResource[] ClusterComputeResoures { get { return clusterComputeResoures; } }
        public VirtualMachine[] VirtualMachines { get { return virtualMachines; } }

        public VirtualCenter(Connection conn)
        {
            this.conn = conn;
        }

        public void Scan(bool isOnlyDCSwitch)
        {
            Logger.Information.Trace5("called : " + conn);
            // The shared pack collects objects from every datacenter and cluster scan, so their
            // properties can be fetched together by the single RefreshAll further down.
            ManagedObjectPack pack = new ManagedObjectPack(conn);

            //vCenter専用処理。Datacenter直下にあるデータストアの情報を一括で取得する。
            //こうしないと、同じデータストアを共有している複数のホストが割り当てられた場合に、
            //その複数ホストの個数だけデータストアの問い合わせが行われ、
            //それが元でvCenterが非常に遅くなるのを回避する。
            //なお、このデータストアは、ESXiのファイル収集において使うことは見送ることとした。
            //ESXiのファイルも大まかには収集して、ModuleのTarget.iniなどを収集する。
            //結局、vCenterや仮想マシンなどでのファイル収集とも混在するので、
            //収集されてしまったときのために、データストアは、そのまま収集するものとする。
            if (!isOnlyDCSwitch && RegistryUtility.EnableCollectFile)
            {
                var dss = Datastore.FindAll(conn);
                RefreshDatastores(pack, dss);
            }
            
            datacenters = Datacenter.FindAll(conn);
            foreach (Datacenter datacenter in Datacenters)
            {

                datacenter.RefreshDatastores();

                // The network folder is refreshed only when ValidateManagerVersion40Under is false
                // for the server's about data.
                if (!datacenter.Conn.ValidateManagerVersion40Under(datacenter.Conn.ServiceContent.about))
                    datacenter.RefreshNetworkFolder();

                datacenter.Scan(pack, isOnlyDCSwitch);
            }

            clusterComputeResoures = ClusterComputeResource.FindAll(conn);
            foreach (var cluster in ClusterComputeResoures)
            {
                cluster.RefreshDatastores();
                cluster.Scan(pack, isOnlyDCSwitch);
            }

            // VMs are taken from the pack before RefreshAll, which then refreshes them together
            // with everything else the scans added.
            virtualMachines = pack.GetAll<VirtualMachine>();
            pack.RefreshAll();
            
            //Datacenter直下のDvSwitch配下の互換性のないDvPortの情報は、VM含めた全部のスキャンを終えないと取得出来ない。
            //(vSphere5.1のREST-APIで、旧世代のDvPortは、スイッチを指定し、見つけることしかできないため)
            foreach (Datacenter datacenter in Datacenters)
            {
                foreach (DistributedVirtualSwitchBase dvs40under in datacenter.DvSwitchObjects)
                    dvs40under.UpdateDvPortObjects();
            }

            Logger.Information.Trace5("end");
        }

        /// <summary>
        /// vCenterのみで使われる処理
        /// Datacenter直下のデータストアだけを詰めた、ManagedObjectPackを使って、
        /// Datastoreのプロパティを更新する。
        /// </summary>
        private void RefreshDatastores(ManagedObjectPack pack, Datastore[] datastores)
        {
            // With no datastores found there is nothing to prefetch.
            if (datastores == null || datastores.Length == 0)
            {
                return;
            }

            // A separate pack holds just the datastores, so only their browser property is fetched
            // in one call; each datastore's Scan then adds its objects to the shared pack.
            ManagedObjectPack targets = new ManagedObjectPack(Conn);

            Array.ForEach(datastores, targets.Add);

            targets.Refresh(Datastore.CLASS, Datastore.PROP_Browser);
            foreach (var ds in datastores)
            {
                ds.Scan(pack);
            }
        }
    }
}
