/*
 * Removes one machine from a DPM server and then deletes it from the CMDB. Worker reloads the
 * machine and builds a TargetOperation and a one-element DpmTgtSnr array. Under the update
 * privilege, CheckAndClearMachineStatus decides whether DPM is contacted at all. If it returns
 * false, only the CMDB entry is deleted and an informational message is sent. Otherwise
 * DeleteComputer must succeed before DeleteForCmdb runs; on failure the method throws, and the
 * CMDB keeps the machine.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// CMDBからWinlinuxサーバを削除です。
    /// </summary>
    internal class DeleteMachine : OperationBase, IDeleteMachine
    {
        private Machine TgtMachine;

        public DeleteMachine(Manager manager, Machine machine)
            : base(manager, false)
        {
            TgtMachine = machine;
        }

        protected override void Worker()
        {
            string thisMethod = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(thisMethod);
                DpmProviderLog.Manager(thisMethod, Manager);

                // 指定されたマシンの情報を取得します。
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine m = t.GetDao<Dao.Machine>();
                    // Refreshes TgtMachine from the CMDB so the MAC and UUID used below are
                    // current; nothing is committed.
                    m.Reload(TgtMachine);
                }

                TargetOperation target = new TargetOperation(Manager, TgtMachine);

                {
                    WinlinuxDpmApi api = new WinlinuxDpmApi();
                    // DeleteComputer takes an array; the single entry's ErrCode and ErrMsg are
                    // read back after a failure.
                    DpmTgtSnr[] tgtSnrInfo = { Utility.ConvertToDpmTgtSnr(TgtMachine) };

                    // Released in finally, so it is disposed on the early return and on a thrown
                    // error as well.
                    GetUpdatePrivilege privilege = new GetUpdatePrivilege(Manager);
                    try
                    {
                        // When this check returns false, DPM is not called; the return below still
                        // runs the finally block.
                        if (!target.CheckAndClearMachineStatus(true))
                        {
                            // DPMからの削除を行わず、CMDBからマシン情報を削除する
                            target.DeleteForCmdb();
                            NotifyMessage(EventHistoryLevel.Information,
                                Resources.PVM_DPM_SKIP_DELETE_MACHINE_FROM_DPM,
                                Utility.GetServerName(Machine.Name),
                                Utility.GetManagerName(Manager));
                            DpmProviderLog.End(thisMethod, "skip delete machine form dpm.");
                            return;
                        }

                        // DPMからマシンを削除します。
                        if (!api.DeleteComputer(target.MgnIP, target.Passwd, tgtSnrInfo))
                        { 
                            // A failed DPM delete is logged; connection-type errors also mark the
                            // manager as TimeoutError.
                            DpmProviderLog.Error(thisMethod,
                                "ERROR DeleteComputer:" + target.MacAddress + " " + tgtSnrInfo[0].ErrMsg);
                            if (Utility.IsConnectedError(tgtSnrInfo[0].ErrCode))
                            {
                                Utility.UpdateConnectionStatus(Manager, ConnectionStatus.TimeoutError);
                            }
                            // Throwing here skips DeleteForCmdb, so the CMDB record stays in
                            // place.
                            throw new OperationException(string.Format(
                                Resources.PVM_DPM_MACHINE_DELETE_ERR,
                                Utility.GetServerName(TgtMachine.Name), tgtSnrInfo[0].ErrMsg));
                        }
                    }
                    finally
                    {
                        if (privilege != null)
                        {
                            privilege.Dispose();
                        }
                    }
                    // 指定されたマシン情報を削除
                    target.DeleteForCmdb();
                }

                DpmProviderLog.End(thisMethod);
            }
            catch (Exception ex)
            {
                // Logged and rethrown unchanged.
                DpmProviderLog.Exception(thisMethod, ex);
                throw;
            }
        }
        
        /// <summary>
        /// マシン
        /// </summary>
        public Machine Machine
        {
            get { return TgtMachine; }
        }
    }
}
