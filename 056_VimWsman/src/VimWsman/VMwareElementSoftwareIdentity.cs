/*
 * Helpers that match an element software identity to a target by instance id and test its status
 * value.
 */
namespace VimWsman {
public static class VMwareElementSoftwareIdentity {
  public static readonly string RESOURCE_URI =
    WinrmSession.NAMESPACE_VMWARE + "/VMware_ElementSoftwareIdentity";

  public static bool IsAntecedent(CimInstance self, CimInstance target) {
    dynamic dself = self;
    dynamic dtarget = target;
    return ((string)dself.AntecedentInstanceId) == ((string)dtarget.InstanceID);
  }

  public static bool IsInstalled(CimInstance self) {
    dynamic dself = self;
    // The element text is parsed as an integer, and only the value 6 counts.
    return ((int)dself.ElementSoftwareStatus) == 6;
  }
}
}
