/*
 * Deletes one snapshot of a XenServer virtual machine by filling in the steps of the inherited
 * delete operation. The constructor passes the VM and a timeout to the base class. The timeout is
 * read under a config key, with a default of 3600 seconds turned into milliseconds. GetVmReference
 * resolves the snapshot by name under the VM. DeleteProcess passes that reference to
 * HardShutdownForSuspendSnapshot and then calls CallApiDestroy. Collect is empty, so nothing is
 * gathered after the deletion.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Xen;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServerのスナップショットを削除するクラスです。
    /// </summary>
    public class DeleteSnapshot : XenVMDeleteOperation, IDeleteSnapshot
    {
        /// <summary>
        /// スナップショットの対象となっている仮想マシンを返します。
        /// </summary>
        /// <value>
        /// The VM.
        /// </value>
        public Machine VM
        {
            get { return this.vm; }
        }

        /// <summary>
        /// スナップショットのリソース情報を返します。
        /// </summary>
        /// <value>The snapshot.</value>
        public Snapshot Snapshot
        {
            get { return this.snapshot; }
        }


        /// <summary>
        /// スナップショットの対象となる仮想マシンのリソース情報。
        /// </summary>
        private Machine vm;

        /// <summary>
        /// 仮想マシンのスナップショットのリソース情報。
        /// </summary>
        private Snapshot snapshot;

        /// <summary>
        /// スナップショット削除タイムアウトキー
        /// </summary>
		private static readonly string KEY_DELETE_SNAPSHOT_TIMEOUT = "DeleteSnapShotTimeout";


        /// <summary>
        /// 初期化。スナップショットを削除します。
        /// </summary>
        /// <param name="manager">リソース情報を取得するManager情報。</param>
        /// <param name="vm">仮想マシン情報。</param>
        /// <param name="snapshot">スナップショット情報。</param>
        public DeleteSnapshot(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm, XenOperation.GetTimeout(KEY_DELETE_SNAPSHOT_TIMEOUT, 3600) * 1000)
        {
            // The base class receives the VM, not the snapshot, so the snapshot is kept here for
            // the name lookup in GetVmReference.
            this.vm = vm;
            this.snapshot = snapshot;
        }

        /// <summary>
        /// 処理前状態を表すログを出力します。
        /// </summary>
        protected override void PreCheck()
        {
            XenOperation.Debug.Log(string.Format("{0} : start. -> Target:[{1}] VM:[{2}]", "DeleteSnapshot", this.Snapshot.Name, this.VM.Name));
        }

        /// <summary>
        /// スナップショットの参照値を返します。
        /// </summary>
        /// <returns>
        /// スナップショットの参照値を返します。。
        /// 削除対象のスナップショットを取得できなかった場合は、OperationExceptionをスローします。
        /// </returns>
        protected override XenRef<XenAPI.VM> GetVmReference()
        {
            // This returns the snapshot's reference rather than the VM's, so inherited code that
            // asks for the target reference acts on the snapshot itself.
            return this.GetSnapShotByName(this.VM, this.Snapshot.Name);
        }

        /// <summary>
        /// Left empty: deleting a snapshot leaves no resource information to refresh.
        /// </summary>
        protected override void Collect() { }

        /// <summary>
        /// スナップショットの削除処理を行います。
        /// </summary>
        protected override void DeleteProcess()
        {
            // GetVmReference is called again here, so the name lookup is repeated rather than
            // reused. The shutdown step must run before the destroy call.
            this.HardShutdownForSuspendSnapshot(this.GetVmReference());

            // XenServerのスナップショット削除
            this.CallApiDestroy();

            // END_LOG is an inherited format string, filled here with the operation name and the
            // snapshot name.
            XenOperation.Debug.Log(string.Format(END_LOG, "DeleteSnapshot", this.Snapshot.Name));
        }
    }
}
