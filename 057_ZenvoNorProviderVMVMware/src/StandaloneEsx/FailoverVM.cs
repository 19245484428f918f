/*
 * Fails a VM over from a host that has gone down by registering its existing .vmx file on the
 * destination host. It then sets affinity to that host and moves the VM's CMDB entry there.
 * WorkerImpl finds the source host from the CMDB and refuses when that host is still connected and
 * differs from the destination, or when it answers a liveness probe. If the live source is the
 * destination itself, only affinity is set. Registration across every FailoverVM in the process is
 * throttled by one static semaphore. CleanUpOperation tries to unregister the VM from the
 * destination after a failure and logs its own errors without throwing.
 */
using System.Threading;
using ZenvoNor.Provider.VM.VMware;
using Model = ZenvoNor.Model;
using VimApi;
using System;
using System.IO;


namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMフェイルオーバー
    /// </summary>
    public class FailoverVM : EntityOperation, IFailoverVM
    {
        /// <summary>
        /// 300 seconds, passed as the default to GetTimeout("Failover").
        /// </summary>
        private const int TIMEOUT = 60 * 5;                 // 5分
        /// <summary>
        /// 1800 seconds. The static constructor multiplies the configured value by 1000 to get
        /// milliseconds.
        /// </summary>
        private const int semaphoreDefaultTimeout = 60 * 30;    // 30分
        private const int maxParallelDefault = 5;
        private Model.Machine targetVm;                        // フェイルオーバー対象のVMのCMDB登録エンティティ
        private Model.Manager toEsx;                           // フェイルオーバー先のデータセンタのマネージャのCMDB登録エンティティ
        private Model.Machine toEsxMachine;                    // フェイルオーバー先のデータセンタのマシンのCMDB登録エンティティ

        private string defaultPassword;
        /// <summary>
        /// Stays null until the source host is found. CleanUpOperation uses that to skip rollback
        /// for earlier failures.
        /// </summary>
        private Model.Manager srcESX = null;

        /// <summary>
        /// 同時実行時の制限用
        /// </summary>
        private static Semaphore semaphore;
        
        /// <summary>
        /// セマフォのタイムアウト。デフォルト30分。
        /// </summary>
        private static int semaphoreTimeout;

        /// <summary>
        /// フェイルオーバー元や先のHostSystemなどが存在するマネージャへのコネクション
        /// </summary>
        private Connection toConn = null;

        /// <summary>
        /// Runs once per process. The initial and maximum counts are both maxParallel, so at most
        /// that many registrations run at once. The timeout in seconds becomes milliseconds; the
        /// default 1800 gives 1,800,000.
        /// </summary>
        static FailoverVM()
        {
            int maxParallel = VMwareOperation.GetMaxParallelFailover(maxParallelDefault);
            semaphore = new Semaphore(maxParallel, maxParallel);
            semaphoreTimeout = RegistryUtility.TryGetDword("FailoverSemaphoreTimeout", semaphoreDefaultTimeout) * 1000;
        }

        public Model.Machine VM { get { return targetVm; } }
        public Model.Manager VMServerManager { get { return toEsx; } }
        public Model.Machine VMServerMachine { get { return toEsxMachine; } }

        public FailoverVM(Model.Manager manager, Model.Machine vm, Model.Manager esx, Model.Machine esxMachine)
            : base(manager, VMwareOperation.GetTimeout("Failover", TIMEOUT))
        {
            this.targetVm = vm;
            this.toEsx = esx;
            this.toEsxMachine = esxMachine;            
            // Read once here and used for both destination connection attempts in WorkerImpl.
            defaultPassword = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        /// <summary>
        /// 実処理スタート
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : vm = " + this.VM.Name);
            VMwareOperation.Trace.Log("called : esx = " + this.VMServerMachine.Name);
            VMwareOperation.Trace.Log("called : Semaphore = " + semaphoreTimeout.ToString());
            CheckManagerConnectionStatus(VMServerManager);

            // VM登録場所取得
            var boardVMs = DbUtil.GetManagers(this.VM, ManagerType.VM);
            // Exactly one VM manager must hold the VM. Zero or several raise InvalidVMException.
            if (boardVMs.Count != 1)
            {
                throw new InvalidVMException(string.Format(Resource.VMServerNotFoundManageVM, this.VM.Name));
            }
            srcESX = boardVMs[0];
            string srcESXUri = VMwareOperation.BuildUrl(srcESX).ToString();

            // フェイルオーバー元が切断状態であることを確認する
            if (srcESX.ConnectionStatus == ConnectionStatus.available && this.VMServerManager.Identifier != srcESX.Identifier)
            {
                // This is reached only when the source still reports available and is not the
                // destination. A source that is also the destination passes on to the liveness
                // check.
                string errorMessage = string.Format(Resource.VMServerNotDisconnected, srcESXUri);
                VMwareOperation.Trace.Log(errorMessage);
                throw new OperationException(errorMessage);
            }

            // データセンターが違ったらフェイルオーバー不サポート
            var srcMachine = DbUtil.ReadMachine(srcESX.InstalledMachineId);
            CheckSameDatacenter(srcMachine, this.toEsxMachine);

            ProgressPercentage = 10;

            // A live source ends the operation here. If it is also the destination, only affinity
            // is set and nothing is registered or moved in the CMDB. Otherwise failover is refused
            // with FailoverSrcNotDown.
            if (HostSystem.IsAlive(srcESXUri)) // フェイルオーバー元ホストの生存確認
            {
                VMwareOperation.Trace.Log("Host is alive");
                if (this.VMServerManager.Identifier == srcESX.Identifier)
                {
                    toConn = TryGetConnection(VMServerManager, VMServerMachine, DEFAULT_USER, defaultPassword);
                                        
                    VirtualMachine failoverVM = FindVirtualMachine(toConn, this.VM);
                    // フェイルオーバー先ホストへのアフィニティを設定する
                    Task setVmsAffinityTask = failoverVM.SetVmsAffinity(VMServerMachine.Uuid.ToString());
                    if (setVmsAffinityTask != null)
                    {
                        WaitFor(setVmsAffinityTask);
                    }

                    ProgressPercentage = 100;
                    VMwareOperation.Trace.Log("ok same host : " + this.VM.Name);
                    return;
                }

                String message = string.Format(Resource.FailoverSrcNotDown, srcESXUri);
                throw new InvalidVMServerException(message);
            }

            ProgressPercentage = 20;
            try
            {
                // Connection failures are rethrown as InvalidVMServerException with the original
                // exception kept as the inner exception.
                toConn = TryGetConnection(VMServerManager, VMServerMachine, DEFAULT_USER, defaultPassword);
            }
            catch (Exception e)
            {
                throw new InvalidVMServerException(e.Message, e);
            }

            ProgressPercentage = 30;

            VirtualMachine vm = null;
            try
            {
                // If the destination already knows the VM, registration is skipped and the flow
                // goes straight to affinity. An OperationException from the lookup is taken to
                // mean it is not registered there.
                vm = FindVirtualMachine(toConn, this.VM);
            }
            catch (OperationException)
            {
                HostSystem[] hsts = HostSystem.FindAll(toConn);
                // The destination connection must expose exactly one host system.
                if (hsts == null || hsts.Length != 1)
                {
                    throw new InvalidVMServerException(string.Format(Resource.VMServerNotFoundWithName, VMServerMachine.Name));
                }
                HostSystem hst = hsts[0];
                string vmxPath = this.VM.Path;
                if (string.IsNullOrEmpty(vmxPath))
                {
                    throw new InvalidVMException(Resource.CanNotGetVMXPath);
                }

                // VMのConfigのDataStoreがESXiに認識されているかのチェック
                hst.HasConfigFileDatastore(vmxPath);

                // The first part of the split .vmx path names the datastore. NFS datastores are
                // rejected before anything is registered.
                var splitedVmxPath = SdkUtils.GetVmxPath(vmxPath);
                var targetDataStore = hst.GetDatastore(splitedVmxPath[0]);
                if (Datastore.IsNfsDatastore(targetDataStore))
                {
                    throw new InvalidVMException(string.Format(Resource.NotSupportedByNFS, this.VM.Name));
                }

                ProgressPercentage = 40;

                Folder dst = VMware.Datacenter.GetParentDatacenter(hst).GetVmRootFolder();
                ComputeResource cr = FindComputeResource(toConn, hst);
                cr.RefreshRootPool();
                // The VM is registered into the root resource pool of the compute resource that
                // holds the host, under the VM root folder of that host's datacenter.
                ResourcePool dstRp = new ResourcePool(toConn, cr.RootPool);	// Register VM

                // 同時実行数をセマフォで制限する
                DateTime startTime = DateTime.Now;
                // WaitOne takes the timeout in milliseconds and returns false on expiry, which
                // raises TimeoutException. Release sits in the finally block and runs only after a
                // successful WaitOne.
                if (!semaphore.WaitOne(semaphoreTimeout, false))
                {
                    VMwareOperation.Error.Log("Semaphore timeout.");                    
                    throw new TimeoutException(Resource.SemaphoreTimeout);
                }
                try
                {
                    ExtendTimeout(startTime);
                    Task regTask = dst.RegisterVM(dstRp, hst, vmxPath);
                    regTask = WaitForTask(regTask);
                    CheckTaskResult(regTask);
                    vm = regTask.GetVirtualMachineResult();
                }
                finally
                {
                    semaphore.Release();
                }

                ProgressPercentage = 50;
                // If the registered VM has no UUID, it is searched for again. If that search
                // fails, the just-registered VM is unregistered and AnotherEsxHasVm is reported.
                if (!vm.HasUuid)
                {
                    // UUID が取得できない場合は再検索する
                    try
                    {
                        vm = TryFindVirtualMachine(toConn, this.VM);
                    }
                    catch (OperationException)
                    {
                        // 登録したVMを登録解除し、失敗理由を通知する
                        vm.Unregister();
                      
                        throw new InvalidVMServerException(string.Format(Resource.AnotherEsxHasVm, this.VM.Name));
                    }
                }
            }

            ProgressPercentage = 80;
            // フェイルオーバー先ホストへのアフィニティを設定する
            Task task = vm.SetVmsAffinity(VMServerMachine.Uuid.ToString());
            if (task != null)
            {
                WaitFor(task);
            }

            ProgressPercentage = 90;
            // CMDB
            DateTime before = DateTime.Now;
            bool mlock = false;
            try
            {
                // The ref-bool form of Monitor.Enter sets mlock only once the lock is held, so
                // Exit in the finally block runs only when it was acquired. The CMDB then shows
                // the VM on the destination, powered off, with its OS unconfigured.
                Monitor.Enter(VMwareMutex.Machine, ref mlock);
                ExtendTimeout(before);
                CmdbUtility.MoveVM(targetVm, toEsx, ManagerType.VM);
                targetVm.PowerStatus = PowerStatus.off;
                targetVm.OperatingSystemStatus = OperatingSystemStatus.unconfigured;
                CmdbUtility.UpdateMachine(targetVm);
            }
            finally
            {
                if (mlock)
                {
                    Monitor.Exit(VMwareMutex.Machine);
                }
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + this.VM.Name);
        }

        /// <summary>
        /// フェイルオーバー異常終了した時の、ロールバック処理
        /// </summary>
        protected override void CleanUpOperation()
        {
            try
            {
                // Each early return marks a case with nothing to undo on the destination: no
                // source found yet, the same-host path, or no destination connection.
                if (srcESX == null)
                {
                    // VM登録場所取得前の失敗
                    return;
                }

                if (toEsx.Identifier == srcESX.Identifier)
                {
                    // 同じ場所で続行していた場合
                    return;
                }

                if (toConn == null)
                {
                    // 接続前の失敗
                    return;
                }

                VirtualMachine vm = null;
                // 接続状態を確認
                toConn.HealthCheck();

                // Failures here, including a failed health check or a VM that cannot be found,
                // fall into the catch below.
                vm = FindVirtualMachine(toConn, this.VM);
                vm.Unregister();
            }
            catch (Exception e)
            {
                // Rollback errors are only logged, so the original failure stays the one reported.
                String message = string.Format(Resource.RollbackFailed, e.Message);
                VMwareOperation.Trace.Log(message);
                // ロールバック失敗は記録のみ行い、元の失敗を報告する
            }
        }
    }
}
