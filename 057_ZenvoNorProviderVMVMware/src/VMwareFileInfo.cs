/*
 * Maps one file entry from a datastore browse result to a datastore file model; Convert logs the
 * path and calls the private constructor.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareFileInfo : DatastoreFileStructure
    {
        #region private constructor
        private VMwareFileInfo(FileInfoObject fileInfo)
        {
            Model.Name = fileInfo.Path;
            Model.Type = fileInfo.Type;
            Model.Size = fileInfo.FileSize;
            Model.LastUpdateTime = fileInfo.Modification;
            // Capacity is given in KB and stored in bytes, so 4 becomes 4096.
            Model.ActualSize = fileInfo.CapacityKb * 1024;
            Model.Description = "VMware File Description.";
            Model.SnapshotFlag = false;
            // Directory names are made to end with a slash, so "vm1" becomes "vm1/", and names
            // that already end in "/" are left unchanged.
            if (Model.Type == DatastoreFileType.Directory && !Model.Name.EndsWith("/"))
            {
                Model.Name = string.Format("{0}/", Model.Name);
            }
        }
        #endregion
        #region public static method
        internal static VMwareFileInfo Convert(FileInfoObject fileInfo)
        {
            Logger.Information.Trace5("called : " + fileInfo.Path);

            var adapter = new VMwareFileInfo(fileInfo);

            return adapter;
        }
        #endregion
    }
}
