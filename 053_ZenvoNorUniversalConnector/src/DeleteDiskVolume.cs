/*
 * Builds a job that removes one or more disk volumes from a disk array. The constructor keeps the
 * array ID and the volume ID list both in ParameterList and in fields. GetActionOrder reads the
 * array and each volume in one transaction, refuses volumes still in use when strict mode is on,
 * and emits one unbind order per volume that still exists, numbered from zero in list order.
 * GetResult returns the job ID, or in synchronous mode rethrows the first action frame's
 * exception. getDiskVolumeLogString formats the array, pool, volume and size text appended to each
 * order's description.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
    using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    /// <summary>
    /// ディスクボリューム削除.
    /// 本クラスは、UniversalConnectorサーバが受け付けたディスクボリューム削除処理を行います.
    /// </summary>
    internal class DeleteDiskVolume : JobOperation<String>
    {
        // パラメータキー：operationContractのメンバのnameを定義します.
        /// <summary>
        /// ディスクアレイ識別子のキー
        /// </summary>
        private const string diskArrayIdParameKey = "diskArrayId";
        /// <summary>
        /// ディスクボリューム識別子リストのキー
        /// </summary>
        private const string diskVolumeIdParamKey = "diskVolumeIdList";

        /// <summary>
        /// ディスクアレイ識別子
        /// </summary>
        private Guid sourceDiskArrayId;

        /// <summary>
        /// ディスクボリューム識別子リスト
        /// </summary>
        private List<Guid> sourceDiskVolumeIdList;

        /// <summary>
        /// アクセス権限.2011/06/16 ストレージ管理者から一般ユーザに変更.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskArrayId">ディスクアレイ識別子</param>
        /// <param name="diskVolumeIdList">ディスクボリューム識別子リスト</param>
        public DeleteDiskVolume(Guid diskArrayId, List<Guid> diskVolumeIdList)
        {
            this.ParameterList[diskArrayIdParameKey] = diskArrayId;
            this.ParameterList[diskVolumeIdParamKey] = diskVolumeIdList;

            // GetActionOrder reads these fields rather than ParameterList.
            this.sourceDiskArrayId = diskArrayId;
            this.sourceDiskVolumeIdList = diskVolumeIdList;
        }

        /// <summary>
        /// アクションオーダー.
        /// </summary>
        /// <returns>アクションオーダー配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // 返却用リスト
            var actions = new List<ActionOrder>();

            using (var session = Cmdb.Default.GetTransaction())
            {
                // 各種Daoを取得
                var diskArrayDao = session.GetDao<DiskArrayDao>();
                var diskVolumeDao = session.GetDao<DiskVolumeDao>();
                var machineDao = session.GetDao<MachineDao>();
                var serverGroupDao = session.GetDao<ServerGroupDao>();
                var serverDefinitionDao = session.GetDao<ServerDefinitionDao>();

                // ディスクアレイを取得
                var diskArray = diskArrayDao.Read(this.sourceDiskArrayId);
                // A missing array aborts the whole request before any order is built.
                if (diskArray == null)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                }

                // Strict mode adds the usage checks below; without it, every volume that still
                // exists gets a delete order whether or not it is attached or registered.
                bool isStrictMode = ZenvoNor.Utility.IsStrictMode("Storage");
                Logger.DebugLogging(DLevel.INFO, "IsStrictMode = " + isStrictMode);

                // order counts only volumes that produce an order, so IDs that no longer resolve
                // leave no gap: IDs [v1, missing, v3] give orders 0 and 1.
                int order = 0;
                foreach (Guid newSourceDiskVolumeId in this.sourceDiskVolumeIdList)
                {
                    DiskVolume diskVolume = diskVolumeDao.Read(newSourceDiskVolumeId);
                    // IDs that no longer resolve to a volume are skipped instead of failing the
                    // request.
                    if (diskVolume != null)
                    {
                        // strictMode処理     
                        if (isStrictMode)
                        {
                            // VMサーバ接続チェック
                            List<Machine> machines = new List<Machine>(machineDao.Enumerate(diskVolume));
                            // Any machine still using the volume fails the whole request, so no
                            // orders are returned, even for earlier volumes in the list.
                            if (machines.Count > 0)
                            {
                                // ディスクボリュームは割り当て済みです
                                throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionAssignedDiskVolumeDelete, diskVolume.Name));
                            }

                            // サーバ群/サーバモデル/サーバ登録チェック（誤操作を防ぎたいのでチェックの有効/無効は持たせない）
                            bool isDiskVolumeOfHostErasable = false;
                            // The registry flag is re-read for every volume. A missing key, a
                            // missing value (default 0), or any read or conversion error leaves
                            // the flag false, which keeps the group and host checks on.
                            try
                            {
                                using (RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\Provider\Storage"))
                                {
                                    if (machineKey != null)
                                    {
                                        int isEnable = Convert.ToInt32(machineKey.GetValue(StorageUtility.IsDiskVolumeOfHostErasable, 0));
                                        // Any nonzero value turns the group and host registration
                                        // checks off; 0 keeps them on.
                                        isDiskVolumeOfHostErasable = (isEnable != 0) ? true : false;
                                    }
                                }
                            }
                            catch 
                            {
                                // アクセスできないときは無効として解釈する
                            }
                            Logger.DebugLogging(DLevel.INFO, StorageUtility.IsDiskVolumeOfHostErasable + " = " + isDiskVolumeOfHostErasable);

                            // A volume registered to a server group or model, or to a server
                            // definition, is refused unless the registry flag allows it.
                            if (!isDiskVolumeOfHostErasable)
                            {
                                List<ServerGroup> serverGroups = new List<ServerGroup>(serverGroupDao.Enumerate(diskVolume));
                                if (serverGroups.Count > 0)
                                {
                                    // ディスクボリュームはサーバ群/サーバモデル/サーバに登録されています
                                    throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionAddedDiskVolumeInGroupModelHostDelete, diskVolume.Name));
                                }
                                List<ServerDefinition> hosts = new List<ServerDefinition>(serverDefinitionDao.Enumerate(diskVolume));
                                if (hosts.Count > 0)
                                {
                                    // ディスクボリュームはサーバ群/サーバモデル/サーバに登録されています
                                    throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionAddedDiskVolumeInGroupModelHostDelete, diskVolume.Name));
                                }
                            }
                        }

                        // ディスクボリューム削除オーダを1つ作成.削除対象はディスクアレイと一つのディスクボリュームになります.
                        StorageProfile detachDiskVolume = new StorageProfile();
                        // The profile identifies the volume by array ID plus volume number and
                        // name, not by volume ID.
                        detachDiskVolume.TargetGuid = diskArray.Identifier;
                        detachDiskVolume.Number = diskVolume.Number;
                        detachDiskVolume.Name = diskVolume.Name;
                        ActionOrder desrtoyVolumeActionOrder = ActionOrder.UnbindDiskVolumeOrder(Guid.Empty,  // Guid.Empty=>常に新しいJobフレームに登録
                                                                                                 order,      // 実行順番
                                                                                                 detachDiskVolume);  // 割当解除対象ディスクボリューム情報
                        // The description gains a suffix such as "[DA1/Pool1] Vol1(10.00GB)" built
                        // by getDiskVolumeLogString.
                        desrtoyVolumeActionOrder.Description += getDiskVolumeLogString(session, diskArray, diskVolume);
                        // The condition is stored as the enum member's name string.
                        desrtoyVolumeActionOrder.Condition = PolicyActionCondition.POLICY.ToString();
                        actions.Add(desrtoyVolumeActionOrder);

                        order++;
                    }
                }
            }
            // An empty ID list, or a list whose IDs all no longer exist, yields an empty array.
            return actions.ToArray(); // アレイに変換して返す
        }

        /// <summary>
        /// ジョブ結果の取得.
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>返却値</returns>
        protected override String GetResult(Job job)
        {
            // 同期の場合、EXCEPTionがあれば例外を発生させる
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                // Only the first action frame is inspected; in synchronous mode its exception, if
                // any, is rethrown instead of returning the job ID, and exceptions in later frames
                // are not examined here.
                var ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }
            // Asynchronous callers, and synchronous callers whose first frame recorded no
            // exception, receive the job ID.
            return job.JobId;
        }

        /// <summary>
        /// ディスク名＋プール名＋ボリューム名＋容量 のフォーマットの文字列を返す
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="diskArray">DiskArray</param>
        /// <param name="diskVolume">DiskVolume</param>
        /// <returns>ログ用文字列</returns>
        private string getDiskVolumeLogString(Transaction session, DiskArray diskArray, DiskVolume diskVolume)
        {            
            // Stays empty when the volume has no pool, so the brackets then hold only the array
            // name.
            string poolNamePart = "";
            StoragePoolDao poolDao = session.GetDao<StoragePoolDao>();
            StoragePool dvPool = poolDao.ReadByDiskVolumeId(diskVolume.Identifier);
            if (dvPool != null)
            {
                // A pool with a null or empty name falls back to its PoolId; example: array "DA1",
                // empty pool name, PoolId "P0" gives "[DA1/P0] ...".
                poolNamePart = "/" + (string.IsNullOrEmpty(dvPool.Name) ? dvPool.PoolId : dvPool.Name);
            }
            // The size is converted by StorageUtility.ConvertVolumeSize and printed with two
            // decimals before "GB"; formatting uses the current culture, so the decimal separator
            // can vary.
            return string.Format("[{0}{1}] {2}({3}GB)", diskArray.Name, poolNamePart, diskVolume.Name, StorageUtility.ConvertVolumeSize(diskVolume.Size).ToString("F2"));
        }
    }
}
