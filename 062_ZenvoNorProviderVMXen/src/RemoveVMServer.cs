/*
 * Removes a host from its Xen pool and deletes its record from the CMDB. WorkerImpl opens the
 * session and factory, refuses to remove the pool master, resolves the host reference, and checks
 * that the host exists in the pool, is live and runs no guest VM. It then disables the host and
 * verifies that it is disabled. Only after that does it eject the host and delete the record while
 * holding the machine and template locks, reporting progress from 0 to 100 along the way.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using XenAPI;
using XenProvider = ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class RemoveVMServer : XenMachineOperation, IRemoveVMServer
    {
        private static readonly string KEY_TIMEOUT = "RemoveVMServerTimeout";

        private Manager vmServerManager;
        private Machine vmServerMachine;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }


        /// <summary>
        /// The configured RemoveVMServerTimeout, default 600, is multiplied by 1000 before it
        /// reaches the base, giving 600000 by default.
        /// </summary>
        public RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
        }

        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");
            ProgressPercentage = 0;
            GetSession();
            GetFactory();
            ProgressPercentage = 10;
            // The master check works from the Machine itself and runs before the host reference is
            // looked up.
            CheckMaster();
            ProgressPercentage = 20;
            XenRef<XenAPI.Host> reference = Factory.Host.GetReference(VMServerMachine);
            PreCheck(reference);
            CallApiDisable(reference);
            ProgressPercentage = 50;
            DateTime start = DateTime.Now;
            // The locks nest with XenMutex.Machine outside XenMutex.Template; any code that holds
            // both must take them in this order to avoid deadlock.
            lock (XenMutex.Machine)
            {
                lock (XenMutex.Template)
                {
                    XenOperation.Trace.Log("Lock RemoveVMServer start");

                    // Extend Operation Timeout.
                    ExtendTimeout(start);

                    CallApiEject(reference);
                    ProgressPercentage = 90;
                    Collect();
                    XenOperation.Trace.Log("Lock RemoveVMServer end");
                }
            }
            ProgressPercentage = 100;
            XenOperation.Debug.Log("end.");
        }
        private void Collect()
        {
            CmdbUtility.DeleteVMServer(VMServerMachine, Manager, new NotifyMessageDelegate(NotifyMessage));
        }
        private void CheckMaster()
        {
            if (Factory.Host.IsMaster(vmServerMachine))
            {
                throw new OperationException(Resources.XEN_LOG_POOL_MASTER_REMOVE_ERROR);
            }
        }
        /// <summary>
        /// 無効化処理
        /// </summary>
        /// <param name="reference"></param>
        private void CallApiDisable(XenAPI.XenRef<XenAPI.Host> reference)
        {
            XenOperation.Debug.Log("start.");
            WaitFor(XenAPI.Host.async_disable(Session, reference));
            // The async task is awaited first, then the host record is read again; if enabled is
            // still true, the disable did not take effect and the removal stops before any eject.
            if (Factory.Host.GetApi(reference).enabled)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_HOST_DISABLE_ERROR, VMServerMachine.Name));
            }
            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// プール解除処理
        /// </summary>
        /// <param name="reference"></param>
        private void CallApiEject(XenAPI.XenRef<XenAPI.Host> reference)
        {
            XenOperation.Debug.Log("start.");
            WaitFor(XenAPI.Pool.async_eject(Session, reference));
            XenOperation.Trace.Log("end.");
        }
        private void IsPowerOn(XenAPI.XenRef<XenAPI.Host> reference)
        {
            // Despite its name, this method checks the host's live state, not a power status, and
            // throws when the host is not live.
            if (!GetHostLiveState(reference))
            {
                throw new OperationException(Resources.HOST_NOT_LIVE);
            }
        }
        private void PreCheck(XenAPI.XenRef<XenAPI.Host> reference)
        {
            XenAPI.Host instance = Factory.Host.GetApi(reference);
            if (instance == null)
            {
                String msg = string.Format(Resources.MACHINE_NOTEXIST_INPOOL, vmServerMachine.Name);
                throw new OperationException(msg);
            }

            IsPowerOn(reference);

            foreach (XenAPI.VM vm in Factory.VM.GetApiListOnlyGuest(instance))
            {
                // Only guests in the Running state block removal, so halted or suspended guests do
                // not. The loop stops at the first running guest, so only that VM is logged.
                if (vm.power_state == vm_power_state.Running)
                {
                    XenOperation.Error.Log(String.Format("VM:{0} PowerStatus:{1}",
                        String.IsNullOrEmpty(vm.name_label) ? "" : vm.name_label,
                        vm.power_state.ToString()));
                    string msg = string.Format(Resources.REMOVE_HOST_CANNOT_HAVE_VMS_WITH_CURRENT_OPERATIONS, vmServerMachine.Name);
                    throw new OperationException(msg);
                }
            }
        }
    }
}
