/*
 * Default datastore model for any datastore that is not NAS, VVol or vSAN; it adds nothing to the
 * base constructor, so FileSystem stays Undefined.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareVmfsDatastore : VMwareDatastore
    {
        #region private Constructor

        private VMwareVmfsDatastore(Datastore ds)
            : base(ds)
        {
        }
        #endregion
        #region public static Method
        internal static VMwareVmfsDatastore Convert(Datastore ds)
        {
            return new VMwareVmfsDatastore(ds);
        }
        #endregion
    }
}
