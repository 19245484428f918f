/*
 * Re-collects configuration from every deployment-server manager stored in the CMDB. Worker opens
 * one transaction, enumerates managers of type DeploymentServer, and runs a refresh-mode
 * CollectManager for each manager flagged RefreshAllTarget, passing its messages through
 * NotifyMessage; managers without the flag are only logged.
 */
namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using System;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.DpmProvider;

    /// <summary>
    /// RefreshAll class
    /// </summary>
    class RefreshAll : OperationBase, IRefreshAll
    {
        /// <summary>
        /// RefreshAll constructor
        /// </summary>
        public RefreshAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// Worker method
        /// </summary>
        protected override void Worker()
        {
            string functionName = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, functionName);
                // The transaction is used only to read managers and is not committed here; it is
                // disposed when the loop ends.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    var daoManager = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                    // Select manager information from CMDB
                    foreach (ZenvoNor.Model.Manager manager in daoManager.Enumerate(ManagerType.DeploymentServer))
                    {
                        if (manager.RefreshAllTarget)
                        {
                            // Each flagged manager gets its own collector with IsRefresh set; an
                            // exception from one collector ends the loop and skips the remaining
                            // managers.
                            var collector = new CollectManager(manager) { IsRefresh = true };
                            collector.Collect(manager, this.NotifyMessage);
                        }
                        else
                        {
                            DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT, string.Format("RefreshAllTarget({0}) is false", manager.IpAddress.ToString() ?? ""), functionName);
                        }
                    }
                }
                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, functionName);
            }
            catch (ThreadAbortException e)
            {
                // A thread abort is handled as a cancellation: the operation is completed as
                // cancelled, a cancel message is sent, and nothing is rethrown in this block.
                base .OperationCompleted(true,null);
                base .NotifyMessage(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_OPERATION_CANCELED);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, functionName);
            }
            catch (Exception e)
            {
                // Any other failure is reported at Error level with its message, then rethrown.
                this.NotifyMessage(EventHistoryLevel.Error, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_COLLECT_ALL_WIN_ERR, e.Message);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, functionName);
                throw;
            }
        }
    }
}
