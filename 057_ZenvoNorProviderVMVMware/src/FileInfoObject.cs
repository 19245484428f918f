/*
 * Turns the results of a datastore browser search into FileInfoObject records holding size,
 * modification time in UTC, owner, path, file kind and, for virtual disk entries, capacity in KB.
 * The internal entry point passes the result's file array and folder path to a private array
 * overload, which builds one record per entry through the per-file overload. That overload can
 * join the folder path onto the entry's path, classifies the entry with Typeof, and copies the
 * capacity only when the entry is a disk. The fields are written only by this class's static
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class FileInfoObject
    {
        /// <summary>
        /// -1 and DateTime.MinValue are the initial values; capacityKb keeps -1 for any entry that
        /// is not a virtual disk.
        /// </summary>
        private long fileSize = -1;
        private DateTime modification = DateTime.MinValue;
        private string owner = null;
        private string path = null;
        private long capacityKb = -1;
        private DatastoreFileType type;

        internal long FileSize
        {
            get
            {
                return fileSize;
            }
        }

        internal DateTime Modification
        {
            get
            {
                return modification;
            }
        }

        internal string Owner
        {
            get
            {
                return owner;
            }
        }

        internal string Path
        {
            get
            {
                return path;
            }
        }

        internal long CapacityKb
        {
            get
            {
                return this.capacityKb;
            }
        }

        internal DatastoreFileType Type
        {
            get
            {
                return type;
            }
        }

        private static FileInfoObject[] CreateFileInfoObject(FileInfo[] fileInfos, string folderPath, bool appendFolderPath)
        {
            // A null or empty file list, or a null or empty folder path, yields an empty array
            // rather than null.
            if (fileInfos == null || fileInfos.Length == 0)
            {
                return new FileInfoObject[0];
            }

            if (string.IsNullOrEmpty(folderPath))
            {
                return new FileInfoObject[0];
            }

            List<FileInfoObject> infoList = new List<FileInfoObject>();
            FileInfoObject buffer;
            // Builds one record per input entry, in input order.
            foreach (FileInfo f in fileInfos)
            {
                buffer = CreateFileInfoObject(f, folderPath, appendFolderPath);
                if (folderPath != null)
                {
                    infoList.Add(buffer);
                }
            }

            return infoList.ToArray();
        }

        private static FileInfoObject CreateFileInfoObject(FileInfo fileInfo,string folderPath, bool appendFolderPath)
        {
            // A null entry or an empty folder path gives null instead of a record.
            if (fileInfo == null || string.IsNullOrEmpty(folderPath))
            {
                return null;
            }
            FileInfoObject fileInfoObject = new FileInfoObject();
            fileInfoObject.fileSize = fileInfo.fileSize;
            fileInfoObject.modification = fileInfo.modification.ToUniversalTime();
            fileInfoObject.owner = fileInfo.owner;

            // The folder path is trimmed first, in this branch only. Joining examples: "[ds]" with
            // "a.vmx" gives "[ds] a.vmx". "[ds] vm/" gives "[ds] vm/a.vmx", and "[ds] vm" also
            // gives "[ds] vm/a.vmx".
            if (appendFolderPath)
            {
                folderPath = folderPath.Trim();
                if (folderPath.EndsWith("]"))
                {
                    fileInfoObject.path = string.Format("{0} {1}", folderPath, fileInfo.path);
                }
                else if (folderPath.EndsWith("/"))
                {
                    fileInfoObject.path = string.Format("{0}{1}", folderPath, fileInfo.path);
                }
                else
                {
                    fileInfoObject.path = string.Format("{0}/{1}", folderPath, fileInfo.path);
                }
            }
            else
            {
                fileInfoObject.path = fileInfo.path;
            }

            fileInfoObject.type = Typeof(fileInfo);

            VmDiskFileInfo vmDiskFileInfo = fileInfo as VmDiskFileInfo;
            if (vmDiskFileInfo != null)
            {
                VmDiskFileInfoObject(vmDiskFileInfo,ref fileInfoObject);
            }

            return fileInfoObject;
        }

        internal static void VmDiskFileInfoObject(VmDiskFileInfo fileInfo, ref FileInfoObject fileInfoObject)
        {
            fileInfoObject.capacityKb = fileInfo.capacityKb;
        }

        /// <summary>
        /// With onlyFileName true, each entry keeps its path as the search returned it; with false,
        /// the folder path is joined on. Null results or an empty file array give an empty array.
        /// </summary>
        internal static FileInfoObject[] CreateFileInfoObject(HostDatastoreBrowserSearchResults searchResults, bool onlyFileName)
        {
            if (searchResults == null)
            {
                return new FileInfoObject[0];
            }

            if (searchResults.file == null || searchResults.file.Length == 0)
            {
                return new FileInfoObject[0];
            }

            List<FileInfoObject> infoList = new List<FileInfoObject>();
            // The negation turns onlyFileName into the appendFolderPath flag of the array
            // overload.
            FileInfoObject[] objectBuffer = CreateFileInfoObject(searchResults.file, searchResults.folderPath, !onlyFileName);
            if (objectBuffer != null && objectBuffer.Length != 0)
            {
                Array.ForEach(objectBuffer, infoList.Add);
            }

            return infoList.ToArray();
        }

        /// <summary>
        /// The checks run in order and the first matching subtype wins; a null entry or an unlisted
        /// subtype gives Unknown.
        /// </summary>
        internal static DatastoreFileType Typeof(FileInfo fileInfo)
        {
            if (fileInfo is TemplateConfigFileInfo)
            {
                return DatastoreFileType.Template;
            }

            if (fileInfo is FloppyImageFileInfo)
            {
                return DatastoreFileType.FloppyImage;
            }

            if (fileInfo is FolderFileInfo)
            {
                return DatastoreFileType.Folder;
            }

            if (fileInfo is IsoImageFileInfo)
            {
                return DatastoreFileType.IsoImage;
            }

            if (fileInfo is VmConfigFileInfo)
            {
                return DatastoreFileType.Machine;
            }

            if (fileInfo is VmDiskFileInfo)
            {
                return DatastoreFileType.Disk;
            }

            if (fileInfo is VmLogFileInfo)
            {
                return DatastoreFileType.Log;
            }

            if (fileInfo is VmNvramFileInfo)
            {
                return DatastoreFileType.Nvram;
            }

            if (fileInfo is VmSnapshotFileInfo)
            {
                return DatastoreFileType.Snapshot;
            }

            return DatastoreFileType.Unknown;
        }
    }
}
