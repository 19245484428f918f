/*
 * Configures a relocate spec for a VM migration by filling in datastore settings for the machine's
 * VMX file and its disks.
 */
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	class MigrateRelocateSpec : VirtualMachineRelocateSpecBuilderParam
	{
		internal MigrateRelocateSpec(ResourcePool pool, HostSystem host, VirtualMachine vm)
			: base(pool, host, vm, false)
		{
		}

		protected override bool ConfigureImpl(ref VimApi.VirtualMachineRelocateSpec spec)
		{
			// Both setters write into the same spec, which is passed by reference.
			SetCurrentVmxDatastore(ref spec);
			SetCurrentVmdkDatastore(ref spec, false);
			return true;
		}
	}
}
