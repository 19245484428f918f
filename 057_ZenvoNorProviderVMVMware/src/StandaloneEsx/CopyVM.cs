/*
 * Copies a virtual machine from a template VM onto a named datastore of a standalone ESX host by
 * supplying the VMware-specific hooks of the base file-copy operation. The template configuration
 * is captured once in CheckSourceVMState. That captured configuration serves both as the master
 * configuration and as the source of the devices to copy, so those hooks depend on the check
 * having run first. The copy requires a datastore, finds it by name at the destination, and
 * records the new machine as approved with no subtype.
 */
using ICSharpCode.SharpZipLib.Zip;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware.StandaloneEsx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// The base constructor receives null for three of its arguments. Its timeout comes from
    /// VMwareOperation.GetTimeout with the key "CopyVM" and the value 3600.
    /// </summary>
    public class CopyVM : FileCopyOperation, ICopyVM
    {
        /// <summary>
        /// スナップショット対象の仮想マシンの構成情報
        /// </summary>
        private VimApi.VirtualMachineConfigInfo masterSnapshotConfig;

        public bool IsReplica
        {
            // Always false: this copy is never reported as a replica.
            get { return false; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">マネージャカタログ</param>
        /// <param name="vm">対象仮想マシン</param>
        /// <param name="masterVM">テンプレートの仮想マシン</param>
        /// <param name="vmServerManager">vmサーバマネージャ</param>
        /// <param name="vmServerMachine">vmサーバマシン</param>
        /// <param name="datastore">データストア</param>
        public CopyVM(
            Manager manager,
            Machine vm,
            Machine masterVM,
            Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore)
            : base(
                    manager,
                    vm,
                    null, 
                    masterVM,
                    null,
                    null, 
                    vmServerManager,
                    vmServerMachine,
                    datastore,
                    VMwareOperation.GetTimeout("CopyVM", 3600))
        {
        }
        /// <summary>
        /// 引数指定チェック
        /// </summary>
        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            // This runs after the base validation, so base argument errors are reported first. A
            // null datastore stops the copy because FindDatastore needs its name.
            if (this.Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            VMwareOperation.Trace.Log("ok : ");
        }
        /// <summary>
        /// コピー元VMの状態チェック
        /// </summary>
        protected override void CheckSourceVMState()
        {
            // コピー元パワーステートチェック(パワーオンはNG)
            base.CheckSourceVMState();
            // スナップショット対象の仮想マシンの構成情報
            masterSnapshotConfig = masterVM.GetVirtualMachineConfigInfo();
        }
        /// <summary>
        /// マスタ構成情報取得
        /// </summary>
        /// <returns></returns>
        protected override VimApi.VirtualMachineConfigInfo GetMasterConfigInfo()
        {
            // スナップショットで取った情報を利用(VMware固有)
            return masterSnapshotConfig;
        }
        /// <summary>
        /// データストアを検索
        /// </summary>
        /// <param name="dstCR">コピー先コンピュータリソース</param>
        protected override void FindDatastore(ComputeResource dstCR)
        {
            // Looks up a datastore with the requested name on the destination compute resource and
            // host, and stores the match in ds for the base copy. If nothing matches, the
            // operation fails with DatastoreNotFound.
            ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(dstCR, dstHost, datastore.Name);
            if (ds == null)
            {
                throw new OperationException(string.Format(Resource.DatastoreNotFound, datastore.Name));
            }
        }
        /// <summary>
        /// ロック文字列取得
        /// </summary>
        /// <returns>ロック文字列</returns>
        protected override string GetLockString()
        {
            // The base class's lock is keyed on the source VM's identifier.
            return sourceVM.Identifier.ToString();
        }
        /// <summary>
        /// コピー対象ディスクリスト取得
        /// </summary>
        /// <returns>コピー対象ディスクリスト</returns>
        protected override VimApi.VirtualDevice[] GetCopySrcDevices()
        {
            // Returns every device in the captured template configuration, not only disks.
            return masterSnapshotConfig.hardware.device;
        } 
        /// <summary>
        /// 管理状態を区別するプロパティ
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            // Copied machines are recorded as approved with no subtype.
            get { return ManagedStatus.Approved; }
        }
        /// <summary>
        /// サブタイプを区別するプロパティ
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.None; }
        }
    }
}
