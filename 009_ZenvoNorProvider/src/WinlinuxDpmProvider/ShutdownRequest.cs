/*
 * Shuts down one machine through the DPM library, reporting the outcome as notices, exceptions and
 * the manager's connection status. The constructor only stores the target, and the overridden
 * Worker does the work. Worker builds a TargetOperation and ends quietly with an Information
 * notice if the manager no longer has the machine. It throws TargetNotRespondingException if the
 * machine already reads Off. Otherwise it clears error flags and calls Shutdown while holding a
 * GetUpdatePrivilege. Every exception is logged and rethrown.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// ShutdownRequestを実行するクラス
    /// </summary>
    [ClassFeatureQualifier(TALTANORSupportFeatures.ShutdownRequest)]
    class ShutdownRequest : OperationBase, IShutdownRequest
    {
        /// <summary>
        /// Target given to the constructor; both SupportCheckMachine and Machine return this same
        /// object.
        /// </summary>
        private Machine TgtMachine;

        public Machine SupportCheckMachine { get { return TgtMachine; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ</param>
        /// <param name="machine">電源を切りたいマシン(物理マシンかVM)</param>
        public ShutdownRequest(Manager manager, Machine machine) : base(manager, true)
        {
            TgtMachine = machine;
        }

        /// <summary>
        /// 処理
        /// </summary>
        protected override void Worker()
        {
            string methodName = Utility.GetClassName();                       // クラス名_メソッド名
            try
            {
                //ログ出力
                DpmProviderLog.Begin(methodName);
                DpmProviderLog.Manager(methodName, Manager);
                TargetOperation opTarget = new TargetOperation(Manager, TgtMachine);

                //対象機器の検査
                string errM;
                // Existence is checked with the UUID and with the primary MAC address that
                // TargetOperation read from the CMDB. A missing machine ends Worker normally
                // rather than as a failure.
                if (ManagerOperation.IsMachineExist(Manager, TgtMachine.Uuid, opTarget.MacAddress) == false)
                {
                    // ProductName and IpAddress may be null, so each one is replaced by the
                    // literal "null" before formatting.
                    errM = string
                        .Format(Resources.PVM_DPM_SKIP_SHUTDOWN_MACHINE_NOT_EXIST,
                            Utility.GetServerName(TgtMachine.Name),
                            Manager.ProductName ?? "null",
                            Manager.IpAddress != null ? Manager.IpAddress.ToString() : "null");
                    DpmProviderLog.Information(methodName, errM);
                    NotifyMessage(EventHistoryLevel.Information, errM);
                    return;
                }
                // 電源状態チェック
                if (opTarget.OperatingSystemStatus == OperatingSystemStatus.Off)
                {
                    DpmProviderLog.Information(methodName, "OUT already off");
                    NotifyMessage(EventHistoryLevel.Warning, Resources.PVM_DPM_SKIP_SHUTDOWN, Utility.GetServerName(TgtMachine.Name));
                    // An already-off machine is both announced as a Warning and thrown as
                    // TargetNotRespondingException, so the caller also sees a failure.
                    throw new TargetNotRespondingException(String.Format(Resources.PVM_DPM_SKIP_SHUTDOWN, Utility.GetServerName(TgtMachine.Name)));
                }
                
                // 電源切断処理
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();
                DpmTgtSnr[] TgtArray = { Utility.ConvertToDpmTgtSnr(TgtMachine) };
                // The error reset and the Shutdown call both run inside this block, so the
                // privilege object is disposed on success and when OperationException is thrown.
                using (GetUpdatePrivilege privilege = new GetUpdatePrivilege(Manager))
                {
                    // Error flags are cleared first; if clearing fails, its OperationException
                    // propagates before Shutdown is attempted.
                    opTarget.ErrorStatusClear();
                    if (DpmLib.Shutdown(opTarget.MgnIP, opTarget.Passwd, TgtArray) == false)
                    {
                        DpmProviderLog.Error(methodName, string.Format("ERROR PowOn:{0} {1} {2}", Utility.GetServerName(Machine), Machine.Uuid.ToString(), TgtArray[0].ErrMsg));
                        // Only connection-type error codes mark the manager DpmError; other
                        // failures leave its status alone but still throw.
                        if (Utility.IsConnectedError(TgtArray[0].ErrCode))
                        {
                            Utility.UpdateConnectionStatus(Manager, ConnectionStatus.DpmError);
                        }

                        throw new OperationException(string.Format(Resources.PVM_DPM_MACHINE_SHUTDOWN_ERR, Utility.GetServerName(TgtMachine.Name), TgtArray[0].ErrMsg));

                    }
                    Utility.UpdateConnectionStatus(Manager, ConnectionStatus.Normal);
                }

                //ログ出力
                DpmProviderLog.End(methodName);
            }
            catch (System.Exception ex)  //ここはロギングのために載せてあるだけなので、Worker起動側に例外を伝搬させる
            {
                DpmProviderLog.Exception(methodName, ex);
                // A bare throw passes the original exception and stack trace to Worker's caller.
                throw;
            }
        }

        public Machine Machine { get { return TgtMachine; } }
    }
}
