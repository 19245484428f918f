/*
 * Checks whether the given guest account can authenticate to a virtual machine through guest
 * operations, and records the outcome in Protocol.ConnectStatus. A VM that can't be found or has a
 * config version below 8 sets OperationalError and is rethrown as InvalidStateException. A
 * powered-on VM with tools installed gets Ok or AccountRequired from the credential check. Any
 * other case, or any failure during the check, gives VirtualMachineNotRunningError.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class CheckProtocol : EntityOperation, ICheckProtocol
    {
        public Machine Machine {
            get;
            private set;
        }

        public MachineAccount Account {
            get;
            private set;
        }

        public Protocol Protocol {
            get;
            private set;
        }

		/// <summary>
		/// The timeout is looked up by VMwareOperation.GetTimeout with the key "CheckProtocol" and
		/// the value 60.
		/// </summary>
		public CheckProtocol(Manager manager, Machine machine,MachineAccount account,Protocol protocol) : base(manager, VMwareOperation.GetTimeout("CheckProtocol",60)) {
            this.Machine = machine;
            this.Account = account;
            this.Protocol = protocol;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log (string.Format ("called : {0} Acount:{1}({2})", Machine.Name, Account.UserName, Account.Type));
            GuestOsAuth osauth = new GuestOsAuth (Account.UserName, Account.Password);
            // Set before any call that can throw, so if CheckManagerConnectionStatus or
            // GetConnection fails, the caller reads UnknownError rather than an earlier status.
            Protocol.ConnectStatus = ConnectionStatus.UnknownError;

            CheckManagerConnectionStatus();
            // Get VM Information.
            Connection conn = GetConnection(Manager);
            VirtualMachine vm = null;
            try {
                vm = this.FindVirtualMachine(conn, Machine);
                vm.RefreshAll();
                // For example, a ConfigVersion of 7 throws here, and the catch below turns it into
                // InvalidStateException with status OperationalError.
                if(vm.ConfigVersion < 8) {
                    throw new OperationException(string.Format(Resource.NotSuportVersion, vm.ConfigVersion));
                }
            }
            catch(OperationException ex) {
                Protocol.ConnectStatus = ConnectionStatus.OperationalError;
                throw new InvalidStateException(ex.Message, ex);
            }

            if (vm.PowerState == VirtualMachinePowerState.poweredOn && vm.ToolsStatus != VirtualMachineToolsStatus.toolsNotInstalled) {
                // Get GuestOSValidator.
                GuestOperationsManager guestManager = new GuestOperationsManager(conn, conn.ServiceContent.guestOperationsManager);
                guestManager.RefreshAll();
                GuestAuthManager authManager = new GuestAuthManager(conn, guestManager.AuthManager);
                try {
                    // Waits for the GuestOsOperationReady condition; a failure while waiting or
                    // while authenticating is logged, reported as VirtualMachineNotRunningError
                    // and not rethrown.
                    this.WaitFor (vm, new GuestOsOperationReady (vm));
                    Protocol.ConnectStatus = authManager.IsValidGuestAuthentication (vm, osauth.Create()) ? ConnectionStatus.Ok : ConnectionStatus.AccountRequired;
                } catch (Exception ex) {
                    ZenvoNor.Provider.VM.VMware.Logger.Out.Exception (ex);
                    Protocol.ConnectStatus = ConnectionStatus.VirtualMachineNotRunningError;
                }
           }
            else {
                Protocol.ConnectStatus = ConnectionStatus.VirtualMachineNotRunningError;
            }
            ZenvoNor.Provider.VM.VMware.Logger.Out.Trace1("called : {0} Status:{1} Power:{2} Tools;{3}", Machine.Name, Protocol.ConnectStatus, vm.PowerState, vm.ToolsStatus);
        }
    }
}
