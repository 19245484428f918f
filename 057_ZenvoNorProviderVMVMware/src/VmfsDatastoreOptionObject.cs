using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The class represents a VmfsDatastoreOption.
    /// </summary>
    internal partial class VmfsDatastoreOptionObject
    {
        /// <summary>
        /// Finds the VMFS datastore options by the UUID of the LUN.
        /// </summary>
        internal static VmfsDatastoreOption[] FindVmfsDatastoreSpecByUuid<T>(VmfsDatastoreOption[] options, ScsiLun lun) where T : VmfsDatastoreSpec
        {
            // Throws when lun is null, since its uuid is read directly.
            return FindVmfsDatastoreSpecByUuid<T>(options, lun.uuid);
        }

        /// <summary>
        /// The options whose spec is a T for the disk with this UUID.
        /// </summary>
        internal static VmfsDatastoreOption[] FindVmfsDatastoreSpecByUuid<T>(VmfsDatastoreOption[] options, string uuid) where T : VmfsDatastoreSpec
        {
            if (options == null)
            {
                return new VmfsDatastoreOption[0];
            }
            return System.Array.FindAll(options, o => o != null && o.spec is T && o.spec.diskUuid == uuid);
        }

        /// <summary>
        /// Sets the volume name on the given base spec and returns that same object. Returns null
        /// when either argument is null. baseSpec.vmfs must be set.
        /// </summary>
        internal static VmfsDatastoreCreateSpec CreateVmfsDatastoreCreateSpec(VmfsDatastoreCreateSpec baseSpec, CreateVmfsDatastoreSpec dsSpec)
        {
            if (null == baseSpec || null == dsSpec)
                return null;
            baseSpec.vmfs.volumeName = dsSpec.DatastoreName;
            return baseSpec;
        }
    }
}
