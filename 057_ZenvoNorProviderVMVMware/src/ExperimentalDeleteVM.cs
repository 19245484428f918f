/*
 * Deletes a VMware virtual machine and then removes its model record through CmdbUtility.DeleteVM.
 * WorkerImpl opens the connection and takes the VMwareMutex.Machine lock for the whole deletion.
 * Under that lock it reads the machine's shared partitions, finds the VM and picks a deletion
 * path: DeleteTaltanorLinkedVM unregisters the VM and deletes its files through the FileManager,
 * while DeleteNormalVM removes snapshots, detaches disks and destroys the VM. The connection,
 * targetVM and partitions fields are set by WorkerImpl and read by every helper, so the helpers
 * only work after WorkerImpl has set them.
 */
using System;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンを削除します。
    /// </summary>
    /// <remarks>
    /// この操作は、状態管理しません。
    /// </remarks>
    public class ExperimentalDeleteVM : EntityOperation, IDeleteVM
    {
        /// <summary>
        /// 削除する仮想マシン情報です。
        /// </summary>
        private ZenvoNor.Model.Machine vm;

        /// <summary>
        /// When true, DeleteNormalVM detaches only the disks that match shared partitions before
        /// Destroy. When false, it detaches every virtual disk.
        /// </summary>
        private bool deleteVirtualDisk;

        /// <summary>
        /// When true, a VM that cannot be found in VMware still has its record deleted, and a
        /// powered-on VM is powered off before deletion. When false, a failed lookup is rethrown.
        /// </summary>
        private bool force;

        /// <summary>
        /// Set by the lookup in WorkerImpl and replaced by DeleteNormalVM after snapshots are
        /// removed.
        /// </summary>
        private VirtualMachine targetVM;

        /// <summary>
        /// VMwareへの接続情報
        /// </summary>
        private Connection connection;

        /// <summary>
        /// Read once while the lock is held. Its length decides whether a linked source VM may be
        /// deleted, and its names choose the disks that RemoveSharedPartition detaches.
        /// </summary>
        private DiskPartition[] partitions;



        public ZenvoNor.Model.Machine VM { get { return this.vm; } }

        public bool DeleteVirtualDisk { get { return this.deleteVirtualDisk; } }


        /// <summary>
        /// プロバイダのインスタンスを作成し、指定された引数によって初期化を行います。
        /// </summary>
        /// <param name="manager">ターゲット</param>
        /// <param name="vm">削除する仮想マシン情報</param>
        /// <param name="deleteVirtualDisk">共有ディスクのみを切り離す場合は true、すべての仮想ディスクを切り離す場合は false</param>
        public ExperimentalDeleteVM(ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Machine vm, bool deleteVirtualDisk)
            : this(manager, vm, deleteVirtualDisk, false)
        {
        }

        /// <summary>
        /// プロバイダのインスタンスを作成し、指定された引数によって初期化を行います。
        /// </summary>
        /// <param name="manager">ターゲット</param>
        /// <param name="vm">削除する仮想マシン情報</param>
        /// <param name="deleteVirtualDisk">共有ディスクのみを切り離す場合は true、すべての仮想ディスクを切り離す場合は false</param>
        /// <param name="force">削除を強制実行する場合は true、それ以外の場合は false</param>
        public ExperimentalDeleteVM(ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Machine vm, bool deleteVirtualDisk, bool force)
            : base(manager, VMwareOperation.GetTimeout("Delete", 380))
        {
            // Only stores the arguments; nothing touches VMware until WorkerImpl runs.
            this.vm = vm;
            this.deleteVirtualDisk = deleteVirtualDisk;
            this.force = force;
        }

        /// <summary>
        /// 操作を開始します。
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + this.VM.Name);
            // Checks the manager's connection status before GetConnection is asked for a
            // connection.
            this.CheckManagerConnectionStatus();
            this.connection = base.GetConnection(base.Manager);
            base.ProgressPercentage = 5;

            // Taken before Monitor.Enter so that ExtendTimeout receives a time that includes any
            // wait for the lock.
            DateTime timer = DateTime.Now;
            // The ref overload of Monitor.Enter sets this only when the lock is really acquired,
            // so the finally block never exits a lock it does not hold.
            bool lockTaken = false;
            try
            {
                // この時点で、削除直後のバックアップに対応してしまう。
                Monitor.Enter(VMwareMutex.Machine, ref lockTaken);
                this.ExtendTimeout(timer);

                // パーティションの取得
                this.partitions = DbUtil.GetSharedPartitions(this.VM).ToArray();
                // Shared partitions are read after the lock is acquired, so the count logged here
                // is the one the later checks use.
                VMwareOperation.Trace.Log("Shared Partitions : " + this.partitions.Length);

                try
                {
                    // With force, a failed lookup does not stop the operation: the record is still
                    // deleted, progress is set to 100, and the method returns while the finally
                    // block releases the lock.
                    this.targetVM = FindVirtualMachine(this.connection, this.VM);
                }
                catch (OperationException ex)
                {
                    if (this.force == false)
                    {
                        throw;
                    }
                    VMwareOperation.Trace.Log(ex.Message);
                    CmdbUtility.DeleteVM(this.VM, base.NotifyMessage);
                    base.ProgressPercentage = 100;
                    VMwareOperation.Trace.Log("ok : " + this.VM.Name);
                    return;
                }
                // Reloads the VM's properties so that the linked checks and later PowerState tests
                // see current values.
                this.targetVM.RefreshAll();
                base.ProgressPercentage = 10;

                // A linked source VM is refused while any shared partition exists, and the message
                // names the first partition. With none, it is deleted like a normal VM.
                if (IsTaltanorLinkedSourceVM(this.VM, this.targetVM))
                {
                    // ベースVMは。Shared-PartitionがVDiskと紐づいていたら、削除させない
                    if (partitions.Length != 0)
                    {
                        throw new OperationException(string.Format(Resource.CannotDeleteLinkedScenario, this.VM.Name, partitions[0].Name));
                    }
                    this.DeleteNormalVM();
                }
                else if (IsTaltanorLinkedVM(this.VM, this.targetVM))
                {
                    this.DeleteTaltanorLinkedVM();
                }
                else
                {
                    this.DeleteNormalVM();
                }
                // The record is deleted only after the VMware deletion returns; an exception from
                // either path leaves the record in place.
                base.ProgressPercentage = 90;

                // オブジェクトの削除
                CmdbUtility.DeleteVM(this.VM, base.NotifyMessage);
            }
            finally
            {
                // Releases the lock on both success and exception paths.
                if (lockTaken == true)
                {
                    Monitor.Exit(VMwareMutex.Machine);
                }
            }
            // Not reached when an exception is thrown; the force path sets 100 itself before
            // returning.
            base.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + this.VM.Name);
        }

        /// <summary>
        /// リンク元ではないなにかを削除する。
        /// </summary>
        private void DeleteTaltanorLinkedVM()
        {
            VMwareOperation.Trace.Log("called TaltanorLinekdVM : " + this.VM.Name);

            // taltanor:linked-scenarioで使われている削除する、仮想マシンはリンク参照中を検知すると、削除させない。
            this.CheckNoActiveTask(this.targetVM);

            // 2.2 では、vm file path の変更がタスクにないのでサポートなし。
            if (this.connection.ValidateManagerVersion25Under(this.connection.ServiceContent.about))
            {
                // Deletion by file path is refused when ValidateManagerVersion25Under returns true
                // for the server's about information.
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, this.connection.ServiceContent.about.version));
            }


            // Both values are read before Unregister, because after that the VM is no longer in
            // the inventory. Elements 0 and 1 are passed to DeleteFile.
            string[] vmPath = this.targetVM.GetVmPathName();
            Datacenter datacenter = Datacenter.GetParentDatacenter(this.targetVM);

            if (datacenter == null)
            {
                throw new OperationException(string.Format(Resource.NotFoundDCManagedVM, this.VM.Name));
            }

            // 電源が入っている場合はオフにする
            if (force && this.targetVM.PowerState == VirtualMachinePowerState.poweredOn)
            {
                // Waits on the power-off task using ExpectedPowerOff as the completion check, then
                // refreshes so the state is current.
                this.WaitFor(this.targetVM.PowerOff(), x => this.ExpectedPowerOff(x));
                this.targetVM.RefreshAll();
            }

            // Unregistering removes the VM from the inventory but leaves its files, so they are
            // deleted explicitly with the FileManager task below.
            this.targetVM.Unregister();
            FileManagerUtils fm = new FileManagerUtils(new FileManager(this.connection, this.connection.ServiceContent.fileManager));
            Task task = fm.DeleteFile(vmPath[0], vmPath[1], datacenter);
            this.WaitFor(task);
        }

        /// <summary>
        /// なにかを削除する。
        /// </summary>
        private void DeleteNormalVM()
        {
            VMwareOperation.Trace.Log("called NormalVM : " + this.VM.Name);

            // スナップショットが取得されていたら、消す
            if (RegistryUtility.TryGetDword("u2Experimental", 0) != 0)
            {
                if (this.targetVM.IsSnapshoted && (this.partitions.Length != 0))
                {
                    throw new OperationException("Internal Delete Error.");
                }
            }

            if (this.targetVM.IsSnapshoted)
            {
                // Snapshot removal gets its own timeout from the DeleteSnapshot setting, with 180
                // as the default.
                this.ExtendTimeout(VMwareOperation.GetTimeout("DeleteSnapshot", 180));
                // VMwareはスナップショットを消去するだけだったら差分ディスクをリネームするけど、Destroyだったら問答無用でファイル消す。
                this.WaitFor(this.targetVM.RemoveAllSnapshots());
                // The VM is looked up again after snapshot removal so that the disk lists and
                // power state below come from the consolidated VM.
                this.targetVM = FindVirtualMachine(this.connection, this.VM);
                this.targetVM.RefreshAll();
            }

            // 電源が入っている場合はオフにする
            if (force && this.targetVM.PowerState == VirtualMachinePowerState.poweredOn)
            {
                this.WaitFor(this.targetVM.PowerOff(), x => this.ExpectedPowerOff(x));
                this.targetVM.RefreshAll();
            }

            if (this.deleteVirtualDisk)
            {
                this.RemoveSharedPartition(this.partitions);
            }
            else
            {
                this.RemoveAllVmdk();
            }

            // Checks that no task is running on the VM before Destroy. Disks detached above are no
            // longer attached when Destroy runs.
            this.CheckNoActiveTask(this.targetVM);
            this.WaitFor(this.targetVM.Destroy());
        }

        /// <summary>
        /// Does nothing for a null or empty array. If some disks match but their count differs from
        /// the partition count, the database is reported as inconsistent. For example, 2 partitions
        /// with 1 matching disk throws, while 0 matching disks detaches nothing and does not throw.
        /// All matched disks are removed in one task.
        /// </summary>
        private void RemoveSharedPartition(DiskPartition[] partitions)
        {
            if (partitions == null || partitions.Length == 0)
            {
                return ;
            }

            VirtualDisk[] disks = this.GetVmdk(targetVM, partitions);
            if (disks.Length != 0)
            {
                if (partitions.Length != disks.Length)
                {
                    throw new OperationException(string.Format(Resource.InvalidDB, targetVM.Name));
                }

                string msg;
                foreach (DiskPartition p in partitions)
                {
                    msg = string.Format(Resource.StartDisconnectVirtualDisk, this.targetVM.Name, p.Name);
                    base.NotifyMessage(EventHistoryLevel.INFO, msg);
                    VMwareOperation.Trace.Log(msg);
                }

                Task action = this.targetVM.RemoveDisk(disks);
                this.WaitFor(action);
                this.targetVM.RefreshAll();
            }
        }

        /// <summary>
        /// A disk is kept when it has file backing with a non-empty fileName that exactly equals
        /// the Name of a partition. Disks with other backing types are skipped.
        /// </summary>
        private VirtualDisk[] GetVmdk(VirtualMachine vm, DiskPartition[] partitions)
        {
            VirtualDisk[] disks = vm.GetVirtualDevices<VirtualDisk>();
            if (disks.Length == 0)
            {
                return disks;
            }

            return Array.FindAll<VirtualDisk>(disks, delegate(VirtualDisk vDisk)
            {
                if (vDisk.backing == null)
                {
                    return false;
                }

                VirtualDeviceFileBackingInfo fileBacking = vDisk.backing as VirtualDeviceFileBackingInfo;
                if (fileBacking == null || string.IsNullOrEmpty(fileBacking.fileName))
                {
                    return false;
                }

                foreach (DiskPartition partition in partitions)
                {
                    if (partition.Name == fileBacking.fileName)
                    {
                        return true;
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// Only disks with a device file name are reported, but every disk is passed to RemoveDisk.
        /// The disk list is then read again, and any disk still attached causes an exception, so
        /// Destroy is never reached with disks attached.
        /// </summary>
        private void RemoveAllVmdk()
        {
            VirtualDisk[] disks = this.targetVM.GetVirtualDevices<VirtualDisk>();
            if (disks.Length == 0)
            {
                return;
            }

            string fileName;
            string msg;
            foreach (VirtualDisk disk in disks)
            {
                fileName = VirtualDiskObject.GetDeviceFileName(disk);
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }
                msg = string.Format(Resource.StartDisconnectVirtualDisk, this.targetVM.Name, fileName);
                base.NotifyMessage(EventHistoryLevel.INFO, msg);
                VMwareOperation.Trace.Log(msg);
            }

            Task action = this.targetVM.RemoveDisk(disks);
            this.WaitFor(action);
            this.targetVM.RefreshAll();
            VirtualDisk[] vmdk = this.targetVM.GetVirtualDevices<VirtualDisk>();
            if (vmdk.Length != 0)
            {
                throw new OperationException(string.Format(Resource.ExistVirtualDisk, this.targetVM.Name));
            }
        }
    }
}
