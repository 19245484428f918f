/*
 * Reports every VM-file-system datastore on one VM server machine as DatastoreDetail objects. The
 * constructor stores the machine ID in ParameterList. InvokeImpl checks, in one transaction, that
 * the machine exists and carries the UsedVMServer flags. It then wraps each qualifying disk
 * partition in a temporary DatastoreSetting named after the partition and converts it with the
 * StorageUtility helper that also converts stored settings.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using DatastoreSetting = ZenvoNor.Model.DatastoreSetting;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
using Machine = ZenvoNor.Model.Machine;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VMSマシンID指定データストア割当情報一括取得.
    /// 本クラスは、UniversalConnectorサーバが受け付けたVMSマシンID指定データストア割当情報一括取得処理を行います.
    /// </summary>
    internal class EnumerateDatastoreDetailByVMServerMachineId : OperationContract<List<DatastoreDetail>>
    {
        // パラメータキー：operationContractのメンバのnameを定義します.
        /// <summary>
        /// VMSマシンIDのキー
        /// </summary>
        private const string vmsMachineIdParamKey = "vmsMachineId";

        /// <summary>
        /// アクセス権限.参照
        /// </summary>        
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vmsMachineId">ストレージ管理対象VMサーバマシン識別子</param>
        public EnumerateDatastoreDetailByVMServerMachineId(Guid vmsMachineId)
        {
            this.ParameterList[vmsMachineIdParamKey] = vmsMachineId;
        }

        /// <summary>
        /// VMSマシンID指定データストア割当情報取得情報の列挙処理
        /// </summary>
        /// <returns>VMSマシンID指定データストア割当情報取得情報一覧</returns>
        protected override List<DatastoreDetail> InvokeImpl()
        {
            // パラメータを取り出す
            Guid machineId = (Guid)this.ParameterList[vmsMachineIdParamKey];

            // 返却用一覧
            var values = new List<DatastoreDetail>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Daoを取得
                MachineDao machineDao = session.GetDao<MachineDao>();
                DiskPartitionDao diskPatitionDao = session.GetDao<DiskPartitionDao>();

                // VMSマシンを取得
                Machine vms = machineDao.Read(machineId);
                if (vms == null)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // All UsedVMServer bits must be set; other type bits do not matter.
                if ((vms.Type & MachineType.UsedVMServer) != MachineType.UsedVMServer)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vms.Name));
                }

                // すべてのデータストアをとって等価と済ませる。
                foreach (DiskPartition diskPartition in diskPatitionDao.Enumerate(vms))
                {
                    // Partitions lacking any VMFileSystem bit are left out.
                    if ((diskPartition.Type & DiskType.VMFileSystem) == DiskType.VMFileSystem)
                    {
                        // 割当したDsVoを検索
                        DatastoreSetting setting = new DatastoreSetting();
                        // The setting is built in memory and not saved here; its only data are the
                        // partition and the partition's name.
                        setting.DiskPartition = diskPartition;
                        setting.Name = diskPartition.Name;
                        values.Add(StorageUtility.ConvertDatastoreDetail(session,setting));
                    }
                }
            }
            // Empty when the machine has no VMFS partitions.
            return values;
        }
    }
}
