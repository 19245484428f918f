/*
 * Datastore model chosen when the datastore reports IsVSan and is not NAS or VVol; it only changes
 * the file system to VSAN after the base constructor has run.
 */
using System;
using ZenvoNor.Model;

using VimApi;
namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareVsanDatastore : VMwareDatastore
    {
        #region private Constructor        

        private VMwareVsanDatastore(Datastore ds)
            : base(ds)
        {
            Model.FileSystem = FileSystemType.VSAN;
        }

        #endregion
        #region public static Method
        internal static VMwareVsanDatastore Convert(Datastore ds)
        {
            return new VMwareVsanDatastore(ds);
        }
        #endregion
    }
}
