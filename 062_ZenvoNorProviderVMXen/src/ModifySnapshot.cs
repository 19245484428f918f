/*
 * Renames a XenServer snapshot and updates its description, then reloads its record. WorkerImpl
 * opens a session and a factory, finds the snapshot by its current name under the VM, and applies
 * the name change and then the description change. It then converts the server's updated record
 * into NewSnapshot. Each change is skipped when the new value equals the old one, so an unchanged
 * field makes no API call.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Xen;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServerのスナップショットの名前やDescripsionを修正するクラスです。
    /// </summary>
    public class ModifySnapshot : XenSnapshotOperation, IModifySnapshot
    {
        /// <summary>
        /// 変更対象のスナップショット情報。
        /// スナップショットの名前変更前の情報を含みます。
        /// </summary>
        /// <value>変更対象のスナップショット情報。</value>
        public Snapshot Snapshot
        {
            get { return this.snapshot; }
        }

        /// <summary>
        /// スナップショット変更後の変更内容を含む情報を返します。
        /// </summary>
        /// <value>変更内容を含むSnapshotインスタンス。</value>
        public Snapshot NewSnapshot
        {
            get { return this.newSnapshot; }
        }


        /// <summary>
        /// モデル情報の対象仮想マシンが持つスナップショット情報を保持するフィールドです。
        /// </summary>
        private Snapshot snapshot;

        /// <summary>
        /// 変更後の名前、詳細を保持します。
        /// </summary>
        private Snapshot newSnapshot;

		/// <summary>
		/// スナップショット修正タイムアウトキー
		/// </summary>
		private static readonly string KEY_MODIFY_SNAPSHOT_TIMEOUT = "ModifySnapShotTimeout";

        /// <summary>
        /// 初期化。スナップショットを変更します。
        /// </summary>
        /// <param name="manager">リソース情報を取得するManager情報。</param>
        /// <param name="vm">仮想マシン情報。</param>
        /// <param name="snapshot">変更対象のスナップショット情報。</param>
        /// <param name="newSnapshot">スナップショットの変更後情報。</param>
        public ModifySnapshot(Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot)
            : base(manager, vm, XenOperation.GetTimeout(KEY_MODIFY_SNAPSHOT_TIMEOUT, 3600) * 1000)
        {
            this.snapshot = snapshot;
            this.newSnapshot = newSnapshot;
        }

        #region WorkerImplメソッドオーバーライド
        /// <summary>
        /// 処理本体です。
        /// スナップショットを変更し、変更内容を保持した定義情報を取得し、保持します。
        /// </summary>
        /// <exception cref="OperationException">
        /// ・処理対象のスナップショットが存在しない。
        /// ・スナップショットの名前が未設定。
        /// ・既存の仮想マシンにすでに同じ名前のスナッフショットが存在する。
        /// 以下の原因で変更に失敗した場合。
        /// ・XenServer APIが例外を返した場合。
        /// ・Disk Boxデッドロック。
        /// ・通信不能。
        /// </exception>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;

            XenOperation.Debug.Log(string.Format("{0} : start. -> Target:[{1}] VM:[{2}]", "ModifySnapshot", this.Snapshot.Name, this.VM.Name));
            // セッションの取得
            this.GetSession();
            // ファクトリの取得
            this.GetFactory();

            this.ProgressPercentage = 20;

            // スナップショットの参照値を取得する。
            XenRef<XenAPI.VM> vmRef = this.GetSnapShotByName(this.VM, this.Snapshot.Name);

            // 名称を設定する。
            this.ChangeSnapShotName(vmRef);

            this.ProgressPercentage = 50;

            // 詳細情報を設定する。
            this.ChangeSnapShotDescription(vmRef);

            this.ProgressPercentage = 80;

            // 変更後の情報でインスタンスを上書きする。
            XenAPI.VM vmApi = this.Factory.VM.GetApi(vmRef);
            // NewSnapshot is replaced by a fresh object built from the server record, so it no
            // longer returns the instance passed to the constructor.
            Snapshot modifySnapShot = ConvertSnapshot(vmApi);
            this.newSnapshot = modifySnapShot;

            this.ProgressPercentage = 100;

            XenOperation.Debug.Log(string.Format(END_LOG, "ModifySnapshot", this.Snapshot.Name));
        }
        #endregion


        /// <summary>
        /// スナップショットの名称を変更します。
        /// </summary>
        /// <param name="snapshotRef">変更対象となるスナップショット参照値。</param>
        /// <exception cref="OperationException">
        /// 新しい名称が未設定の場合、または同じ名称のスナップショットが既に存在する場合。
        /// </exception>
        private void ChangeSnapShotName(XenRef<XenAPI.VM> snapshotRef)
        {
            // This check comes before the equality test, so an empty new name is rejected even
            // when the old name was also empty.
            if (this.newSnapshot.Name == null || this.NewSnapshot.Name == string.Empty)
            {
                throw new OperationException(Resources.XEN_LOG_SNAPSHOT_NAME_EMPTY);
            }

            if (this.Snapshot.Name == this.newSnapshot.Name)
            {
                return;
            }

            // The clash check runs only when the name really changes, so keeping the current name
            // is never reported as a duplicate of itself.
            if (XenApiUtilities.HasSnapshotName(this.Session, this.Factory, this.Factory.VM.GetReference(this.VM), this.NewSnapshot.Name))
            {
                throw new OperationException(string.Format(Resources.XEN_ERROR_CANNOT_DESIDE_TARGET_SNAPSHOT, this.NewSnapshot.Name));
            }

            XenOperation.Debug.Log(string.Format("execute XenAPI:{0} -> Target:[{1}] NewName:[{2}]", "VM.set_name_label", this.Snapshot.Name, this.NewSnapshot.Name));
            XenAPI.VM.set_name_label(this.Session, snapshotRef, this.NewSnapshot.Name);
        }

        /// <summary>
        /// スナップショットの詳細情報を変更します。
        /// </summary>
        /// <param name="snapshotRef">変更対象スナップショット参照値。</param>
        private void ChangeSnapShotDescription(XenRef<XenAPI.VM> snapshotRef)
        {
            // Null descriptions become empty strings on both objects, which changes the caller's
            // instances too. As a result, null and empty compare as equal and make no API call.
            if (this.Snapshot.Description == null)
            {
                this.Snapshot.Description = string.Empty;
            }

            if (this.newSnapshot.Description == null)
            {
                this.newSnapshot.Description = string.Empty;
            }

            if (this.Snapshot.Description == this.NewSnapshot.Description)
            {
                return;
            }

            XenOperation.Debug.Log(string.Format("execute XenAPI:{0} -> Target:[{1}] NewDescription:[{2}]", "VM.set_name_label", this.Snapshot.Name, this.NewSnapshot.Description));
            XenAPI.VM.set_name_description(this.Session, snapshotRef, this.NewSnapshot.Description);
        }
    }
}
