using System;
using System.Reflection;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor {
    /// <summary>
    /// 管理対象（ストレージ管理サーバ）切り離し処理クラス: 稼働中の業務が SeldaTor のボリュームを使っていれば
    /// 切り離さず、使っていなければ配下のディスクアレイと管理サーバを CMDB から削除します。
    /// </summary>
    internal class RemoveManager : SeldaTorProviderBase, IRemoveManager {
        public RemoveManager(Manager manager) : base(manager, false) {
        }

        protected override void Worker() {
            try {
                SeldaTorProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Debug,
                    string.Format(Resources.TraceRemoveManager,Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction()) {
                    Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                    Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
                    Dao.DiskVolumeDetail diskVolumeDetailDao = transaction.GetDao<Dao.DiskVolumeDetail>();
                    Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
                    Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();

                    // ディスクアレイ情報を取得
                    IEnumerable<DiskArray> diskArrays = diskArrayDao.Enumerate(Manager);

                    // 稼働中の業務を取得
                    IEnumerable<Machine> machines = machineDao.EnumerateRunning();
                    foreach (Machine machine in machines) {
                        // 業務定義取得
                        ServerDefinition serverDefinition = serverDefinitionDao.Read(machine);
                        // ディスクボリューム情報を取得
                        IEnumerable<DiskVolumeDetail> dvds = diskVolumeDetailDao.EnumerateAll(serverDefinition);
                        foreach (DiskVolume dv in dvds) {
                            // ディスクアレイ情報を取得
                            DiskArray diskArray = diskArrayDao.Read(dv.DiskArrayId);
                            if (diskArray.Type.Equals(Resources.beldeRen)) {
                                SeldaTorProviderLog.DebugLog(
                                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.Trace,
                                        Resources.ErrorCooperating);
                                throw new OperationException(Resources.ErrorCooperating);
                            }
                        }
                    }

                    foreach (DiskArray da in diskArrays) {
                        diskArrayDao.Delete(da);
                    }

                    // 管理対象を削除
                    managerDao.Delete(Manager);

                    // トランザクションをコミットする
                    transaction.Commit();
                }

                SeldaTorProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Debug,
                    string.Format(Resources.TraceRemoveManager, Resources.End));
            } catch (Exception ee) {
                throw ParseException(Name, ee);
            }
        }
    }
}
