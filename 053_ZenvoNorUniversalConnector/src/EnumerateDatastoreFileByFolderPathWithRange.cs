/*
 * Returns a slice of a datastore folder's files, sorted by name, for a given manager and
 * datastore. InvokeImpl checks the range, reuses an array cached under the ticket value, or else
 * reads both records in a CMDB transaction, runs the datastore-files operation from
 * OperationFactory and caches its sorted result. Each failure along the way returns an empty list
 * instead of throwing: a missing record, a missing operation, an operation exception or an empty
 * listing. FilterDatastoreFIle then cuts the requested window out of the sorted array.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 指定フォルダに存在するファイル群を取得をします。
    /// </summary>
    [Obsolete]
    internal class EnumerateDatastoreFileByFolderPathWithRange : OperationContract<IEnumerable<DatastoreFile>> {

        private const string vmsManagerIdKey = "vmsManagerIdKey";
        private const string datastoreIdKey = "datastoreIdKey";

        private string folderPath;
        private int startIndex;
        private int maxCount;
        private int ticket;

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDatastoreFileByFolderPathWithRange(System.Guid managerId, System.Guid datastoreId, string path, int startIndex, int maxCount, int ticket) {
            ParameterList[vmsManagerIdKey] = managerId;
            ParameterList[datastoreIdKey] = datastoreId;
            this.folderPath = path;
            this.startIndex = startIndex;
            this.maxCount = maxCount;
            this.ticket = ticket;
        }

        protected override IEnumerable<DatastoreFile> InvokeImpl() {
            List<DatastoreFile> returnValue = new List<DatastoreFile>();
            // Rejects a negative start or a non-positive count up front, before touching the cache
            // or the database.
            if(startIndex < 0 || maxCount <= 0) {
                return returnValue;
            }
            DatastoreFile[] datastoreFiles = ObjectCache.Pool.Get<DatastoreFile[]>(ticket.ToString());
            if(datastoreFiles != null && datastoreFiles.Length != 0) {
                return FilterDatastoreFIle(datastoreFiles);
            }

            Manager vmsManager;
            DiskPartition datastore;

            using(Transaction session = Cmdb.Default.GetTransaction()) {
                ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                vmsManager = dao.Read((System.Guid)ParameterList[vmsManagerIdKey]);
                // Unlike the option-based variant, the manager id is required here; there is no
                // fallback search.
                if(vmsManager == null) {
                    Logger.DebugLogging(DLevel.DEBUG, "Manager is null");
                    return returnValue;
                }
                ConfigurationManagement.Dao.DiskPartition ddao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                datastore = ddao.Read((System.Guid)ParameterList[datastoreIdKey]);
                if(datastore == null) {
                    Logger.DebugLogging(DLevel.DEBUG, "Datastore is null");
                    return returnValue;
                }
            }
            var operation = OperationFactory.GetDatastoreFiles(vmsManager, datastore, folderPath);
            if(operation == null) {
                Logger.DebugLogging(DLevel.DEBUG, "operation == null");
                return returnValue;
            }
            operation.Invoke();
            // An operation exception is logged only as a fixed message, and the caller receives an
            // empty result.
            if(operation.Exception != null) {
                Logger.DebugLogging(DLevel.DEBUG, "operation.Exception");
                return returnValue;
            }
            if(operation.Files == null || operation.Files.Length == 0) {
                return returnValue;
            }
            // Sorts the operation's array in place by Name using string CompareTo, so the cached
            // copy is already ordered and cache hits need no second sort.
            Array.Sort(operation.Files, SortDatastoreFile);
            ObjectCache.Pool.Add<DatastoreFile[]>(ticket.ToString(), operation.Files, 60 * 3);
            return FilterDatastoreFIle(operation.Files);
        }

        private int SortDatastoreFile(DatastoreFile a, DatastoreFile b) {
            return a.Name.CompareTo(b.Name);
        }

        /// <summary>
        /// Copies a window into a new array. With 25 files, startIndex 20 and maxCount 10,
        /// diffCount shrinks to 5 and indices 20 to 24 are returned. With startIndex 25 or more,
        /// the result is empty.
        /// </summary>
        private IEnumerable<DatastoreFile> FilterDatastoreFIle(DatastoreFile[] datastoreFiles) {
            if(datastoreFiles == null) {
                return new DatastoreFile[] { };
            }
            if(datastoreFiles.Length <= startIndex) {
                return new DatastoreFile[] { };
            }
            int diffCount = maxCount;
            if(datastoreFiles.Length < (startIndex + maxCount)) {
                diffCount = datastoreFiles.Length - startIndex;
            }
            DatastoreFile[] files = new DatastoreFile[diffCount];
            Array.Copy(datastoreFiles, startIndex, files, 0, diffCount);
            return files;
        }
    }
}
