/*
 * Builds a model object for a vSphere datastore, picking a subclass by the kind of datastore: NAS
 * info gives NFS, VVol info gives VVOL, the vSAN flag gives VSAN, and anything else gives plain
 * VMFS. Convert caches the object on ds.StructureObject, so later calls for the same datastore
 * return the same instance. The base constructor fills the name, the size and usage in MB, and the
 * availability flags. When a file-collect task was started for the datastore, its search results
 * are added to the cached object's file collection. That happens only after the object has been
 * stored on StructureObject.
 */
using System;
using System.Text;
using ZenvoNor.Model;

using VimApi;
namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class VMwareDatastore : DiskPartitionStructure
    {
        #region protected Constructor

        protected VMwareDatastore(Datastore ds)
            : base()
        {
            Model.Name = ds.DatastoreInfo.name;
            Model.FileSystem = FileSystemType.Undefined;

            // サマリー情報が取得できない環境は動的同期により容量等は0が登録
            if (ds.Summary != null)
            {
                long cap = ds.Summary.capacity;

                // Capacity is in bytes and is divided by 1048576 to give MB, so 10737418240 bytes
                // becomes 10240.
                Model.Size = (int)(cap / (1024 * 1024));
                // Usage is capacity minus free space, also in MB; with 10 GiB capacity and 4 GiB
                // free this gives 6144.
                Model.Usage = (int)((cap - ds.Summary.freeSpace) / (1024 * 1024));
            }
            Model.VmAvailable = true;
            Model.IsoAvailable = true;
            // OR keeps any type bits already set by the base class, so it adds VMFS rather than
            // replacing the type.
            Model.Type |= DiskType.VMFS;
        }
        #endregion
        #region public static Method
        internal static VMwareDatastore Convert(Datastore ds)
        {
            Logger.Information.Trace5("called : " + ds.DatastoreInfo.name);

            // A datastore converted earlier returns its cached object, so disks on the same
            // datastore share one parent instance.
            if (ds.StructureObject != null)
            {
                return (VMwareDatastore)ds.StructureObject;
            }

            VMwareDatastore dsDp;

            // Order matters: NAS and VVol are matched by info type before the vSAN flag is
            // checked, and everything else falls through to VMFS.
            if (ds.DatastoreInfo is VimApi.NasDatastoreInfo)
            {
                dsDp = VMwareNasDatastore.Convert(ds);
            }
            else if (ds.DatastoreInfo is VimApi.VvolDatastoreInfo)
            {
                dsDp = VMwareVvolDatastore.Convert(ds);
            }
            else if (ds.IsVSan)
            {
                dsDp = VMwareVsanDatastore.Convert(ds);
            }
            else
            {
                dsDp = VMwareVmfsDatastore.Convert(ds);
            }

            if (dsDp.IsNull())
            {
                return null;
            }

            // Files are skipped unless collection below succeeds, so a failed or absent task
            // leaves SkipDatastoreFile true.
            dsDp.SkipDatastoreFile = true;

            Logger.Information.Trace1("created : " + ds.DatastoreInfo.name);

            // Must be stored before CollectDatastoreFile runs, because that method checks and
            // writes through ds.StructureObject.
            ds.StructureObject = dsDp;

            // per DS対象では無い場合はファイル取得処理を回避
            if (CollectDatastoreFile(ds))
            {
                dsDp.SkipDatastoreFile = false;
            }

            return dsDp;
        }
        #endregion
        #region private method
        /// <summary>
        /// Returns true only when the cached object is a VMwareDatastore, a collect task was
        /// started, the task reports success and results can be read. Any exception is logged and
        /// gives false, but files already added before the failure stay in the collection.
        /// </summary>
        private static bool CollectDatastoreFile(Datastore ds)
        {
            // ファイル詳細に未対応のデータストアは処理を回避
            if (!(ds.StructureObject is VMwareDatastore))
            {
                return false;
            }

            if (!ds.ExecuteCollectFileTask)
            {
                return false;
            }

            try
            {
                // A task that did not succeed or gave no result is turned into an exception, so
                // the catch block logs it and returns false.
                ds.CollectFileTask.WaitForComplete(30);

                if (!ds.SuccessCollectFileTask)
                {
                    throw new OperationException("Not success task.");
                }

                var results = ds.CollectFileTask.GetDataObjectResults<VimApi.HostDatastoreBrowserSearchResults[]>();
                if (results == null)
                {
                    throw new OperationException("Can not get result.");
                }

                foreach (var result in results)
                {
                    // Each browse result is expanded into file entries, and each entry is
                    // converted and appended to the cached datastore's file collection.
                    var fileList = FileInfoObject.CreateFileInfoObject(result, false);
                    foreach (var file in fileList)
                    {
                        var df = VMwareFileInfo.Convert(file);
                        (ds.StructureObject as VMwareDatastore).DatastoreFileCollection.Add(df);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Information.Error(ex.Message);
                return false;
            }

            return true;
        }
        #endregion
    }
}
