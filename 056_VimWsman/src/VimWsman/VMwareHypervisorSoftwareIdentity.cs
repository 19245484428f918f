/*
 * Holds only the resource URI for hypervisor software identity enumeration.
 */
namespace VimWsman {
public static class VMwareHypervisorSoftwareIdentity {
  public static readonly string RESOURCE_URI =
    WinrmSession.NAMESPACE_VMWARE + "/VMware_HypervisorSoftwareIdentity";
}
}
