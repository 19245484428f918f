/*
 * Datastore model chosen when the datastore info is VvolDatastoreInfo and not NAS; it only changes
 * the file system to VVOL after the base constructor has run.
 */
using System;
using ZenvoNor.Model;

using VimApi;
namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareVvolDatastore : VMwareDatastore
    {
        #region private Constructor        

        private VMwareVvolDatastore(Datastore ds)
            : base(ds)
        {
            Model.FileSystem = FileSystemType.VVOL;
        }

        #endregion
        #region public static Method
        internal static VMwareVvolDatastore Convert(Datastore ds)
        {
            return new VMwareVvolDatastore(ds);
        }
        #endregion
    }
}
