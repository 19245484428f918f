/*
 * Moves a VM between two standalone ESX hosts by registering its existing vmx on the destination
 * and unregistering it on the source, without copying storage. WorkerImpl requires exactly one
 * managing ESX and connects to both hosts with the default user and an environment password. When
 * source and destination are the same host, it only sets affinity. Otherwise it registers the VM
 * under a resource pool matched by name, or under the root pool, then unregisters the source and
 * updates CMDB under a lock. Subclasses supply power hooks that run before registering, after
 * unregistering and on rollback. CleanUpOperation uses the fields set along the way to decide how
 * much to undo.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "VM", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
    public abstract class MigrationOperation : EntityOperation
    {
        /// <summary>timeout of this operation</summary>
        private const int TIMEOUT = 1800;

        /// <summary>Gets this operation's target machine.</summary>
        public Machine VM { get { return targetVM; } }
        private Machine targetVM;

        /// <summary>Gets this operation's new virtualization server.</summary>
        public Manager VMServerManager { get { return destEsx; } }
        private Manager destEsx;

        /// <summary>Gets this operation's new virtualization server machine(ESX host).</summary>
        public Machine VMServerMachine { get { return destEsxMachine; } }
        private Machine destEsxMachine;

        /// <summary>Gets this operation's new datastore. can null</summary>
        protected DiskPartition datastore;

        /// <summary>
        /// Used with DEFAULT_USER for both the source and destination connections.
        /// </summary>
        private string defaultPassword;

        /// <summary>
        /// srcESX, fromConn and toConn stay null until reached, and FailedUnregister is set only
        /// when unregistering the source throws. CleanUpOperation reads these to tell how far the
        /// move got.
        /// </summary>
        private Manager srcESX;
        private Connection fromConn;
        private Connection toConn;
        private bool FailedUnregister;

        /// <summary>Initializes a new instance of the MigrationOperation class.</summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        public MigrationOperation(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, int timeout) : base(manager, timeout)
        {
            targetVM = vm;
            destEsx = vmServerManager;
            destEsxMachine = vmServerMachine;
            this.datastore = datastore;
            defaultPassword = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, string.Empty);
        }

        /// <summary>Does operation logic.</summary>
        protected override void WorkerImpl()
        {
            var msg = VM.Name + " --> " + destEsxMachine.Name;
            VMwareOperation.Trace.Log("called : " + msg);
            CheckManagerConnectionStatus(destEsx);

            // 現在の管理関係にあるESXを取得する。
            var managers = DbUtil.GetManagers(VM, ManagerType.ESX);
            // Zero or several managing ESX hosts make the source ambiguous, so the move is
            // refused.
            if (managers.Count != 1)
            {
                throw new InvalidVMException(string.Format(Resource.VMServerNotFoundManageVM, VM.Name));
            }

            srcESX = managers[0];
            CheckManagerConnectionStatus(srcESX);

            ProgressPercentage = 10; // idle(10)

            try
            {
                // Source-side connection failures are reported as VM errors, while destination
                // failures become server errors.
                fromConn = TryGetConnection(srcESX, null, DEFAULT_USER, defaultPassword);
            }
            catch (Exception ex)
            {
                throw new InvalidVMException(ex.Message, ex);
            }

            var vm = FindVirtualMachine(fromConn, VM);

            ProgressPercentage = 20; // idle(20)

            // A given datastore must be found on the source host and already correspond to the VM,
            // because this path cannot move storage.
            if (datastore != null)
            {
                //同一ストレージ間の移動はできないので、別のストレージでないことをチェックする。
                var dest = Datastore.FindByName(fromConn, datastore.Name);
                if (dest == null)
                {
                    throw new OperationException(Resource.NotSupportStorageMigration);
                }
                dest.RefreshAll();
                if (!vm.CheckCorresponding(dest))
                {
                    throw new OperationException(Resource.NotSupportStorageMigration);
                }
            }

            // A move to the same host only sets affinity and returns at 100 percent.
            // CleanUpOperation also skips this case.
            if (VMServerManager.Identifier == srcESX.Identifier)
            {
                Task task = vm.SetVmsAffinity(VMServerMachine.Uuid.ToString());
                if (task != null) { WaitFor(task); }
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok same host : " + msg);
                return;
            }

            // ResourcePool
            vm.RefreshAll();
            CheckNoActiveTask(vm);
            // The VM's resource pool path is captured before the move so the same-named pool can
            // be found on the destination.
            var stack = vm.GetResourcePoolStack();

            try
            {
                toConn = TryGetConnection(VMServerManager, VMServerMachine, DEFAULT_USER, defaultPassword);
            }
            catch (Exception ex)
            {
                throw new InvalidVMServerException(ex.Message, ex);
            }

            ProgressPercentage = 30; // resource pool (30)

            // If the destination already sees the VM, registration is skipped and the found object
            // is used.
            VirtualMachine destination = null;
            try
            {
                // 移動先にすでにある？
                destination = FindVirtualMachine(toConn, VM);
            }
            catch (OperationException)
            {
                // progress 40% まで

                // create the virtualization information of datastore from vmx.
                var hosts = HostSystem.FindAll(toConn);
                // The destination connection must show exactly one host.
                if (hosts == null || hosts.Length != 1)
                {
                    throw new InvalidVMServerException(string.Format(Resource.VMServerNotFoundWithName, VMServerMachine.Name));
                }
                var host = hosts[0];

                var vmx = vm.ConfigFile;
                if (string.IsNullOrEmpty(vmx))
                {
                    throw new InvalidVMException(Resource.CanNotGetVMXPath);
                }

                // Registering the vmx in place requires the destination to reach every datastore
                // of the VM.
                if (!host.HasAllVmDatastores(vm))
                {
                    throw new OperationException(string.Format(Resource.VMSCanNotAccessVM, VMServerMachine.Name, vm.Name));
                }

                if (CheckMachineSubTypeIsMgmt(VM).Not())
                {
                    throw new OperationException(string.Format(Resource.NotSuportVm, targetVM.Name));
                }

                // The subclass's pre-move power step runs only on the path that registers a new
                // copy.
                PrePowerControll(vm);
                ProgressPercentage = 40; // pre power operation

                var dc = Datacenter.GetParentDatacenter(host);
                var vmRoot = dc.GetVmRootFolder();
                var cr = FindComputeResource(toConn, host);
                cr.RefreshRootPool();

                // get corresspond resource pool
                ResourcePool corresp = null;
                // Falls back to the destination's root pool when no pool matches the captured
                // path.
                try
                {
                    corresp = FindCorrespondByName(toConn, cr, stack);
                }
                catch (OperationException)
                {
                    corresp = new ResourcePool(toConn, cr.RootPool);
                }

                Task task = WaitForTask(vmRoot.RegisterVM(corresp, host, vmx));

                // A failed registration task stops the move before the source is unregistered.
                CheckTaskResult(task);

                // 登録
                destination = task.GetVirtualMachineResult();

                ProgressPercentage = 50; // 登録

                // Eventual Consistency 対応
                if (!destination.HasUuid)
                {
                    // A registered VM without a UUID is looked up again. If that also fails, the
                    // new registration is removed before throwing.
                    try
                    {
                        destination = TryFindVirtualMachine(toConn, VM);
                    }
                    catch (OperationException)
                    {
                        //登録できるのに Backing rarely is null ってどういうこっちゃ？？
                        destination.Unregister();
                        throw new OperationException(string.Format(Resource.AnotherEsxHasVm, VM.Name));
                    }
                }
            }

            ProgressPercentage = 70; // registered 

            //　ESXの登録を解除
            try
            {
                // A failed unregister sets FailedUnregister, which makes CleanUpOperation leave
                // both registrations as they are.
                vm.Unregister();
            }
            catch
            {
                FailedUnregister = true;
                throw;
            }

            ProgressPercentage = 80; // unregistered

            {
                // svmotion も refresh に失敗するのでしかたなく
                var task = destination.SetVmsAffinity(VMServerMachine.Uuid.ToString());
                // Affinity is set on the destination copy to the destination host's UUID.
                if (task != null) { WaitFor(task); }
            }

            // 移動先に対して特別な処理
            PostPowerControll(destination);
            ProgressPercentage = 90; // post power operation

            // #9004 対応
            var lastUpdateTime = DateTime.Now;
            // The lock is released only if Monitor.Enter actually took it. lastUpdateTime is taken
            // before the wait for the lock and passed to ExtendTimeout.
            var locked = false;
            try
            {
                System.Threading.Monitor.Enter(VMwareMutex.Machine, ref locked);
                ExtendTimeout(lastUpdateTime);
                // Moves the record to the new ESX, then copies the destination's power and guest
                // state into it.
                CmdbUtility.MoveVM(targetVM, VMServerManager, ManagerType.ESX);
                destination.RefreshAll();
                targetVM.PowerStatus = VMwareVirtualMachine.ConvertPS(destination.PowerState);
                targetVM.OperatingSystemStatus = VMwareVirtualMachine.ConvertOSS(
                                        destination.PowerState,
                                        destination.GuestState,
                                        destination.ToolsStatus);
                CmdbUtility.UpdateMachine(targetVM);
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(VMwareMutex.Machine);
                }
            }

            ProgressPercentage = 100; // end
            VMwareOperation.Trace.Log("ok : " + msg);
        }

        /// <summary>Rollback when error occured in this operation.</summary>
        protected override void CleanUpOperation()
        {
            // ESXの登録を解除できなかったら...ほっとこう。
            // VMの移動中にサーバのネットワーク切ったら...運が悪かったと思って諦めてもらおう。
            // 登録先を切った時も、管理ソフト上のVMを破棄してpingが通っていないことを確認してから。
            // その他、もう何されても20%だ。

            // なんかやっちゃった
            try
            {
                // Each guard returns when there is nothing safe to undo: the unregister failed,
                // the source was never resolved, the move was on the same host, or a connection
                // was never made.
                if (FailedUnregister)
                {
                    return;
                }

                if (srcESX == null)
                {
                    return;
                }

                if (destEsx.Identifier == srcESX.Identifier)
                {
                    return;
                }

                if (fromConn == null)
                {
                    return;
                }

                if (toConn == null)
                {
                    return;
                }

                fromConn.HealthCheck();
                toConn.HealthCheck();
                // The source VM must still be found; otherwise the exception falls to the outer
                // catch.
                var sourceVm = FindVirtualMachine(fromConn, VM);
                VirtualMachine rollbackVm = null;
                try
                {
                    rollbackVm = FindVirtualMachine(toConn, VM);
                }
                catch (OperationException)
                {
                    // The VM was never registered on the destination; nothing to remove there.
                }

                if (rollbackVm != null)
                {
                    // Removes the destination registration before running the subclass's rollback
                    // power step on the source.
                    rollbackVm.Unregister();
                }

                CleanUpPowerControll(sourceVm);
            }
            catch (Exception ex)
            {
                // Rollback failures are only logged, so the exception that caused the rollback is
                // the one reported.
                var msg = string.Format(Resource.RollbackFailed, ex.Message);
                VMwareOperation.Trace.Log(msg);
            }
        }

        /// <summary>transfer前に、移動元で行う作業</summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Reviewed. vm is not null here")]
        protected abstract void PrePowerControll(VirtualMachine vm);

        /// <summary>transfer後に、移動先で行う作業</summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Reviewed. vm is not null here")]
        protected abstract void PostPowerControll(VirtualMachine vm);

        /// <summary>移動に失敗したときに、移動元で行う作業</summary>
        protected abstract void CleanUpPowerControll(VirtualMachine vm);
    }
}
