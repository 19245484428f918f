/*
 * Builds one delete order for each datastore file, all using the same manager, datastore and
 * folder path. GetActionOrder first checks that the manager exists and that the datastore
 * partition exists and is flagged FileSystem. It then numbers the orders 0, 1, 2 and so on in the
 * order the files are listed. An empty file list passes both checks and yields no orders.
 * GetResult rethrows frame 0's exception for a synchronous run and otherwise returns the job ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Manager = ZenvoNor.Model.Manager;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VMSManagerのジョブプロセスクラスです。
    /// </summary>
    internal class DeleteDatastoreFile : JobOperation<string>
    {
        /// <summary>
        /// Manatgerのパラメータキーです。
        /// </summary>
        private const string vmsManagerIdKey = "vmsManagerIdKey";
        /// <summary>
        /// データストアのパラメータキーです。
        /// </summary>
        private const string datastoreIdKey = "datastoreIdKey";
        /// <summary>
        /// データストアファイルのパラメータキーです。
        /// </summary>
        private const string datastoreFilesKey = "datastoreFilesKey";
        /// <summary>
        /// 削除対象のファイルのフォルダパスです。
        /// </summary>
        private string folderPath;
        /// <summary>
        /// 削除対象のデータストアファイルです。
        /// </summary>
        private IEnumerable<ZenvoNor.Model.DatastoreFile> datastoreFiles;


        /// <summary>
        /// 認可レベルを表すプロパティです。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteDatastoreFile(Guid managerId, Guid datastoreId , string path, IEnumerable<ZenvoNor.Model.DatastoreFile> files)
        {
            // The two IDs go into ParameterList, the files go into both ParameterList and the
            // field, and the folder path is kept only in the field.
            ParameterList[vmsManagerIdKey] = managerId;
            ParameterList[datastoreIdKey] = datastoreId;
            this.folderPath = path;
            ParameterList[datastoreFilesKey] = this.datastoreFiles = files;
        }

        /// <summary>
        /// アクションオーダーを取得します。
        /// </summary>
        /// <returns>アクションオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actionOrders = new List<ActionOrder>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                ZenvoNor.ConfigurationManagement.Dao.DiskPartition diskPartitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();
                
                // The manager ID is unboxed from ParameterList, so the constructor's Guid is what
                // is looked up.
                Manager manager = managerDao.Read((Guid)this.ParameterList[vmsManagerIdKey]);
                if (manager == null)
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Manager"));
                }
                DiskPartition datastore = diskPartitionDao.Read((Guid)this.ParameterList[datastoreIdKey]);
                // A partition without the FileSystem flag gets the same "not found" error as one
                // that does not exist.
                if ((datastore == null) || (datastore.Type.HasFlag(DiskType.FileSystem) == false))
                {
                    throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Datastore"));
                }
                
                
                int i = 0;

                // The file sequence is read from the field and enumerated here, inside the
                // transaction.
                foreach (var datastoreFile in datastoreFiles)
                {
                    ActionOrder actionOrder = ActionOrder.DeleteDatastoreFileOrder(System.Guid.Empty, i, manager, datastore, this.folderPath, datastoreFile);
                    actionOrders.Add(actionOrder);
                    // The index goes up once per file, so three files give orders 0, 1 and 2.
                    ++i;
                }
            }

            return actionOrders.ToArray();
        }

        /// <summary>
        /// ジョブの実行結果したジョブIDを取得します。
        /// </summary>
        /// <param name="job">ジョブ</param>
        /// <returns>ジョブID</returns>
        protected override string GetResult(Job job)
        {
            // 非同期はジョブIDで返却
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                // With several orders, only frame 0's exception is checked and rethrown.
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }
            return job.JobId;
        }

    }
}
