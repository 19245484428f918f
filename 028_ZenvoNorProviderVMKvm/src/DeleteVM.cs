/*
 * Deletes a KVM virtual machine, optionally with its disks, and removes its CMDB records.
 * WorkerImpl looks up the domain, and with force set a failed lookup falls back to deleting only
 * the CMDB entry. Otherwise it checks the power state and takes the semaphore, the storage mutex
 * and the cancel lock in that order. It then sorts the machine's disk partitions into volumes to
 * detach, records to drop and parent volumes to delete. Finally it removes the domain, deletes the
 * parent volumes and calls UpdateCmdb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using DiskPartitionType = ZenvoNor.DiskType;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System.Threading;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// VM削除を行うオペレーションクラスです。
    /// </summary>
    public class DeleteVM : KvmMachineOperation, IDeleteVM
    {
        /// <summary>
        /// These are the key and fallback passed to KvmOperation.GetTimeout; the constructor
        /// multiplies the returned seconds by 1000, so the default of 300 gives 300000 ms.
        /// </summary>
        internal static readonly string KEY_TIMEOUT = "DeleteTimeout";
        internal static readonly int defaultTimeout = 300; /* sec */

        /// <summary>
        /// deleteVirtualDisk turns on disk cleanup in WorkerImpl; force lets a failed lookup delete
        /// only the CMDB record and allows a VM that is not powered off to be deleted.
        /// </summary>
        bool deleteVirtualDisk;
        bool force;

        /// <summary>
        /// Model.Machine VM 削除対象となるVM設定情報
        /// </summary>
        public Machine VM
        {
            get { return Machine; }
        }

        /// <summary>
        /// 仮想ディスク削除フラグ
        /// </summary>
        public bool DeleteVirtualDisk
        {
            get { return deleteVirtualDisk; }
        }

        public DeleteVM(
            Manager manager,
            Machine vm,
            bool deleteVirtualDisk,
            bool force)
            : base(manager, vm, KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)  // timeout [ms]
        {
            this.deleteVirtualDisk = deleteVirtualDisk;
            this.force = force;
        }

        protected override void WorkerImpl()
        {
            Debug.Log("Disk:{0} Force:{1}", deleteVirtualDisk, force);

            // VM検索

            try
            {
                SearchVM();
            }
            catch (LibvirtOperationException ex)
            {
                // Without force the lookup error propagates and nothing is deleted; with force the
                // VM is treated as gone and only its CMDB record is removed.
                if(!force)
                {
                    throw ex;
                }
                Debug.Log("VM not found. Deleting DB entry only. {0}", ex.Message);
                base.ProgressPercentage = 80;

                // cmdb更新
                CmdbUtility.DeleteVM(this.VM, NotifyMessage);

                return;
            }
            catch (OperationException ex)
            {
                if(!force)
                {
                    throw ex;
                }
                Debug.Log("VM not found. Skip delete. {0}", ex.Message);
                base.ProgressPercentage = 80;

                // cmdb更新
                CmdbUtility.DeleteVM(this.VM, NotifyMessage);

                // Both force fallbacks return before the semaphore and locks are taken.
                return;
            }
            base.ProgressPercentage = 10;

            // Only non-forced deletes require power Off; a forced delete of a running domain is
            // powered off further down, before DeleteForce.
            if (!force && Domain.PowerStatus != PowerStatus.Off)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_BAD_POWER_STATE, Domain.PowerStatus, PowerStatus.Off));
            }

            base.ProgressPercentage = 20;

            // The semaphore is acquired before the try block, so the finally block releases it
            // only after it was obtained, including when any later step throws.
            WaitForSemaphore();

            try
            {
                PreLock();
                // CancelLock is taken inside this storage mutex, so other code that holds both
                // locks must take them in the same order to avoid deadlock.
                lock (KvmMutex.Storage)
                {
                    PostLock();

                    Trace.Log("Lock DeleteVM start");

                    // ストレージ処理
                    base.ProgressPercentage = 30;

                    // ディスク削除フラグを設定したら
                    lock (base.CancelLock)
                    {
                        // 削除対象ファイル情報 及び DB更新情報の収集
                        List<DiskPartition> deletedisklist = new List<DiskPartition>();
                        // deletedisklist holds parent volumes to remove from the storage pool;
                        // dbupdatediskpartitionlist holds partitions whose records UpdateCmdb
                        // removes. When deleteVirtualDisk is false, both lists stay empty.
                        List<DiskPartition> dbupdatediskpartitionlist = new List<DiskPartition>();

                        if (deleteVirtualDisk)
                        {
                            // 登録されているディスク情報にもとづいて削除対応を考える
                            // 1: BackingStoreを持っているか
                            // 1-1:バックングストアはテンプレートからのコピーであり、かつ、シェアードファイルで無い場合 --> 親ファイルを削除
                            // 1-2:バックングストアが無い場合 かつ、シェアードファイルでない場合 --> のこり target file を削除
                            // 1-3:スナップショット情報がある場合
                            //       1-3-1: スナップショットが残っている場合は、 削除できない旨を応答する
                            //       1- ：スナップショットが無い場合は、preoperationへ移行する

                            bool executePreOperation = false;

                            // ファイルがシェアされているかどうかの判定を行う結果を保持する
                            Machine shareInfo = null;
                            foreach (DiskPartition d in DaoUtility.GetDiskPartitions(Machine))
                            {
                                // Partitions with both the AttachedToDriver and AttachedOnDemand
                                // bits set are skipped; partitions with only one of those bits, or
                                // neither, go through the checks below.
                                if (((int)d.FileSystem & ((int)(DiskPartitionType.AttachedToDriver | DiskPartitionType.AttachedOnDemand))) != ((int)(DiskPartitionType.AttachedToDriver | DiskPartitionType.AttachedOnDemand)))
                                {
									// パーティションの情報

                                    if (Domain.DiskList.Any(x => x.Path.Equals(d.Name)))
                                    {
										// ディスクの特定

                                        // スナップ情報とディスク情報が一致しているかどうかの判定作業

                                        if (IsShared(d, out shareInfo))
                                        {
                                            // A shared disk aborts the delete before the domain is
                                            // removed; volumes already disconnected for earlier
                                            // partitions in this loop stay disconnected.
                                            throw new OperationException(string.Format(Resources.MSG_DISK_SHARED, d.Name, shareInfo.Name));
                                        }
                                        else if (HasStorageProfileRelation(d.Name))
                                        {
                                            // 最新状態を得たドメインと、データベースにてディスク差分検索を行い、ディスク着脱を反映する
                                            // STORAGE_PROFILE_PARTITION
                                            Domain.DisconnectVolume(d.Name);
                                            // A disk tied to a storage profile is detached from
                                            // the domain and kept out of both lists.
                                            executePreOperation = true;
                                        }
                                        else
                                        {
                                            // 仮想サーバからの離脱、及び、データベース上からディスク情報の削除を行う
                                            // テンプレート、及び、ストレージ機能に保管されていないディスクについては、VMと一緒に削除対象にする
                                            // テンプレート機能で作成されたディスクは管理対象外
                                            dbupdatediskpartitionlist.Add(d);
                                        }
                                    }
                                    else if (Domain.IsParentDisks(d.Name) &&
                                             !IsShared(d, out shareInfo) &&
                                             !DaoUtility.HasStorageProfileRelation(d.Name))
                                    {
										// 親ディスクの特定

                                        // テンプレート作成で作成されたコピー元の削除対象となる親が存在する場合
                                        // テンプレートと関係の無いディスクであれば、VM 削除後、親のディスクも削除(システム管理内容から削除)
                                        deletedisklist.Add(d);
                                        // A partition is queued here only when it is not attached
                                        // to the domain, is a parent disk of the domain, is not
                                        // shared and has no storage profile relation; its volume
                                        // is deleted after the domain.
                                        dbupdatediskpartitionlist.Add(d);
                                    }
                                }
                            }

                            // This refreshes the domain's disk info after any DisconnectVolume
                            // call, before the domain itself is deleted.
                            if (executePreOperation == true)
                            {
                                // 変更を反映する為に、DomainInfoをアップデートする。
                                Domain.Update(RequiredDomainInfo.Disk);
                            }
                        }
                        else
                        {
                            // When disks are kept, each attached disk path is only reported as
                            // disconnected, and no partition records are queued for removal.
                            foreach(LibvirtVDisk disk in Domain.DiskList)
                            {
                                NotifyMessage(EventHistoryLevel.Information, string.Format( Resources.MSG_DISCONNECT_DISK, Domain.Name, disk.Path));
                            }
                        }

                        // VM削除
                        if (Domain.PowerStatus != PowerStatus.Off)
                        {
                            Domain.PowerOff();
                        }
                        base.ProgressPercentage = 50;

                        Domain.DeleteForce(deleteVirtualDisk);

                        base.ProgressPercentage = 80;

                        Debug.Log("Deleted VM: {0}({1})", Machine.Uuid, Machine.Name);

                        // Parentのディスクを削除する
                        foreach (DiskPartition d in deletedisklist)
                        {
                            // Parent volumes are removed only after DeleteForce. A failure is
                            // logged as a warning rather than thrown, so the remaining volumes and
                            // the CMDB update still run.
                            try
                            {
                                // ストレージプールから削除
                                Connection.DeleteVolume(d.Name);

                                Debug.Log("Deleted parent disk({0}).", d.Name);
                            }
                            catch (Exception e)
                            {
                                Warning.Log("Failed to delete parent disk({0}). {1}", d.Name, e);
                            }
                        }

                        // cmdb更新
                        UpdateCmdb(dbupdatediskpartitionlist);

                        Trace.Log("Lock DeleteVM end");
                    }
                }
            }
            finally
            {
                ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Removes the partition records first and then the VM record; with an empty list, only the
        /// VM record is removed.
        /// </summary>
        private void UpdateCmdb(List<DiskPartition> disks)
        {
            // ストレージ削除
            DeleteFileFromCmdb(disks);

            CmdbUtility.DeleteVM(this.VM, NotifyMessage);
        }
    }
}
