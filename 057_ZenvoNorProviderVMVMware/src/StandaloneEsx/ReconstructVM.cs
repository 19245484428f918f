/*
 * Supplies the connections and VM lookups that ReconstructBase needs on a standalone host. A
 * single connection to the VM server manager with the default credentials serves as both procConn
 * and destroyConn, and servers below vSphere 4.0 are rejected. The target VM is found on that
 * connection. The replica is found through a separate connection to the manager that
 * DbUtil.GetVmsManager reports for it.
 */
using VimApi;
using Model = ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// 仮想マシン再構成処理
    /// </summary>
    public class ReconstructVM : ReconstructBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vm"></param>
        /// <param name="replicaVM"></param>
        /// <param name="machineProfile"></param>
        /// <param name="template"></param>
        public ReconstructVM(Model.Manager manager, Model.Manager vmServerManager, Model.Machine vm, Model.Machine replicaVM, Model.MachineProfile machineProfile, Model.Scenario template)
            : base(manager, vmServerManager, vm, replicaVM, machineProfile, null, template)
        {
        }

        /// <summary>
        /// コネクションのみ取得
        /// </summary>
        protected override void GetConnection()
        {
            procConn = TryGetConnection(vmServerManager, null, DEFAULT_USER, DEFAULT_PASSWD);
            if (procConn.ValidateManagerVersion40Under(procConn.ServiceContent.about))
            {
                throw new OperationException(string.Format(Resource.NotSuportVersion, procConn.ServiceContent.about.version));
            }
            // The same connection object is used both for processing and for destroying.
            destroyConn = procConn;
            return;
        }

        protected override VirtualMachine FindReplicaVirtualMachine()
        {
            Model.Manager uriMachineManager = DbUtil.GetVmsManager(ReplicaVM);
            // A new connection is opened on each call, because the replica's manager may differ
            // from vmServerManager.
            var conn = TryGetConnection(uriMachineManager, null, DEFAULT_USER, DEFAULT_PASSWD);
            return FindVirtualMachine(conn, ReplicaVM);
        }

        protected override VirtualMachine FindTargetVirtualMachine()
        {
            return FindVirtualMachine(procConn, VM);
        }
    }
}
