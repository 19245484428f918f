/*
 * Deletes a datacenter from the CMDB under the Cmdb lock. Then, outside the lock, it drops the
 * cached WMI scope of each host manager that belonged to that datacenter.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class DeleteDatacenter :
        HyperVManagerOperation,
        IDeleteDatacenter
    {
        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        public DeleteDatacenter(Manager manager, PhysicalGroup datacenter) :
            base(manager)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            HyperVWMI hvWMI = HyperVWMI.Instance;

            System.Collections.Generic.List<Manager> colNodeManagers = null;
            lock (HyperVMutex.Cmdb)
            {
                // The host managers are read before the delete, so the list is still available
                // once the datacenter is gone.
                colNodeManagers = DaoUtility.GetHostManagers(datacenter);

                CmdbUtility.DeleteDatacenter(datacenter, NotifyMessage);
            }

            // Half the progress is reported once the CMDB side is done; the scope cleanup follows.
            ProgressPercentage = 50;
            foreach (Manager nodemanager in colNodeManagers)
            {
                hvWMI.DeleteScope(nodemanager);
            }
        }

        private PhysicalGroup datacenter;
    }
}
