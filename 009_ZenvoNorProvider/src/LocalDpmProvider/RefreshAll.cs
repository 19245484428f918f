/*
 * Refreshes by running a single collect pass on a new CollectAll, without the file collect pass
 * that CollectSoftware adds, inside the same logging and cancel handling.
 */
namespace ZenvoNor.Provider.LocalDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    using DpmProvider;
    using System;
    using System.Threading;

    internal class RefreshAll : OperationBase, IRefreshAll, IOperation
    {
        public RefreshAll()
            : base(null, true)
        {
        }

        protected override void Worker()
        {
            string className = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, className);
                CollectAll collectAll = new CollectAll();
                collectAll.Collect();
                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, className);
            }
            catch(ThreadAbortException ex)
            {
                // A thread abort is reported as a canceled completion plus a cancel message rather
                // than as a failure; the runtime raises the abort again once this block ends.
                base.OperationCompleted(true, null);
                base.NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED, new object[0]);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
            }
            catch(Exception ex)
            {
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, ex, className);
                throw;
            }
        }
    }
}
