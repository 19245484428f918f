/*
 * Releases an HBA from a disk controller in the configuration database inside one transaction.
 * Worker validates the part and controller, then refuses to proceed if a running machine that is
 * not rack-mounted still lists an HBA with the same address. Otherwise it removes the controller
 * link if one exists and deletes the HBA record. When deletion fails, it instead copies the
 * requested ManagedSubStatus onto each part found at that address whose status differs. The
 * constructor only stores the target part and controller that Worker later reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.Model;
using ConfMgr = ZenvoNor.ConfigurationManagement;
using Machines = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Storage
{
#region post drivver

    /// HBA解放処理を行う。

    internal class ReleaseHba :
        StorageProviderBase,
        IReleaseHba
    {
        private Parts parts;

        private DiskController diskController;

        public Parts Parts
        {
            get { return this.parts; }
        }

        public DiskController DiskController
        {
            get { return this.diskController; }
        }

        /// コンストラクタ

        /// <param name="parts">
        /// 対象のHBA
        /// </param>
        /// <param name="diskController">
        /// 対象のコントローラ
        /// </param>

        public ReleaseHba(
                    Parts parts,
                    DiskController diskController)
            : base(null, false)
        {
            this.parts = parts;
            this.diskController = diskController;
        }

        /// ワーカーインスタンスのメソッド

        /// 非公開メソッドのため、スレッドに処理されるメソッドを引数をとらない仕様
        /// とする。
        /// ※スレッドセーフであること。

        protected override void Worker()
        {
            try
            {
                //トレースデバッグログ開始
                StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                          DLevel.INFO,
                                          String.Format(Resources.TraceReleaseHba, Resources.Start));

                //configuration_Data取得
                using (ConfMgr.Transaction trans = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    // All three DAOs come from the same transaction, so their reads and changes
                    // share one commit at the end.
                    Machines.Parts pDao = trans.GetDao<Machines.Parts>();
                    Machines.DiskController dcDao = trans.GetDao<Machines.DiskController>();
                    Machines.Machine mchDao = trans.GetDao<Machines.Machine>();

                    //パラメータ確認
                    StorageProviderBase.PartsFormatCheck(this.diskController, this.parts, trans);

                    //HBA取り外し時はHBAの装着確認不要
                    //HBA取り外し時はStorageのパス確認不要
                    //HBA取り外し時はHBAの物理構成の正当性は確認不要

                    //連携制御対象ではないHBAが個体に接続されていないことを確認する
                    IEnumerable<Machine> machines = mchDao.EnumerateRunning();
                    // Only machines returned by EnumerateRunning are examined. A non-rack-mount
                    // machine listing an HBA with this address stops the release, while a
                    // rack-mount machine with the same address is passed over.
                    foreach (var machine in machines)
                    {
                        // ラック搭載型筐体はチェックしない
                        if ((machine.Type & MachineType.RackMount) == MachineType.RackMount)
                        {
                            continue;
                        }
                        // Only parts of type HBA on each machine are compared.
                        IEnumerable<Parts> pl = pDao.EnumerateGeneral(machine, PartsType.HBA);
                        foreach (var p in pl)
                        {
                            // Address equality is the only match test, so other HBAs on the same
                            // machine are ignored.
                            if ( ! this.parts.Address.Equals(p.Address))
                            {
                                //アドレスが等しくないなら処理しない
                                continue;
                            }
                            //回避処理
                            var notCooperationLog = string.Format(Resources.ErrorCooperating);
                            StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                                        DLevel.ERROR,
                                                        notCooperationLog);
                            // Throwing here happens before any Disconnect, delete or Commit, so
                            // nothing in this transaction is committed.
                            throw new OperationException(notCooperationLog);
                        }
                    }

                    //HBA解放（HBA取り外し）
                    if (IsDiskControllerRelation(this.diskController,
                                                 this.parts,
                                                 trans))
                    {
                        //コントローラHBAの関連付け解除
                        var ps = new PartsCollection();
                        ps.Add(this.parts);
                        // Disconnect takes a collection, so the single part is wrapped in one. It
                        // runs only when IsDiskControllerRelation finds an existing link; an
                        // already-unlinked HBA just gets a trace entry.
                        pDao.Disconnect(this.diskController, ps);
                        //トレースログ
                        StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                                    DLevel.INFO,
                                                    String.Format(Resources.TraceRemoveRelateHBA, this.parts.Address, this.diskController.Name));
                    }
                    else
                    {
                        //トレースログ
                        StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                                    DLevel.INFO,
                                                    String.Format(Resources.TraceAlreadyDisconnectedHBA, this.parts.Address, this.diskController.Name));
                    }

                    //HBA情報物理削除
                    //関連する可能性のあるHBAは全て削除する

                    bool result = pDao.TryDeleteHBA(this.parts);
                    // TryDeleteHBA reports failure by returning false instead of throwing, and
                    // that case takes the status-update path below.
                    if (result)
                    {
                        // 削除成功時のみ、ログ取得
                        StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.INFO,
                            string.Format("Deleted HBA({0}).", parts.Address));
                    }
                    else
                    {
                        // HBAが存在しない場合は、パーツの状態を更新しておく。
                        foreach (var p in pDao.Find(parts.Address))
                        {
                            // Parts already carrying the requested ManagedSubStatus are skipped,
                            // so Update runs only for records whose status actually changes.
                            if (p.ManagedSubStatus == parts.ManagedSubStatus)
                            {
                                continue;
                            }
                            p.ManagedSubStatus = parts.ManagedSubStatus;
                            pDao.Update(p);
                        }
                    }

                    // Commit is the last database step, so an exception from any earlier step
                    // leaves the using block without committing.
                    trans.Commit();

                    //トレースデバッグログ終了
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                              DLevel.INFO,
                                              String.Format(Resources.TraceReleaseHba, Resources.End));
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the OperationException thrown above, is passed
                // through ParseException with this worker's Name, and the result is thrown.
                throw ParseException(Name, ex);
            }
        }
    }

#endregion
}
