/*
 * Refreshes every registered manager. WorkerImpl loads them all, reports 10 percent progress, and
 * hands the list to InvokeCollectManagers together with the remaining 90 percent.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-V情報収集クラス。
    /// </summary>
    internal class RefreshAll : HyperVCollectOperation, IRefreshAll
    {
        protected override void WorkerImpl()
        {
            List<Manager> allManagerList = DaoUtility.GetAllManagers();
            ProgressPercentage = 10;

            InvokeCollectManagers(allManagerList, 90, true);
        }
    }
}
