/*
 * Refreshes one hardware object when it turns out to be a disk array managed through SMI-S. Inside
 * a transaction the object's ElementId is read as a disk array, and the first manager linked to
 * that array must be of type STRG. If so, a CollectStorage for the array runs synchronously, and
 * its cancel state and exception become this operation's result. Any other object is logged as
 * skipped.
 */
namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Threading;

    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.WBEM;
    using ZenvoNor.WBEM.Storage;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;

    /// <summary>
    /// IRefreshHardware 操作インタフェースの実装クラス。
    /// </summary>
    public class RefreshHardware : SmisOperationBase, IRefreshHardware
    {
        /// <summary>
        /// Refreshの対象となるハードウェアオブジェクトを取得します。
        /// </summary>
        public ModelBase HardwareDevice
        {
            get
            {
                return device;
            }
        }

        /// <summary>
        /// 対象ハードウェア
        /// </summary>
        private ModelBase device = null;

        /// <summary>
        /// クラス「ハードウェアのRefresh処理」のインスタンスを生成します。 
        /// </summary>
        /// <param name="hardwareDevice">Refresh対象のハードウェア。</param>
        public RefreshHardware(ModelBase hardwareDevice)
            : base(null, true)
        {
            // The device is only used through its ElementId and ToString in Worker.
            this.device = hardwareDevice;
        }

        /// <summary>
        /// オペレーション処理を実装します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRefreshHardware, Resources.Start));

                Model.DiskArray diskArray = null;

                try
                {
                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        // A null result means the device is not a disk array; the skip is logged
                        // after the transaction closes.
                        diskArray = t.GetDao<Dao.DiskArray>().Read(
                            this.device.ElementId);

                        if (diskArray != null)
                        {
                            Manager target = null;

                            // Only the first manager linked to the array is considered.
                            foreach (Manager pmg in t.GetDao<Dao.Manager>().Enumerate(diskArray))
                            {
                                target = pmg;
                                break;
                            }

                            // A missing manager and a non-storage manager are both skipped, and
                            // the operation ends without error.
                            if (target == null || target.Type != ManagerType.STRG)
                            {
                                SmisProviderLog.DebugLog(
                                    Name,
                                    DLevel.INFO,
                                    string.Format("Skip Refresh, because target diskarray is not Storage ({0})", diskArray.Name));

                                // Returning here disposes the transaction without a commit;
                                // nothing was written in it.
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ParseException(Name, ex);
                }

                if (diskArray != null)
                {
                    // Invokeを抑制するため、CollectStorageをnewで生成して実行する
                    CollectStorage target = new CollectStorage(diskArray);
                    target.CopyNotifiedEvents(this);
                    target.Invoke();
                    // Unlike RefreshAll, the child's exception is not thrown here but handed to
                    // OperationCompleted together with its cancel state.
                    OperationCompleted(target.Canceled, target.Exception);

                }
                else
                {
                    SmisProviderLog.DebugLog(
                        Name,
                        DLevel.INFO,
                        string.Format("Skip Refresh, because target Hardware is not Diskarray ({0})", this.device.ToString()));
                }

                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRefreshHardware, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // キャンセル（強制終了）時の後処理
                // ログだけ残す。
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceOperationCanceled, Name));

                // A forced abort is recorded as cancelled with no exception.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
