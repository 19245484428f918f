/*
 * Checks the state of a managed machine in up to three stages, each implemented by a subclass:
 * manager reachability, OS status and storage. The constructor looks up the machine's host manager
 * in the CMDB and reads three diagnostic switches from the registry. WorkerImpl calls
 * InvestigateManagerStatus first and stops if the manager is unavailable. It then runs the OS and
 * storage stages only when targetType selects them, skips storage when the OS is not OK, and
 * writes each stage's outcome to the machine's hardware parts status. Every exit path of
 * WorkerImpl sets progress to 100.
 */
using System.Linq;

using CookComputing.XmlRpc;
using XenAPI;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// 管理対象の状態を調査するクラスです。
    /// </summary>
    public abstract class InvestigateMachineOperation : XenMachineOperation, IInvestigateMachine
    {
        /// <summary>
        /// Registry value names for the three diagnostic switches read in the constructor.
        /// </summary>
        private const string ONLY_SHAREDSTORAGE_DIAG = "OnlySharedStorageDiag";

        private const string CREATE_DISKSIZE_DIAG = "CreateDiskSizeDiag";

        private const string CREATE_DISKWAIT_DIAG = "CreateDiskWaitDiag";

        /// <summary>
        /// Filled by the subclass stages; WorkerImpl reads IsManagerAvailable from it right after
        /// InvestigateManagerStatus, so that stage must assign it.
        /// </summary>
        protected InvestigateResult result;

        /// <summary>
        /// 管理するマネージャ(HOST)
        /// </summary>
        private Manager vmServerManager;

        protected InvestigateTargetType targetType;

        /// <summary>
        /// 共有ストレージチェック設定． 0が無効、それ以外が有効．
        /// </summary>
        protected int onlySharedStorageDiag;

        /// <summary>
        /// 作成ディスクサイズチェック設定． 0が無効、それ以外が有効．
        /// </summary>
        protected int createDiskSizeDiag;

        /// <summary>
        /// 作成ディスクチェック時条件設定． 0が無効、それ以外が有効．
        /// </summary>
        protected int createDiskWaitDiag;

        public InvestigateResult Result
        {
            get
            {
                return this.result;
            }
        }

        protected Manager VmServerManager
        {
            get
            {
                return this.vmServerManager;
            }
        }

        protected bool IsCheckManager
        {
            get
            {
                // True when targetType holds every bit of All or holds the Manager bit; the OS and
                // storage checks below use the same test with their own bit.
                return (this.targetType & InvestigateTargetType.All) == InvestigateTargetType.All || (this.targetType & InvestigateTargetType.Manager) == InvestigateTargetType.Manager;
            }
        }

        protected bool IsCheckOsStatus
        {
            get
            {
                return (this.targetType & InvestigateTargetType.All) == InvestigateTargetType.All || (this.targetType & InvestigateTargetType.OsStatus) == InvestigateTargetType.OsStatus;
            }
        }

        protected bool IsCheckStorage
        {
            get
            {
                return (this.targetType & InvestigateTargetType.All) == InvestigateTargetType.All || (this.targetType & InvestigateTargetType.Storage) == InvestigateTargetType.Storage;
            }
        }

        public InvestigateMachineOperation(Manager manager, Machine vmServerMachine, InvestigateTargetType targetType, int timeout)
            : base(manager, vmServerMachine, timeout)
        {
            // 接続確立時に使用する
            this.vmServerManager = this.GetManager(vmServerMachine);

            this.targetType = targetType;

            // Missing registry values default to 1 (enabled) for the two switches and to 30 for
            // the wait setting; each value is cast to int.
            onlySharedStorageDiag = (int)XenOperation.registry.GetRegistryValue(ONLY_SHAREDSTORAGE_DIAG, 1);
            createDiskSizeDiag = (int)XenOperation.registry.GetRegistryValue(CREATE_DISKSIZE_DIAG, 1);
            createDiskWaitDiag = (int)XenOperation.registry.GetRegistryValue(CREATE_DISKWAIT_DIAG, 30);
        }

        protected override void WorkerImpl()
        {
            XenOperation.Trace.Log("called");

            // 認証
            this.InvestigateManagerStatus();
            if (!result.IsManagerAvailable)
            {
                base.ProgressPercentage = 100;
                XenOperation.Trace.Log("ok");
                return;
            }

            // OSの状態を取得する
            if (this.IsCheckOsStatus)
            {
                this.InvestigateOsStatus();

                // Stores the OS result as the OsResponse part status before the early return, so
                // it is recorded even when the OS is not OK.
                this.UpdateHardwarePartsStatus(this.result.OSStatusResult);

                // OSが正常でないと起動してないのでディスクチェックはスキップ
                if (this.result.OSStatusResult != ConnectionStatus.OK)
                {
                    base.ProgressPercentage = 100;
                    XenOperation.Trace.Log("ok");
                    return;
                }
            }

            // ディスクの状態を確認する
            if (this.IsCheckStorage)
            {
                this.InvestigateStorage();
                this.UpdateHardwarePartsStatus(this.result.DiskResult);
            }

            base.ProgressPercentage = 100;
            XenOperation.Trace.Log("ok");

        }

        private void UpdateHardwarePartsStatus(ConnectionStatus status)
        {
            // Converts the connection status to a parts status and stores it under OsResponse; the
            // DiskAccessStatus overload below stores its result under DiskAccess.
            DataAccessUtility.UpdateHardwarePartsStatus(Machine, HardwarePartsStatusName.OsResponse, DaoUtility.HardwarePartsStatusConvert(status));
        }

        private void UpdateHardwarePartsStatus(DiskAccessStatus status)
        {
            DataAccessUtility.UpdateHardwarePartsStatus(Machine, HardwarePartsStatusName.DiskAccess, DaoUtility.HardwarePartsStatusConvert(status));
        }

        protected abstract void InvestigateManagerStatus();

        protected abstract void InvestigateOsStatus();

        protected abstract void InvestigateStorage();

    }
}
