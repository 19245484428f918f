namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;

    /// <summary>
    /// SMI-S の管理マネージャ（SMI-S サービス）の登録。ModifyManager と同じ確認（URL、重複、接続）の後に登録します。
    /// </summary>
    public class AddManager : SmisOperationBase, IAddManager
    {
        public AddManager(Manager manager)
            : base(manager, false)
        {
        }

        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceAddManager, Resources.Start));
                lock (SmisProvider.OpeLockObj)
                {
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        ProtocolCheck();
                        DuplicateCheck(t);
                        ConnectionCheck();
                        Manager.ProductName = Resources.SmisStorage;
                        t.GetDao<Dao.Manager>().Create(Manager);
                        t.Commit();
                    }
                }
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceAddManager, Resources.End));
            }
            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
