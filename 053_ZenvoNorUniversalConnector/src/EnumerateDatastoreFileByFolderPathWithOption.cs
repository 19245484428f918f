/*
 * Returns a page of files from a datastore folder, filtered by type and size and sorted by a
 * chosen property, with folders kept in a separate block before or after the files. The
 * constructor writes defaults into the given search option. InvokeImpl first looks for an
 * unfiltered listing cached under the ticket value. On a miss it resolves the datastore and a
 * manager within a CMDB transaction, fetches the listing through StorageUtility and caches it.
 * FilterDatastoreFile then splits, filters, sorts and pages the listing on each call, so calls
 * sharing a ticket can page or re-sort one fetched listing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {

    internal class EnumerateDatastoreFileByFolderPathWithOption : OperationContract<IEnumerable<DatastoreFile>> {

        private const string datastoreIdKey = "datastoreIdKey";

        /// <summary>
        /// Holds a compiled getter for each public DatastoreFile property, keyed by the lower-cased
        /// property name and shared by all instances. The static constructor builds it once, and
        /// afterwards it is only read.
        /// </summary>
        private static ConcurrentDictionary<string, Func<DatastoreFile, object>> sortKeyList = new ConcurrentDictionary<string, Func<DatastoreFile, object>>();

        private string folderPath;

        private FileSearchOption option;

        private int ticket;

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        static EnumerateDatastoreFileByFolderPathWithOption() {
            CreateSoryKeyList();
        }

        /// <summary>
        /// For each property, builds target =&gt; (object)target.Property as an expression tree and
        /// compiles it, so SortKey can pick a sort column by name at run time without reflecting on
        /// each item. The conversion to object boxes value types, which lets one delegate type
        /// serve every property. If two names differ only in case, TryAdd keeps the first.
        /// </summary>
        private static void CreateSoryKeyList() {
            Type type = typeof(DatastoreFile);
            foreach(PropertyInfo property in type.GetProperties()) {
                var paramExp = Expression.Parameter(type, "target");
                Expression<Func<DatastoreFile, object>> lambda = Expression.Lambda<Func<DatastoreFile, object>>(Expression.Convert(Expression.Property(paramExp, property.Name), typeof(object)), paramExp);
                sortKeyList.TryAdd(property.Name.ToLower(), lambda.Compile());
            }
        }

        /// <summary>
        /// Guid.Empty means no manager was given; InvokeImpl then looks for one through the
        /// machines that use the datastore.
        /// </summary>
        private System.Guid vmServerManagerId = System.Guid.Empty;

        /// <summary>
        /// The option object passed in is changed in place, so the caller sees the defaults
        /// afterwards. The defaults are a range starting at 0 with 10000 items, ascending order,
        /// sort key Name, no file types, and a size threshold of 0 treated as a minimum, which
        /// admits every file of non-negative size.
        /// </summary>
        public EnumerateDatastoreFileByFolderPathWithOption(System.Guid managerId, System.Guid datastoreId, string path, FileSearchOption option, int ticket) {
            ParameterList[datastoreIdKey] = datastoreId;
            vmServerManagerId = managerId;
            folderPath = path;
            this.option = option;
            this.ticket = ticket;
            if(this.option == null) {
                this.option = new FileSearchOption();
            }
            if(this.option.Range == null) {
                this.option.Range = new FileSearchOptionRange();
                this.option.Range.Start = 0;
                this.option.Range.Count = 10000;
            }
            if(this.option.Sort == null) {
                this.option.Sort = new FileSearchOptionSort();
                this.option.Sort.Order = "asc";
            }
            if(string.IsNullOrWhiteSpace(this.option.Sort.Key)) {
                this.option.Sort.Key = "Name";
            }
            if(this.option.Types == null) {
                this.option.Types = new DatastoreFileType[] { };
            }
            var array = new List<DatastoreFileType>(this.option.Types);
            array.RemoveAll(t => t == DatastoreFileType.Folder); // 常に File のみ取得
            this.option.Types = array.ToArray();
            if(this.option.Size == null) {
                this.option.Size = new FileSearchOptionSize();
                this.option.Size.Size = 0;
                this.option.Size.IsAbove = true;
            }
        }

        protected override IEnumerable<DatastoreFile> InvokeImpl() {
            List<DatastoreFile> returnValue = new List<DatastoreFile>();
            // A negative start or a non-positive count returns an empty list before any cache or
            // database access.
            if(option.Range.Start < 0 || option.Range.Count <= 0) {
                return returnValue;
            }

            var datastoreFiles = ObjectCache.Pool.Get<DatastoreFile[]>(ticket.ToString());
            // An empty cached array counts as a miss, so the listing is fetched again.
            if(datastoreFiles != null && datastoreFiles.Length != 0) {
                return FilterDatastoreFile(datastoreFiles).ToArray();
            }
            Manager manager = null;
            DiskPartition datastore = null;

            using(Transaction session = Cmdb.Default.GetTransaction()) {
                datastore = GetDatastore(session, (System.Guid)ParameterList[datastoreIdKey]);

                // An explicit manager id takes precedence. Only when it is empty or not found does
                // the lookup fall back to a manager found through the datastore.
                manager = GetVmServerManager(session, vmServerManagerId);
                if(manager == null) {
                    manager = GetVmServerManager(session, datastore);
                }

                if(manager == null) {
                    Logger.DebugLogging(DLevel.DEBUG, "Manager is null");
                    return returnValue;
                }

                if(datastore == null) {
                    Logger.DebugLogging(DLevel.DEBUG, "Datastore is null");
                    return returnValue;
                }

            }
            // The listing is fetched after the transaction is disposed, using the manager and
            // datastore records already read.
            datastoreFiles = StorageUtility.GetDatastoreFiles(manager, datastore, folderPath).ToArray();
            if(datastoreFiles.Length == 0) {
                return returnValue;
            }
            // Only non-empty listings are cached, and they are cached unfiltered, so a later call
            // with the same ticket applies its own option to the full set.
            ObjectCache.Pool.Add<DatastoreFile[]>(ticket.ToString(), datastoreFiles, 60 * 3);
            return FilterDatastoreFile(datastoreFiles).ToArray();
        }

        /// <summary>
        /// 指定されたデータストアの情報を取得します。
        /// </summary>
        private DiskPartition GetDatastore(Transaction session, Guid identifier) {
            var dao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();
            return dao.Read(identifier);
        }

        /// <summary>
        /// 指定されたVmServer管理プログラムの情報を取得します。
        /// </summary>
        private Manager GetVmServerManager(Transaction session, System.Guid identifier) {
            if(identifier == System.Guid.Empty) {
                return null;
            }
            var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            return dao.Read(identifier);
        }

        /// <summary>
        /// 指定されたデータストアの情報を取得する Manager を取得します。
        /// </summary>
        private Manager GetVmServerManager(Transaction session, DiskPartition datastore) {
            var machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            var managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            // Walks the machines listed for the datastore in DAO order and returns the first
            // manager that MachineUtility reports as connectable with its machine. Returns null
            // when none qualifies.
            foreach(ZenvoNor.Model.Machine datastoreUsingMachine in machineDao.Enumerate(datastore)) {
                var manager = managerDao.Find(datastoreUsingMachine);
                if(MachineUtility.IsConnectable(manager, datastoreUsingMachine)) {
                    Logger.DebugLogging(DLevel.DEBUG, string.Format("use {0}({1})", manager.HostName, manager.Identifier));
                    return manager;
                }
            }
            return null;
        }

        private IEnumerable<DatastoreFile> FilterDatastoreFile(DatastoreFile[] datastoreFiles) {
            if(datastoreFiles == null) {
                return new DatastoreFile[] { };
            }
            // Folders skip the type and size filters, which see only non-folder entries, and are
            // sorted as their own block.
            var directries = datastoreFiles.Where(t => t.Type == DatastoreFileType.Folder);
            var files = datastoreFiles.Where(t => t.Type != DatastoreFileType.Folder);

            IEnumerable<DatastoreFile> condFiles = null;
            // Any order other than exactly "desc", including "DESC", is treated as ascending, with
            // folders first. With "desc", the sorted files come first and the folders follow.
            if(option.Sort.Order != "desc") {
                condFiles = SortByOption(directries).Concat(SortByOption(FilterByOption(files)));
            } else {
                condFiles = SortByOption(FilterByOption(files)).Concat(SortByOption(directries));
            }

            // Paging applies to the combined sequence. For example, Start 20 and Count 10, with 3
            // folders and 40 matching files in ascending order, return the sorted files at
            // positions 17 to 26.
            return condFiles.Skip(option.Range.Start).Take(option.Range.Count);
        }

        private IEnumerable<DatastoreFile> FilterByOption(IEnumerable<DatastoreFile> models) {
            return models
                .Where(IsFilteredByType)
                .Where(IsFilteredBySize);
        }

        private IEnumerable<DatastoreFile> SortByOption(IEnumerable<DatastoreFile> models) {
            if(option.Sort.Order != "desc") {
                return models.OrderBy(SortKey);
            }
            return models.OrderByDescending(SortKey);
        }

        private bool IsFilteredByType(DatastoreFile file) {
            if(Array.Exists(option.Types, T => T == file.Type)) {
                return true;
            }
            return false;
        }

        private bool IsFilteredBySize(DatastoreFile file) {
            // With IsAbove true, files whose size is at least the threshold are kept; with IsAbove
            // false, files no larger than it are kept. With Size 100, a file of size 100 passes in
            // both modes, and one of size 101 passes only when IsAbove is true.
            return ((option.Size.IsAbove == true) && (option.Size.Size <= file.Size)) || ((option.Size.IsAbove == false) && (!(option.Size.Size < file.Size)));
        }

        private object SortKey(DatastoreFile file) {
            Func<DatastoreFile, object> lambda;
            // The key is matched case-insensitively against property names, so "size" and "SIZE"
            // both select Size. An unknown key falls back to sorting by Name.
            if(sortKeyList.TryGetValue(option.Sort.Key.ToLower(), out lambda)) {
                return lambda(file);
            }
            return file.Name;
        }
    }
}
