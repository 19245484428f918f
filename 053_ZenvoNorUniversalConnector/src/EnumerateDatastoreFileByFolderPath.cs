/*
 * Lists the files under a folder path on one datastore through a provider operation chosen for the
 * manager and partition. The constructor stores the manager and datastore IDs in ParameterList and
 * keeps the path in a field. InvokeImpl reads both records in a short transaction, closes it, and
 * only then calls the provider. A missing manager or datastore, no operation, a recorded operation
 * exception or a null file list each produce a debug log or a silent return with an empty list
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
    using Manager = ZenvoNor.Model.Manager;
    using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
    /// <summary>
    /// VMServer管轄下Datastore上のDatastoreFile一覧取得.
    /// </summary>
    internal class EnumerateDatastoreFileByFolderPath : OperationContract<IEnumerable<DatastoreFile>>
    {
        // パラメータキー：operationContractのメンバのnameを定義します.
        /// <summary>
        /// VMサーバマネージャ識別子のキー
        /// </summary>
        private const string vmsManagerIdKey = "vmsManagerIdKey";
        /// <summary>
        /// データストア識別子のキー
        /// </summary>
        private const string datastoreIdKey = "datastoreIdKey";

        // 非公開メンバ
        private string folderPath;

        /// <summary>
        /// アクセス権限。参照権限が必要。
        /// </summary>        
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="managerId">ストレージ管理対象VMサーバマシン識別子</param>
        /// <param name="datastoreId">データストア識別子のキー</param>
        /// <param name="path">ディレクトリパス</param>
        public EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string path)
        {
            this.ParameterList[vmsManagerIdKey] = managerId;
            this.ParameterList[datastoreIdKey] = datastoreId;
            // The path is passed unchanged to OperationFactory; it is not checked here.
            this.folderPath = path;
        }

        /// <summary>
        /// データストア割当情報詳細取得情報の列挙処理
        /// </summary>
        /// <returns>データストア割当情報詳細取得情報一覧</returns>
        protected override IEnumerable<DatastoreFile> InvokeImpl()
        {
            // 返却用一覧
            List<DatastoreFile> values = new List<DatastoreFile>();

            // 取り出し
            Manager manager = null;

            DiskPartition diskPartition = null;
            // The transaction covers only the two reads and is closed before the provider
            // operation runs.
            using (var session = Cmdb.Default.GetTransaction())
            {
                ManagerDao managerDao = session.GetDao<ManagerDao>();
                manager = managerDao.Read((Guid)this.ParameterList[vmsManagerIdKey]);
                if (manager == null)
                {
                    Logger.DebugLogging(DLevel.INFO, "Manager is null");
                    // Returns the empty list instead of throwing.
                    return values;
                }

                DiskPartitionDao diskPartitionDao = session.GetDao<DiskPartitionDao>();
                diskPartition = diskPartitionDao.Read((Guid)this.ParameterList[datastoreIdKey]);
                if (diskPartition == null)
                {
                    Logger.DebugLogging(DLevel.INFO, "Datastore is null");
                    return values;
                }
            }   // transaction

            // データストアからファイル一覧の取得
            IGetDatastoreFiles operation =
                OperationFactory.GetDatastoreFiles(manager, diskPartition, this.folderPath);
            // OperationFactory can return null for this manager and partition; that case also
            // returns the empty list.
            if (operation == null)
            {
                Logger.DebugLogging(DLevel.INFO, "operation == null");
                return values;
            }
            // Failure is read from the Exception property after Invoke; any recorded exception
            // discards the result.
            operation.Invoke();
            if (operation.Exception != null)
            {
                Logger.DebugLogging(DLevel.INFO, "operation.Exception");
                return values;
            }

            if (operation.Files == null)
            {
                return values;
            }

            // The provider's collection is returned as it is, not added to values.
            return operation.Files;
        }
    }
}
