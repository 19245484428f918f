/*
 * Helpers that read a component software identity's configured properties through CimInstance's
 * dynamic member lookup.
 */
namespace VimWsman {
public static class VMwareComponentSoftwareIdentity {
  public static readonly string RESOURCE_URI =
    WinrmSession.NAMESPACE_VMWARE + "/VMware_ComponentSoftwareIdentity";

  public static string GetSummary(CimInstance self) {
    dynamic dself = self;
    // With ElementName a and Description b, the result is a(b).
    return string.Format("{0}({1})", (string)dself.ElementName, (string)dself.Description);
  }

  public static string GetVersion(CimInstance self) {
    dynamic dself = self;
    return (string)dself.VersionString;
  }
}
}
