/*
 * Checks whether a WMI account configured for a virtual machine can actually log on to it, and
 * records the outcome in the protocol's connection status. WorkerImpl first resets the status to
 * Unknown and looks the VM up. It then runs the check only for a powered-on Windows guest with an
 * operating system and the WMI protocol. CheckIBAccount performs the check by running wmic from
 * the Hyper-V host against the guest's IP address. The check writes its error output to a file on
 * the host, which is read back over the host's administrative share, analysed, and then deleted.
 * Exceptions from the check are mapped to AccessDenied or Failed rather than thrown; only a failed
 * VM lookup escapes.
 */
using System;
using System.Linq;
using System.Management;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class CheckProtocol : HyperVMachineOperation, ICheckProtocol
    {
        public MachineAccount Account { get; set; }
        public Protocol Protocol { get; set; }
        /// <summary>
        /// Passed unchanged to WaitForIPReady before the guest's IP address is used.
        /// </summary>
        private static readonly int waitForIPTimeout = 10;

        internal CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
            : base(manager, machine, 1000000)
        {
            Account = account;
            Protocol = protocol;
        }

        protected override void WorkerImpl()
        {
            HyperVOperation.Trace.Log(string.Format("vm:{0} Acount:{1}({2})", Machine.Name, Account.UserName, Account.Type));

            HyperVVM vm = null;
            // Reset first so that an early return for a non-VM machine leaves the status Unknown
            // rather than a value from a previous check.
            Protocol.ConnectStatus = ConnectionStatus.Unknown;
            if (!IsVM(Machine)) return;

            try
            {
                // A lookup failure marks the protocol ManageFailed before rethrowing, so the
                // caller sees both the status and the exception.
                vm = SearchVM(RequiredVMInfo.Collect);
            }
            catch (Exception ex_workaround)
            {
                //If the authentication error occured when connected, VMM TALTANOR set the credential error.
                //For workaround application is set the state of Managed to ManageFailed.
                Protocol.ConnectStatus = ConnectionStatus.ManageFailed;
                throw new InvalidStateException(ex_workaround.Message, ex_workaround);
            }

            // Any of the four IsEnableAddAccount conditions failing gives Failed without trying to
            // contact the guest.
            if (IsEnableAddAccount(vm))
            {
                try
                {
                    vm.WaitForIPReady(waitForIPTimeout);
                    HyperVOperation.Debug.Log("vm.ip:{0} username:{1}", vm.PriorityIP, Account.UserName);

                    try
                    {
                        // If the first attempt fails with an empty message, or one containing
                        // "RPC", the check is repeated once. Any other message is rethrown to the
                        // outer handler, and so is a failure of the retry.
                        CheckIBAccount(vm);
                    }
                    catch (OperationException ex)
                    {
                        if (!string.IsNullOrEmpty(ex.Message) && !ex.Message.Contains("RPC"))
                        {
                            throw ex;
                        }
                        CheckIBAccount(vm);
                    }
                    Protocol.ConnectStatus = ConnectionStatus.Connected;
                }
                catch (OperationException ex)
                {
                    NotifyMessage(EventHistoryLevel.ERROR, string.Format(Resources.MSG_IB_AUTHENTICATION_FAILED, ex.Message));
                    // The status is chosen by text matching: a message containing either listed
                    // access-denied word gives AccessDenied, and any other OperationException
                    // gives Failed. Both cases also raise an error notification.
                    if (ex.Message.Contains("denied") || ex.Message.Contains("拒否"))
                    {
                        Protocol.ConnectStatus = ConnectionStatus.AccessDenied;
                    }
                    else
                    {
                        Protocol.ConnectStatus = ConnectionStatus.Failed;
                    }
                }
                catch (Exception ex)
                {
                    HyperVOperation.Debug.Log($"Unexpected exception occured: {ex.ToString()}");
                    Protocol.ConnectStatus = ConnectionStatus.Failed;
                }
            }
            else
            {
                Protocol.ConnectStatus = ConnectionStatus.Failed;
            }
            HyperVOperation.Debug.Log("connectionstatus:{0} power:{1} os:{2} isWindows:{3}", 
                Protocol.ConnectStatus, vm.PowerStatus, vm.OperatingSystemStatus, vm.IsWindowsVM());
        }

        internal void CheckIBAccount(HyperVVM vm)
        {
            string fileName = $"{vm.Name}_Err.txt";
            string path = $@"C:\{fileName}";
            string address = vm.PriorityIP;
            // A name with a domain or UPN form is passed as is. A bare name is qualified with the
            // guest's IP, so "admin" becomes "<ip>\admin", making it a local account of the guest.
            string username = (Account.UserName.Contains('\\') || Account.UserName.Contains("@")) ? 
                Account.UserName : $@"{vm.PriorityIP}\{Account.UserName}";
            string password = Account.Password == null ? "" : Encoding.Decode(Account.Password);

            // Every value is embedded inside double-quoted command-line arguments. A value
            // containing a double quote would end its argument early, so such input is refused
            // before anything runs.
            if (HasQuote(address) || HasQuote(username) || HasQuote(password) || HasQuote(path))
            {
                throw new OperationException(Resources.MSG_EXECUTE_COMMAND_LINE_ERROR);
            }

            // Only standard error is redirected to the file. The file's contents are therefore the
            // failure text that AnalyzeStdErr inspects.
            string script = $@"cmd.exe /c wmic /node:""{address}"" /user:""{username}"" /password:""{password}"" cpu list brief 2>""{path}""";

            if (Scope.ExecuteCommands(Scope.Win32Scope, script))
            {
                // The file was written on the host, so the local path is rewritten to the host's
                // administrative share. For example, C:\vm1_Err.txt on server host01 becomes
                // \\host01\C$\vm1_Err.txt.
                if (!string.IsNullOrEmpty(Scope.Win32Scope.Path.Server))
                {
                    path = $@"\\{Scope.Win32Scope.Path.Server}\{path.Replace(':', '$')}";

                    using (HyperVWinAPI.ImpersonateUser(Scope))
                    {
                        try
                        {
                            // A file still held open by the command is reported as an information
                            // error instead of being read.
                            if (!HyperVUtility.IsFileInUse(path))
                            {
                                string[] lines = System.IO.File.ReadAllLines(path, System.Text.Encoding.Default);

                                HyperVUtility.AnalyzeStdErr(lines);
                            }
                            else
                            {
                                throw new OperationException(string.Format(Resources.MSG_FILE_GET_INFO_ERROR, fileName));
                            }
                        }
                        catch (OperationException ex)
                        {
                            throw ex;
                        }
                        finally
                        {
                            // The error file is removed whether or not analysis succeeded. A
                            // failed delete is only logged, so it cannot hide the original result.
                            try
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    if (System.IO.File.Exists(path))
                                    {
                                        System.IO.File.Delete(path);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                HyperVOperation.Debug.Log($"Delete file failed. {ex.Message}");
                            }
                        }
                    }
                }
                else
                {
                    throw new OperationException(Resources.MSG_NOT_FOUND_VMS);
                }
            }
            else
            {
                throw new OperationException(Resources.MSG_EXECUTE_COMMAND_LINE_ERROR);
            }
        }

        private static bool HasQuote(string value)
        {
            return value != null && value.IndexOf('"') >= 0;
        }

        private bool IsEnableAddAccount(HyperVVM vm)
        {
            // All four conditions must hold: the WMI protocol, power On, an operating system
            // present and a Windows guest.
            return AccountProtocolType.WMI.Equals(Protocol.AccountProtocol) &&
                PowerStatus.On.Equals(vm.PowerStatus) &&
                OperatingSystemStatus.Yes.Equals(vm.OperatingSystemStatus) &&
                vm.IsWindowsVM();
        }
    }
}
