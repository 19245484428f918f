/*
 * Builds a job that disconnects one datastore, a disk partition, from a VM server machine. The
 * constructor stores the machine and partition IDs in ParameterList and keeps the unmount flag in
 * a field. GetActionOrder validates both records in one transaction, refuses the request while any
 * machine or disk-cloning scenario still depends on the partition, and returns a single
 * DeleteDatastore order. GetResult returns the job ID or, for synchronous calls, rethrows the
 * first frame's exception, and getDatastoreLogString builds the description suffix.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
    using Machine = ZenvoNor.Model.Machine;
    using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;
    /// <summary>
    /// データストア接続解除.
    /// 本クラスは、UniversalConnectorサーバが受け付けたデータストア接続解除処理を行います.
    /// </summary>
    internal class DisconnectDatastore : JobOperation<String>
    {
        // パラメータキー：operationContractのメンバのnameを定義します.
        /// <summary>
        /// マシン識別子のキー
        /// </summary>
        private const string machineIdParamKey = "machineId";
        /// <summary>
        /// ディスク区画識別子(データストア識別子)のキー
        /// </summary>
        private const string logicalDiskIdParamKey = "diskPartitionId";

        /// <summary>
        /// Passed unchanged to the delete order; it is not placed in ParameterList, so only this
        /// field carries it.
        /// </summary>
        private bool enableUnmount;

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
        /// <param name="vmsMachineId">ストレージ管理対象VMサーバマシン識別子</param>
        /// <param name="diskPartitionId">ディスク区画識別子</param>
        /// <param name="enableUnmount">アンマウントを有効にするかどうか</param>
        public DisconnectDatastore(Guid vmsMachineId, Guid diskPartitionId, bool enableUnmount)
        {
            this.ParameterList[machineIdParamKey] = vmsMachineId;
            this.ParameterList[logicalDiskIdParamKey] = diskPartitionId;
            this.enableUnmount = enableUnmount;
        }

        /// <summary>
        /// アクションオーダー.
        /// </summary>
        /// <returns>アクションオーダー配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // 返却用リスト
            var actions = new List<ActionOrder>();

            // パラメータを取り出す
            Guid vmsMachineId = (Guid)this.ParameterList[machineIdParamKey];
            Guid diskPartitionId = (Guid)this.ParameterList[logicalDiskIdParamKey];

            using (var session = Cmdb.Default.GetTransaction())
            {
                DiskPartitionDao diskPartitionDao = session.GetDao<DiskPartitionDao>();
                MachineDao machineDao = session.GetDao<MachineDao>();
                ScenarioDao scenarioDao = session.GetDao<ScenarioDao>();

                // VMサーバ実行マシンを取得
                Machine machine = machineDao.Read(vmsMachineId);
                if (machine == null)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageVMServerNotFound));
                }
                // The machine type is a bit set; all UsedVMServer bits must be present, and a
                // machine with additional flags still passes.
                if ((machine.Type & MachineType.UsedVMServer) != MachineType.UsedVMServer)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, machine.Name));
                }

                // ディスク区画(VMFS)を取得
                DiskPartition sourcePartition = diskPartitionDao.Read(diskPartitionId);
                if (sourcePartition == null)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageVMFSNotFound));
                }

                // ディスク区画(VMFS)へ接続するサーバのチェック
                foreach (Machine childNode in machineDao.Enumerate(sourcePartition, DiskType.NONE /*全て*/))
                {
                    // メッセージは不正状態を忠実に表すため「ローカルディスク又はVMファイルが作成済みです。」で良いと思います。
                    throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionIsChildNode, sourcePartition.Name));
                }

                // ディスク区画(VMFS)へ展開するディスクのチェック
                foreach (Model.Scenario childNode in scenarioDao.Enumerate(sourcePartition, ScenarioType.DISK_DEVICE_CLONING))
                {
                    // メッセージは不正状態を忠実に表すため「ローカルディスク又はVMファイルが作成済みです。」で良いと思います。
                    throw new ArgumentException(string.Format(Culture, Resource.ExecuteExceptionIsChildNode, sourcePartition.Name));
                }

                // ディスク区画(VMFS)の接続解除オーダを1つ作成する
                int order = 0;
                // Reaching this point means no machine of any disk type and no disk-cloning
                // scenario uses the partition, because each loop above throws on its first
                // element. Only then is the single order built, carrying the unmount flag as
                // given.
                ActionOrder unmountActionOrder = ActionOrder.DeleteDatastoreOrder(Guid.Empty,   // Guid.Empty=>常に「新しいジョブ」に登録
                                                                                  order,        // 実行順番
                                                                                  machine,      // 接続解除するマシン
                                                                                  sourcePartition,   // 接続解除するディスク区画
                                                                                  enableUnmount);
                // The description gains "(server - partition(volume))", with "---" when no storage
                // volume backs the datastore.
                unmountActionOrder.Description += getDatastoreLogString(session,
                                                                      machine.Name,
                                                                      sourcePartition);
                unmountActionOrder.Condition = PolicyActionCondition.POLICY.ToString();
                actions.Add(unmountActionOrder);
            }

            // A one-element array whenever no exception was thrown above.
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
                // Only the first frame is checked; a synchronous caller gets its recorded
                // exception instead of the job ID.
                var ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }
            return job.JobId;
        }

        /// <summary>
        /// Formats the target as "(vmServer - datastore(volume))"; example: server "esx1",
        /// partition "ds01" backed by "Vol7" gives "(esx1 - ds01(Vol7))".
        /// </summary>
        private string getDatastoreLogString(Transaction session, string vmServerName, DiskPartition diskPartition)
        {            
            string dsvName = "---";

            DiskVolumeDao storageVolumeDao = session.GetDao<DiskVolumeDao>();
            // The volume is looked up by the partition's ID in the caller's transaction; a null
            // result keeps the placeholder.
            DiskVolume dsVol = storageVolumeDao.ReadOfStorageVolumeByDatastoreId(diskPartition.Identifier);
            if (dsVol != null)
            {
                dsvName = dsVol.Name;
            }

            return string.Format("({0} - {1}({2}))", vmServerName, diskPartition.Name, dsvName);
        }
    }
}
