/*
 * Lists the files and folders shown for one folder on a Hyper-V datastore and stores them in
 * Files. WorkerImpl resolves the folder to a full path on the VM server and collects the files
 * whose extensions are on a registry-configurable list. It then adds either the folder's direct
 * subdirectories or, at the system drive root, only a set of known Hyper-V and ISO directories.
 * Paths starting with a double backslash are read through HyperVUtility and System.IO, and other
 * paths through the WMI-backed scope. Before the array is stored, the list is reconciled with the
 * CMDB records for that folder: stale records are dropped and their virtual disk type is copied
 * onto matching entries.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// ディレクトリ配下に格納されているファイルの一覧取得ビジネスロジッククラス
    /// </summary>
    class GetDatastoreFiles : HyperVManagerOperation, IGetDatastoreFiles
    {
        /// <summary>
        /// GetTimeout reads this registry key, or falls back to the 160 default; the constructor
        /// multiplies the value by 1000, so the default gives the base class 160000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "GetDatastoreFilesTimeout";
        private static readonly int defaultTimeout = 160;

        private Model.Manager manager;
        private Model.Manager vmserver;
        private Model.DiskPartition datastore;
        private string folderpath;
        /// <summary>
        /// Filled only at the end of WorkerImpl, so it stays null until a run completes without
        /// throwing.
        /// </summary>
        private Model.DatastoreFile[] files;

        /// <summary>
        /// Registry key holding a semicolon-separated extension list; when it is absent the default
        /// below is used, and only files matching these extensions are listed.
        /// </summary>
        private static readonly string KEY_FILE_EXTENSIONS = "ExtensionOfFileCanBeBrowsed";
        private static readonly string defaultFileExtensions = "vhd;vhdx;vhds;avhd;avhdx;" +
                                                               "xml;vmcx;vmrs;vsv;" +
                                                               "bin;iso";

        /// <summary>
        /// VMサーバのマネージャー
        /// </summary>
        public Manager VMServer => vmserver;

        /// <summary>
        /// データストア
        /// </summary>
        public DiskPartition Datastore => datastore;

        /// <summary>
        /// オペレーション対象フォルダーパス
        /// データストア直下のフォルダーの場合はnull
        /// </summary>
        public string FolderPath => folderpath;

        /// <summary>
        /// フォルダーに格納されているファイルリスト
        /// </summary>
        public DatastoreFile[] Files => files;

        // コンストラクタ
        public GetDatastoreFiles(Model.Manager manager,
                                 Model.Manager vmserver,
                                 DiskPartition datastore,
                                 string folderPath) : base(manager, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.manager = manager;
            this.vmserver = vmserver;
            this.datastore = datastore;
            this.folderpath = folderPath;
        }

        /// <summary>
        /// ビジネスロジック本体
        /// </summary>
        protected override void WorkerImpl()
        {
            Info.Log("Datastore name : {0}, Folder path : {1}.", datastore.Name, folderpath);

            List<DatastoreFile> result = new List<DatastoreFile>();
            // The scope is opened on the VM server, not on the manager passed to the base class,
            // so every existence check and listing below runs against that host.
            Scope = GetScope(vmserver);
            string fullPath = "";
            string fileExtensions = HyperVScope.GetStringFromRegistry(KEY_FILE_EXTENSIONS, defaultFileExtensions);
            // Splitting on ';' keeps empty entries, so a value ending in a semicolon yields an
            // empty extension string in the array.
            string[] extensions = fileExtensions.Split(';');

            // A null or empty folder path means the datastore root itself; otherwise
            // CombineDirectoryPath appends the folder and gives it a trailing backslash.
            if (string.IsNullOrEmpty(folderpath))
            {
                fullPath = Converter.GetReallyPath(datastore.Name);
            }
            else
            {
                fullPath = CombineDirectoryPath(datastore, folderpath);
            }

            // Throwing here leaves files null, so callers see no partial listing.
            if (!Scope.IsExistDirectory(fullPath))
            {
                // フォルダーが無い場合、エラー
                throw new OperationException(string.Format(Resources.MSG_DIRECTORY_NOT_EXIST, fullPath));
            }

            // Files always come first in the result, followed by the directory entries added
            // below.
            result.AddRange(GetSubFiles(Scope, fullPath, extensions));

            //ルートディレクトリの場合直下のフォルダのみ表示する
            if (fullPath.Equals(string.Format(@"{0}\", Scope.GetSystemDrive()), StringComparison.OrdinalIgnoreCase))
            {
                List<string> topDirectories = new List<string>();

                // 外部ディレクトリ
                if (Scope.UpdateVHDPath())
                {
                    if (Scope.DefaultExternalDataRoot.StartsWith(fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        topDirectories.Add(Scope.DefaultExternalDataRoot);
                    }
                    if (Scope.DefaultVirtualHardDiskPath.StartsWith(fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        topDirectories.Add(Scope.DefaultVirtualHardDiskPath);
                    }
                }
                else
                {
                    Warning.Log("Failed to get default external data root of the specified VM Server.");
                }
                // The datastore's default directory is joined onto the datastore path, so it is
                // treated as relative to it.
                if (!string.IsNullOrEmpty(datastore.DefaultDirectory))
                {
                    topDirectories.Add(CombineDirectoryPath(datastore, datastore.DefaultDirectory));
                }

                // ISO
                string ISO_FOLDER = HyperVScope.GetStringFromRegistry(HyperVWMIBase.KEY_REGISTRY_ISO_FOLDER, HyperVWMIBase.DEFAULT_ISO_FOLDER);
                // An ISO folder value with invalid path characters is logged and replaced by the
                // default instead of aborting the listing. The ISO folder is always added, and
                // ToDatastoreFiles drops it later if it does not exist.
                if (ISO_FOLDER.IndexOfAny(Path.GetInvalidPathChars()) > -1)
                {
                    // No throw
                    Logger.Error.Log("The specified ISO folder name is incorrect. It contains an invalid character. Folder:{0}", ISO_FOLDER);
                    ISO_FOLDER = HyperVWMIBase.DEFAULT_ISO_FOLDER;
                }
                topDirectories.Add(CombineDirectoryPath(datastore, ISO_FOLDER));

                result.AddRange(ToDatastoreFiles(topDirectories));
            }
            else
            {
                // Outside the system drive root, every direct subdirectory is listed, with no
                // extension filter.
                result.AddRange(GetSubDirectories(Scope, fullPath));
            }
            // Reconciliation runs on the combined list, but only non-folder entries are matched
            // against the database.
            ComparedWithCMDB(fullPath, result);

            files = result.ToArray();
        }

        /// <summary>
        /// A leading double backslash marks a network path, which is listed through HyperVUtility
        /// with a top-directory-only search; any other path goes through the scope.
        /// </summary>
        private List<DatastoreFile> GetSubDirectories(HyperVScope scope, string directoryFullPath)
        {
            if (directoryFullPath.StartsWith(@"\\"))
            {
                return HyperVUtility.GetDirectDirectories(directoryFullPath, SearchOption.TopDirectoryOnly, false);
            }

            return scope.GetDirectDirectories(directoryFullPath, false);
        }

        /// <summary>
        /// Same split as GetSubDirectories: network paths go through HyperVUtility with the
        /// extension filter and a top-level-only search, and other paths go through the scope.
        /// </summary>
        private List<DatastoreFile> GetSubFiles(HyperVScope scope, string directoryFullPath, string[] fileExtensions)
        {
            if (directoryFullPath.StartsWith(@"\\"))
            {
                return HyperVUtility.GetDirectFiles(directoryFullPath, fileExtensions, SearchOption.TopDirectoryOnly, false);
            }

            return scope.GetDirectFiles(directoryFullPath, fileExtensions, false);
        }

        /// <summary>
        /// Directories that cannot be found are skipped rather than failing the run, so the
        /// returned list can be shorter than the input.
        /// </summary>
        private List<DatastoreFile> ToDatastoreFiles(List<string> directoryPaths)
        {
            List<DatastoreFile> files = new List<DatastoreFile>();

            foreach (string path in directoryPaths)
            {
                DatastoreFile file = ToDatastoreFile(path);
                if (file != null)
                {
                    files.Add(file);
                }
            }

            return files;
        }

        /// <summary>
        /// Returns null when the directory does not exist, which lets ToDatastoreFiles skip it.
        /// </summary>
        private DatastoreFile ToDatastoreFile(string directoryFullPath)
        {
            DatastoreFile file = new DatastoreFile();

            if (directoryFullPath.StartsWith(@"\\"))
            {
                // ネットワークパスはSystem.IO経由
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryFullPath);
                if (!directoryInfo.Exists)
                {
                    Debug.Log("Directory not found: ({0})", directoryFullPath);
                    return null;
                }
                file = Converter.ToDatastoreFile(directoryInfo);
            }
            else
            {
                // ローカルパスはWMI経由
                using (ManagementObject directory = Scope.GetDirectory(directoryFullPath))
                {
                    if (directory == null)
                    {
                        Debug.Log("Directory not found: ({0})", directoryFullPath);
                        return null;
                    }
                    file = Converter.ToDatastoreFile(directory, true);
                }

                // ルートディレクトリの場合、Nameプロパティが'\'〜となるため、
                // 直下ディレクトリのパスを引き渡し、整形
                if (!directoryFullPath.EndsWith(@"\"))
                {
                    directoryFullPath = directoryFullPath + @"\";
                }
                // The name becomes everything after the first backslash, including a trailing one;
                // for example, "C:\Hyper-V" becomes "C:\Hyper-V\" and then "Hyper-V\", and
                // "C:\a\b" gives "a\b\".
                file.Name = directoryFullPath.Substring(directoryFullPath.IndexOf('\\') + 1);
            }
            return file;
        }



        /// <summary>
        /// The trailing backslash lets a file name be appended directly, as ComparedWithCMDB does
        /// with fullPath + file.Name. With a real datastore path of "D:\" and folder "VMs", the
        /// result is "D:\VMs\".
        /// </summary>
        private string CombineDirectoryPath(DiskPartition datastore, string folderpath)
        {
            if (!string.IsNullOrEmpty(folderpath) && !folderpath.EndsWith(@"\"))
            {
                folderpath = folderpath + @"\";
            }

            return string.Format("{0}{1}", Converter.GetReallyPath(datastore.Name), folderpath);
        }

        /// <summary>
        /// A database record is considered only when its folder part equals fullPath, ignoring
        /// case. If the host no longer has that file, the record is deleted under the CMDB lock and
        /// removed from the working list. If fullPath plus the entry's name equals the record's
        /// name, the entry takes the record's VirtualDiskType and the record is removed, so later
        /// entries cannot match it again.
        /// </summary>
        private void ComparedWithCMDB(string fullPath, List<DatastoreFile> dataFiles)
        {
            List<DatastoreFile> owningFiles = DaoUtility.GetDatastoreFile();
            if (owningFiles == null)
            {
                Trace.Log("No datas on DB.");
                return;
            }

            for (int i = 0; i < dataFiles.Count; i++)
            {
                DatastoreFile file = dataFiles[i];
                if (!DatastoreFileType.Folder.Equals(file.Type))
                {
                    // The loop runs backwards because records are removed from owningFiles inside
                    // it, and removing the current record leaves the lower, unvisited indexes
                    // unchanged.
                    for (int j = owningFiles.Count - 1; j >= 0; j--)
                    {
                        DatastoreFile owningFile = owningFiles[j];
                        // 処理対象フォルダー
                        if (GetFolderPath(owningFile.Name).Equals(fullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // A missing file's record is deleted during the first non-folder
                            // entry's pass and is no longer in owningFiles for later passes.
                            if (!Scope.IsExistFile(owningFile.Name))
                            {
                                // 対象なしの場合、DBから削除
                                lock (HyperVMutex.Cmdb)
                                {
                                    // 存在しない場合はスキップされる
                                    DaoUtility.DeleteDatastoreFile(owningFile);
                                    owningFiles.Remove(owningFile);
                                }
                                Debug.Log("Not existing file is deleted from CMDB. File name:{0}", owningFile.Name);
                            }
                            else if ((fullPath + file.Name).Equals(owningFile.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                // Create snapshot状態毎にファイルを作成しているにも拘らず、
                                // Manageするのは1つであるため、VirtualDiskTypeがDBと異なる場合があるため、
                                // ファイルの順番は変えずに保持するようにします。
                                int index = dataFiles.IndexOf(file);
                                dataFiles.Remove(file);
                                file.VirtualDiskType = owningFile.VirtualDiskType;
                                dataFiles.Insert(index, file);
                                owningFiles.Remove(owningFile);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the path up to and including the last backslash; for example, "D:\VMs\disk.vhdx"
        /// gives "D:\VMs\", and a name with no backslash gives an empty string.
        /// </summary>
        private string GetFolderPath(string fullFilePath)
        {
            return fullFilePath.Substring(0, fullFilePath.LastIndexOf(@"\") + 1);
        }
    }
}
