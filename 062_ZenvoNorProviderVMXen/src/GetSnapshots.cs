/*
 * Lists the snapshots of one XenServer virtual machine as model Snapshot objects. WorkerImpl opens
 * a session and a factory, resolves the VM reference, and asks XenAPI for the VM's snapshot
 * references. Each snapshot that has a readable record and a name is converted with the inherited
 * ConvertSnapshot into a new array exposed by Snapshots. A missing VM throws OperationException. A
 * VM with no snapshots returns early, leaving Snapshots null.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServer の スナップショット情報取得情報を取得するためのクラスです。
    /// </summary>
    public class GetSnapshots : XenSnapshotOperation, IGetSnapshots
    {
        /// <summary>
        /// スナップショット情報を取得します。
        /// </summary>
        /// <value>The snapshots.</value>
        public IList<Snapshot> Snapshots
        {
            get { return this.snapshots; }
        }

        /// <summary>
        /// スナップショット情報を格納するフィールドです。
        /// </summary>
        private IList<Snapshot> snapshots;

        /// <summary>
        /// スナップショット取得タイムアウトキー
        /// </summary>
		private static readonly string KEY_GETSNAPSHOTS_TIMEOUT = "GetSnapShotsTimeout";

        /// <summary>
        /// 初期化処理。
        /// スナップショット取得操作を行います。
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vm"></param>
        public GetSnapshots(Manager manager, Machine vm)
            : base(manager, vm, XenOperation.GetTimeout(KEY_GETSNAPSHOTS_TIMEOUT, 3600) * 1000)
        {
        }

        #region WorkerImplメソッドオーバーライド
        /// <summary>
        /// 処理本体です。
        /// 仮想マシンのスナップショット情報を取得、保持します。
        /// </summary>
        /// <exception cref="OperationException">
        /// 対象仮想マシンが見つからない場合。
        /// 以下の原因で取得に失敗した場合。
        /// ・XenServer APIが例外を返した場合
        /// ・Disk Boxデッドロック。
        /// ・通信不能
        /// </exception>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;

            XenOperation.Debug.Log(string.Format(START_LOG, "GetSnapshots", this.VM.Name));
            // セッションの取得
            this.GetSession();
            // ファクトリの取得
            this.GetFactory();

            this.ProgressPercentage = 10;

            // Get the reference.
            XenRef<XenAPI.VM> vmRef = this.GetReference<XenAPI.VM>(this.VM);
            // Both a null reference and an empty reference are treated as the VM no longer
            // existing.
            if (vmRef == null || !XenApiUtility.IsNotEmptyReference(vmRef))
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.VM.Name));
            }

            this.ProgressPercentage = 20;

            List<XenRef<XenAPI.VM>> snapshotRefs = XenAPI.VM.get_snapshots(this.Session, vmRef);
            // Returning here leaves the field null rather than empty, and ProgressPercentage stays
            // at 20 instead of reaching 100.
            if (snapshotRefs == null || snapshotRefs.Count == 0)
            {
                XenOperation.Debug.Log(string.Format(@"SnapShot doesn't exist. -> Target:[{0}]", this.VM.Name));
                return;
            }

            this.ProgressPercentage = 50;

            List<Snapshot> tmpSnapshots = new List<Snapshot>();
            foreach (XenRef<XenAPI.VM> snapshotRef in snapshotRefs)
            {
                // Each snapshot record is fetched on its own. A missing record or an empty
                // name_label skips that entry rather than failing the list. For example, three
                // references with one unnamed give two results.
                XenAPI.VM snapshotVM = this.Factory.VM.GetApi(snapshotRef);

                if (snapshotVM == null || string.IsNullOrEmpty(snapshotVM.name_label))
                {
                    continue;
                }

                Snapshot addSnapshot = this.ConvertSnapshot(snapshotVM);

                tmpSnapshots.Add(addSnapshot);
            }

            // ToArray yields a fixed-size array behind the IList, so calling Add or Remove through
            // Snapshots throws NotSupportedException.
            this.snapshots = tmpSnapshots.ToArray();

            XenOperation.Debug.Log(string.Format(END_LOG, "GetSnapshots", this.VM.Name));
            this.ProgressPercentage = 100;
        }
        #endregion
    }
}
