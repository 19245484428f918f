/*
 * Deletes one file or directory from a Hyper-V datastore through the VM server's scope, and for
 * files also removes the matching CMDB record. WorkerImpl validates the request, rejects paths
 * with parent-directory segments and builds the absolute path. It then chooses an SMB delete or a
 * local delete depending on whether that path starts with two backslashes. Files whose extension
 * is in a filter list, read from the registry or else defaulting to .exe, .dll, .com and .sys, are
 * refused.
 */
using System;

using System.Management;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Delete datastore file
    /// </summary>
    internal class DeleteDatastoreFile : HyperVManagerOperation, IDeleteDatastoreFile
    {
        /// <summary>
        /// The timeout is read in seconds under this key, with 160 as the default passed to
        /// GetTimeout. The constructor converts it to milliseconds, so 160 becomes 160000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "DeleteDatastoreFileTimeout";
        private static readonly int defaultTimeout = 160;
        private static readonly string KEY_FILE_EXTENSION_FILTER_LIST = "FileExtensionFilterList";

        /// <summary>
        /// Used when the registry filter is empty or cannot be read, and compared with the file's
        /// extension ignoring case.
        /// </summary>
        private string[] defaultFileSuffixFilter =
        {
            ".exe", ".dll", ".com", ".sys"
        };

        private Manager manager;
        private Manager vmserver;
        /// <summary>
        /// VM Server manager
        /// </summary>
        public Manager VMServer { get { return vmserver; } }
        private DiskPartition datastore;
        /// <summary>
        /// Datastore 
        /// </summary>
        public DiskPartition Datastore { get { return datastore; } }
        private string folderpath;
        /// <summary>
        /// Folder path(current path when initial datastore) 
        /// </summary>
        public string FolderPath { get { return folderpath; } }
        private DatastoreFile file;
        /// <summary>
        /// Datastore file 
        /// </summary>
        public DatastoreFile File { get { return file; } }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmmanager"></param>
        /// <param name="datastore"></param>
        /// <param name="folderPath"></param>
        /// <param name="file"></param>
        public DeleteDatastoreFile(Manager manager, Manager vmmanager, DiskPartition datastore, string folderPath, DatastoreFile file)
            : base(manager, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.manager = manager;
            this.vmserver = vmmanager;
            this.datastore = datastore;
            this.folderpath = folderPath;
            this.file = file;
        }

        /// <summary>
        /// Worker
        /// </summary>
        protected override void WorkerImpl()
        {
            Scope = HyperVOperation.GetScope(vmserver);
            // The whole delete runs under a lock on the scope object, so it is serialized with
            // other operations that lock the same object.
            lock (Scope)
            {
                if (String.IsNullOrEmpty(folderpath))
                {
                    folderpath = "";
                }

                if (null == file || string.IsNullOrEmpty(file.Name))
                {
                    throw new OperationException(Resources.MSG_FILE_INFO_ERROR);
                }

                // Rejects any folder or file name that has a segment made only of two or more
                // dots, before any path is built.
                if (HasParentSegment(folderpath) || HasParentSegment(file.Name))
                {
                    throw new OperationException(Resources.MSG_FILE_INFO_ERROR);
                }

                // The folder path is appended directly to the converted datastore path, and a
                // backslash is added before the file name only if one is missing.
                string deletePath = Converter.GetReallyPath(datastore.Name) + folderpath;
                if (!deletePath.EndsWith("\\"))
                {
                    deletePath = deletePath + "\\";
                }
                deletePath = deletePath + file.Name;
                if (DatastoreFileType.Directory.Equals(file.Type))
                {
                    if (Scope.IsExistDirectory(deletePath))
                    {
                        if (deletePath.StartsWith(@"\\"))
                        {
                            Scope.DeleteSMBDirectory(deletePath);
                        }
                        else
                        {
                            bool recursive = false;
                            // The removal is non-recursive, and a false result is reported with
                            // the directory-delete and subdirectory-exists messages.
                            bool existSubDirectory = Scope.RemoveDirectoryByCondition(deletePath, recursive);
                            if (!recursive && !existSubDirectory)
                            {
                                throw new OperationException(string.Format(Resources.MSG_DIRECTORY_DELETE_ERROR + Resources.MSG_DIRECTORY_DELETE_SUB_EXIST, deletePath));
                            }
                        }
                    }
                    else
                    {
                        // A missing directory is only logged, and the directory branch never
                        // changes the CMDB.
                        HyperVOperation.Info.Log(Resources.MSG_NOT_FOUND_DIRECTORY, deletePath);
                    }
                }
                else
                {
                    if (Scope.IsExistFile(deletePath))
                    {
                        // The extension filter is checked before deletion and throws for a blocked
                        // type.
                        CheckFileType(deletePath);
                        if (deletePath.StartsWith(@"\\"))
                        {
                            Scope.DeleteSMBFile(deletePath);
                        }
                        else
                        {
                            Scope.DeleteFile(deletePath);
                        }
                    }
                    else
                    {
                        HyperVOperation.Info.Log(Resources.MSG_NOT_FOUND_FILE, deletePath);
                    }
                    file.Name = deletePath; // replace relative path to absolute path
                    // The CMDB record is deleted whether or not the file was found on disk.
                    DaoUtility.DeleteDatastoreFile(datastore, file);
                }
            }
        }

        /// <summary>
        /// Splits on both separator characters and flags any trimmed segment made only of two or
        /// more dots, such as " .. " or "...". A single "." or a segment like "..x" passes.
        /// </summary>
        private static bool HasParentSegment(string path)
        {
            foreach (string segment in path.Split('\\', '/'))
            {
                string trimmed = segment.Trim();
                if (trimmed.Length >= 2 && trimmed.Trim('.').Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void CheckFileType(string deletePath)
        {
            // GetExtension keeps the dot, e.g. "Setup.EXE" gives ".EXE", which matches ".exe" when
            // case is ignored.
            string suffix = System.IO.Path.GetExtension(deletePath);
            string[] filterArray = GetFileSuffixFilter();
            if (Array.Exists(filterArray, element => element.Equals(suffix, StringComparison.OrdinalIgnoreCase)))
            {
                throw new OperationException(string.Format(Resources.MSG_SYSTEM_FILE_DELETE_ERROR, deletePath));
            }
        }

        private string[] GetFileSuffixFilter()
        {
            try
            {
                // An empty or missing registry value falls back to the default list.
                string data = HyperVScope.GetStringFromRegistry(KEY_FILE_EXTENSION_FILTER_LIST, string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    return defaultFileSuffixFilter;
                }
                else
                {
                    string[] strArray = Array.ConvertAll(data.Split(new char[] { ',', ';' }), x => x.Trim());
                    // Entries without a leading dot are dropped. If none are left, the filter is
                    // empty and nothing is blocked. Spaces around each entry are trimmed, so " .exe"
                    // matches as ".exe".
                    return Array.FindAll(strArray, x => x.StartsWith("."));
                }
            }
            catch (Exception ex)
            {
                // Any exception falls back to the default list, and InvalidCastException is the
                // only kind that is not logged.
                if (!(ex is InvalidCastException))
                {
                    HyperVOperation.Debug.Log("Reg Error: {0}", ex);
                }
                return defaultFileSuffixFilter;
            }
        }
    }

}
