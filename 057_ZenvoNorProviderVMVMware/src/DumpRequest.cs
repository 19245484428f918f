/*
 * Sends a non-maskable interrupt to a VM through a direct connection to its VM server. It refuses
 * when the server version check fails or when the VM is not powered on.
 */
using System;
using System.Net.Sockets;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    class DumpRequest : PowerOperation, IDumpRequest
    {
        /// <summary>
        /// Read once from an environment value at construction and used as the password for the
        /// direct VM server connection.
        /// </summary>
        private string defaultPassword;

        internal Manager VMServerManager { get; private set; }

        internal DumpRequest(Manager manager, Manager vmServerManager, Machine machine)
            : base(manager, machine, VMwareOperation.GetTimeout("DumpRequest", 60))
        {
            this.VMServerManager = vmServerManager;
            this.defaultPassword = ZenvoNor.Provider.VM.VMware.DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        /// <summary>
        /// グレースフル停止要求
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            this.CheckManagerConnectionStatus();

            // VMサーバへ接続
            Connection conn = TryGetConnection(this.VMServerManager, null, DEFAULT_USER, this.defaultPassword);
            // When ValidateManagerVersion60Under returns true, the operation throws
            // NotSupportedException with the reported version in the message.
            if (conn.ValidateManagerVersion60Under(conn.ServiceContent.about))
            {
                string msg = string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version);
                VMwareOperation.Error.Log(msg);
                throw new NotSupportedException(msg);
            }

            VirtualMachine vm = FindVirtualMachine(conn, Machine);
            vm.RefreshAll();
            CheckAssociatedEsxState(vm);        // 2重チェック

            // Any state other than poweredOn, including suspended, raises InvalidStateException
            // before the NMI is sent.
            if (vm.PowerState != VimApi.VirtualMachinePowerState.poweredOn)
            {
                string message = string.Format(Resource.PowerStatusNotOn, Machine.Name);
                VMwareOperation.Error.Log(message);
                throw new InvalidStateException(message);
            }

            // Send NMI
            vm.SendNMI();

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
    }
}
