/*
 * Moves a VM to a destination host in the same pool. A Running VM is live-migrated with
 * pool_migrate, a Halted or Suspended VM gets a cold migration that makes no XenAPI call, and any
 * other power state is rejected. Before moving, PreCheck requires the current host, if there is
 * one, and the destination to be live, and the VM's disks to allow moving. A static semaphore,
 * sized once from the registry in the static constructor, limits how many migrations in the
 * process run the move and affinity steps at the same time. The DB update by Collect happens after
 * the permit is released.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;
using System.Threading;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// マイグレーション実行クラス
    /// </summary>
    public class MigrateVM : XenVMMoveOperation, IMigrateVM
    {
        /// <summary>
        /// The longest wait for a migration permit, in milliseconds: 1800000 ms is 30 minutes.
        /// </summary>
        private const int semaphoreTimeout = 1800000;
        /// <summary>
        /// Permit count passed to the registry read as its fallback, and returned when that read
        /// throws.
        /// </summary>
        private const int maxParallelDefault = 5;
        private const string MIGRATE_PARALLEL = "MigrateMaxParallel";

        private static readonly string KEY_TIMEOUT = "MigrateTimeout";

        /// <summary>
        /// Created empty in the constructor and not filled anywhere in this class, so pool_migrate
        /// receives an empty options map.
        /// </summary>
        private Dictionary<string, string> migrateOptions;
        private bool withSuspend;

        /// <summary>
        /// Shared by every MigrateVM instance. Its initial count equals its maximum count, so no
        /// more than that many permits can exist.
        /// </summary>
        private static Semaphore semaphore = null;

        /// <summary>
        /// Suspend状態で退避をするかどうか
        /// </summary>
        public bool WithSuspend
        {
            get { return withSuspend; }
        }

        static MigrateVM()
        {
            //MIGRATE_PARALLELが設定されている場合、それを取得
            //されていない場合、デフォルト値(=5)を取得
            int defaultValueMigrateParallel = GetMaxParallelMigration(maxParallelDefault);
            // The limit is read once per process, so a later change to the registry value does not
            // resize this semaphore.
            semaphore = new Semaphore(defaultValueMigrateParallel, defaultValueMigrateParallel);
        }

        /// <summary>
        /// コンストラクタ
        /// 仮想マシン管理サーバとして利用するManagerとMachineの情報をセットする
        /// </summary>
        /// <param name="manager">vm管理サーバManager情報</param>
        /// <param name="vmMachine">対象vm情報</param>
        /// <param name="vmServerManager">vmサーバManager情報</param>
        /// <param name="vmServerMachine">vmサーバのMachine情報</param>
        /// <param name="withSuspend">Suspend状態で退避を行うかどうか</param>
        public MigrateVM(Manager manager, Machine vmMachine, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
            : base(manager, vmMachine, vmServerManager, vmServerMachine, GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
            this.migrateOptions = new Dictionary<string, string>();
            this.withSuspend = withSuspend;
        }

        /// <summary>
        /// マイグレーションを行う
        /// </summary>
        protected override void WorkerImpl()
        {
            Debug.Log(string.Format(START_LOG, OperationFactory.MigrateVMMethod, this.VM.Name));

            //初期値を設定
            ProgressPercentage = 0;

            // 1.VMサーバのセッションを取得
            GetSession();

            // 2.Factoryをインスタンス化
            GetFactory();

            // 10%進捗完了
            ProgressPercentage = PERCENTAGE_10;

            // 3.VM確認
            XenRef<XenAPI.VM> targetReference = this.PreCheck();

            Debug.Log(string.Format("Migrate from Host:[{0}] to Host:[{1}]",
                SelectHost().Name, VMServerMachine.Name));

            // 20%進捗完了
            ProgressPercentage = PERCENTAGE_20;

            DateTime dt = DateTime.Now;

            Debug.Log("semaphore wait -> start.");
            // If no permit arrives within 30 minutes, the migration ends with TimeoutException
            // before anything changes. No Release follows in that case, because no permit was
            // taken.
            if(!semaphore.WaitOne(semaphoreTimeout,false))
                {
                    throw new System.TimeoutException(Resources.XEN_SEMAPHORE_TIMEOUT);
                }
            Debug.Log("semaphore wait -> end.");

            try
            {
                // dt was taken before the wait, so ExtendTimeout receives the moment waiting for a
                // permit began.
                ExtendTimeout(dt);

                // 4.マイグレーションの実行
                MigrateOperation(targetReference);

                // 5.アフィニティを仮想マシンに設定する
                SetAffinity(targetReference, VMServerMachine);
            }
            finally
            {
                // The permit is returned even if the migration or SetAffinity throws, so a failed
                // migration does not permanently reduce the number of permits.
                semaphore.Release();
                Debug.Log("semaphore -> releace.");
            }

            // Collect runs outside the semaphore, so DB updates do not hold a migration permit.
            ProgressPercentage = PERCENTAGE_90;
            
            // 6.DBへデータを移動
            Collect();

            // 100%進捗
            ProgressPercentage = PERCENTAGE_100;

            Debug.Log(string.Format(END_LOG, OperationFactory.MigrateMethod, this.VM.Name));
        }

        /// <summary>
        /// Migrateの実行可否をチェック
        /// </summary>
        /// <returns></returns>
        private XenRef<XenAPI.VM> PreCheck()
        {
            Trace.Log("start.");

            // VM（通常VMが渡される）確認
            if (IsVM() == false)
            {
                throw new InvalidVMException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            XenRef<XenAPI.VM> reference = Factory.VM.GetReference(VM);
            XenAPI.VM vm = Factory.VM.GetApi(reference);

            // VM状態確認 HOST_OF_VMが使用可能であるか
            // (ただし、resident_onが空ならチェックが意味ないのでしない)ホストがLive確認
            XenRef<Host> residentOn = vm.resident_on;
            // A VM with an empty resident_on skips the source liveness check, and a VM whose
            // resident host is not live is rejected.
            if (XenApiUtility.IsNotEmptyReference(residentOn) && GetHostLiveState(residentOn) == false)
            {
                throw new InvalidVMException(Resources.HOST_NOT_LIVE);
            }

            // 移動先ホストの状態を確認
            XenRef<Host> hostRef = Factory.Host.GetReference(VMServerMachine);
            // 移動先ホストのLive状態を確認
            CheckHostLive(hostRef);

            // VMが使用しているVDIがフェールオーバー、マイグレーションを実行できるものか問い合わせる
            if (Factory.VM.CanMove(reference) == false)
            {
                // 実行できない場合
                throw new InvalidVMException(
                    string.Format(
                        Resources.XEN_LOG_HAS_NON_SHARED_DISK,
                        Machine.Name
                    )
                );
            }

            Trace.Log("end.");

            return reference;
        }

        /// <summary>
        /// マイグレーションオペレーションの実行
        /// </summary>
        /// <param name="targetReference">対象VMのリファレンス</param>
        private void MigrateOperation(XenRef<XenAPI.VM> targetReference)
        {
            Trace.Log("start.");

            // The power state selects the branch: Running is migrated hot, Halted or Suspended is
            // migrated cold, and any other state throws.
            vm_power_state powerState = GetPowerState(targetReference);

            // ホットマイグレーションが実行できるか確認
            if (CanHotMigrate(powerState))
            {
                // ホットマイグレーションを実行
                Debug.Log("Excuting HotMigrate.");
                // The destination reference and the VM record are fetched only on the hot path. If
                // the VM already resides on the destination, no migrate call is made and the
                // method returns without error.
                XenAPI.XenRef<XenAPI.Host> hostRef
                    = Factory.Host.GetReference(this.VMServerMachine);

                // マイグレーションを実行してよいか確認を行う
                XenAPI.VM vm = Factory.VM.GetApi(targetReference);
                // 移動先ホストと同じならばマイグレーションは行わない
                if (IsVMOnHost(hostRef, vm) == false)
                {
                    //マイグレーションを行う
                    CallApiMigrate(hostRef, targetReference);

                    //マイグレーション後チェック
                    CheckAfterMigrate(hostRef, vm);
                }
            }
            // コールドマイグレーションが実行できるか確認
            else if (CanColdeMigrate(powerState))
            {
                // The cold path changes nothing on the server. The host change is recorded
                // afterwards through SetAffinity and Collect in WorkerImpl.
                Debug.Log("Excuting ColdMigrate.");
                // コールドマイグレーション実行
                ColdMigrate(targetReference);
            }
            // 実行出来ない場合は、エラーをthrowする
            else
            {
                // The message lists On, Off and Suspend as the acceptable states, next to the
                // state actually found.
                throw new InvalidVMException(
                    string.Format(
                        Resources.VM_BAD_POWER_STATE,
                        "",
                        "On,Off,Suspend",
                        Mapper.GetPowerStatus(powerState).ToString()));
            }

            Trace.Log("end.");
        }

        /// <summary>
        /// ホストのライブ確認
        /// </summary>
        /// <param name="hostReference"></param>
        private void CheckHostLive(XenRef<Host> hostReference)
        {
            if (GetHostLiveState(hostReference) == false)
            {
                // 移動先ホストがLiveでない。
                throw new OperationException(
                    Resources.HOST_NOT_LIVE
                );
            }
        }

        /// <summary>
        /// コールドマイグレーションが可能か判定する 
        /// </summary>
        /// <param name="state">パワーステート</param>
        /// <returns>true 可能, false 不可</returns>
        private static bool CanColdeMigrate(vm_power_state state)
        {
            return state == vm_power_state.Halted
                || state == vm_power_state.Suspended;
        }

        /// <summary>
        /// ホットマイグレーションが可能か判定する 
        /// </summary>
        /// <param name="state">パワーステート</param>
        /// <returns>true 可能, false 不可</returns>
        private static bool CanHotMigrate(vm_power_state state)
        {
            return state == vm_power_state.Running;
        }

        /// <summary>
        /// APIを呼び出す
        /// </summary>
        /// <param name="hostReference">移転先ホストのリファレンス</param>
        /// <param name="targetReference">対象VMのリファレンス</param>
        private void CallApiMigrate(XenRef<Host> hostReference, XenRef<XenAPI.VM> targetReference)
        {
            Trace.Log("start.");

            // マイグレーション出来るかどうかをチェックする
            CheckOperationEnable(targetReference, vm_operations.pool_migrate);

            Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "async_pool_migrate", VM.Name));
            // The hard_shutdown-style permission check above ensures pool_migrate is currently
            // allowed, and WaitFor blocks until the migrate task ends.
            WaitFor(XenAPI.VM.async_pool_migrate(Session, targetReference, hostReference, this.migrateOptions));

            Trace.Log("end.");
        }

        /// <summary>
        /// マイグレーションが成功したかを判定するメソッド
        /// </summary>
        /// <param name="hostReference">変更先のホストのリファレンス</param>
        /// <param name="vm">対象のVM</param>
        private void CheckAfterMigrate(XenRef<Host> hostReference, XenAPI.VM vm)
        {
            // マイグレーションを行おうとした判定結果が正しいか、もしくはエラーが発生した場合は
            // 例外をスローする
            if (IsVMOnHost(hostReference, vm))
            {
                // ここには入らない。パワーステートがHaltedおよびSuspendのものに関してはcoldMigrate
                // Runningのものに関してはhotMigrateを行うから、XenAPIのcheckがこっそり挟まっている
                // 以上の理由により同じかどうかというチェックは必要ない。
                throw new OperationException(
                    string.Format(
                        Resources.VM_MIGRATE_FAILED,
                        "",
                        "",
                        "check failed"));
            }
        }

        private bool IsVMOnHost(XenRef<Host> hostReference, XenAPI.VM vm)
        {
            // Compares the opaque ref strings, so the hosts match only when both references are
            // textually identical.
            return hostReference.ServerOpaqueRef == vm.resident_on.ServerOpaqueRef;
        }

        /// <summary>
        /// コールドマイグレーションを行うメソッド
        /// コールドマイグレーションは単なるデータ更新に過ぎず、XenAPIの呼び出しは存在しない。
        /// </summary>
        /// <param name="targetReference">対象VMリファレンス</param>
        private void ColdMigrate(XenRef<XenAPI.VM> targetReference)
        {
            Debug.Log("start.");
            // この時点では特にすることなし。

            Debug.Log("end.");
        }


        /// <summary>
        /// レジストリから並列可能数を取得
        /// </summary>
        /// <param name="defaultValue">レジストリにパラメータがない時に返すDefault値</param>
        /// <returns>最大並列可能数を返します</returns>
        protected static int GetMaxParallelMigration(int defaultValue)
        {
            try
            {
                // The registry value is cast to int, so a value stored as another type throws and
                // is caught below.
                int retval = (int)registry.GetRegistryValue(
                            MIGRATE_PARALLEL,
                            defaultValue);

                // A positive value becomes the permit count, for example 3 gives 3 permits. Zero
                // or a negative value gives int.MaxValue, which removes any practical limit.
                if (retval > 0)
                {
                    return retval;
                }
                else
                {
                    return int.MaxValue;
                }

            }
            catch { }

            // Reached only when the read or the cast throws, so a broken setting falls back to the
            // caller's default, which is 5 from the static constructor.
            return defaultValue;
        }

    }
}
