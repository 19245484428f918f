/*
 * Deletes a storage management server and every disk array registered under it from the
 * configuration database, but refuses when any running server still has a disk volume on one of
 * those arrays. Worker holds the provider-wide lock NetAppProvider.OpeLockObj for the whole check
 * and delete, and does both inside one transaction that is committed only after all deletes.
 * Failures other than a thread abort are rethrown through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    ///  ストレージ管理サーバ削除クラス。
    /// </summary>
    internal class RemoveManager : NetAppOperationBase, IRemoveManager
    {
        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">登録要求を受けたストレージ管理サーバを示すオブジェクト。</param>
        public RemoveManager(Manager manager)
            : base(manager, false)
        {
        }

        /// <summary>
        ///  ストレージ管理サーバ削除処理として、プロバイダ情報を DB から削除を行います。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceRemoveManager, Resources.Start));

                // Taking the shared lock keeps this check-then-delete from interleaving with other
                // provider work that locks the same object.
                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(">>>> Get the lock, and began '{0}'.", this.Name));

                    //削除対象のディスクアレイに関するサーバを跨ってディスク情報が
                    //登録されていないか確認し、登録されている場合は削除NGとする
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray dDiskArray = transaction.GetDao<Dao.DiskArray>();
                        Dao.DiskVolumeDetail dDiskVolDetail = transaction.GetDao<Dao.DiskVolumeDetail>();
                        Dao.ServerDefinition dServerDefinition = transaction.GetDao<Dao.ServerDefinition>();

                        IEnumerable<DiskArray> diskArrayEnum = dDiskArray.Enumerate(Manager);

                        // Collects the identifiers of this manager's disk arrays so each volume
                        // check is a set lookup; for example arrays A and B give {A, B}, and a
                        // volume whose DiskArrayId is B blocks removal.
                        HashSet<System.Guid> HashSet = new HashSet<System.Guid>();
                        foreach (DiskArray diskArrayInfo in diskArrayEnum)
                        {
                            HashSet.Add(diskArrayInfo.Identifier);
                        }
                        // With no arrays under this manager no volume can refer to one, so the
                        // server and volume scan is skipped.
                        if (HashSet.Count > 0)
                        {
                            foreach (ServerDefinition serverInfo in dServerDefinition.EnumerateRunning())
                            {
                                foreach (DiskVolume diskVolInfo in dDiskVolDetail.EnumerateAll(serverInfo))
                                {
                                    if (HashSet.Contains(diskVolInfo.DiskArrayId) == true)
                                    {
                                        NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), DLevel.ERROR, Resources.ErrorCooperating);
                                        // Throwing here leaves the using block before Commit, so
                                        // none of the deletes below are issued; the exception
                                        // reaches the outer catch and goes through ParseException.
                                        throw new OperationException(Resources.ErrorCooperating);
                                    }
                                }
                            }
                        }

                        //Managerに対応した情報をすべて削除する
                        foreach (DiskArray T_diskArray in diskArrayEnum)
                        {
                            // diskArrayEnum is enumerated a second time here, deleting each array
                            // before the manager row itself is deleted.
                            dDiskArray.Delete(T_diskArray);
                        }

                        transaction.GetDao<Dao.Manager>().Delete(Manager);
                        transaction.Commit();
                    }
                }

                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceRemoveManager, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.DEFAULT, String.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
