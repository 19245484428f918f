/*
 * Opens a WinRM session through the WSMan COM automation object, using basic authentication with a
 * user name and password, and enumerates CIM instances from it. Each enumerated item is parsed as
 * XML and wrapped in a CimInstance that keeps a reference back to this session. The session's
 * Configuration therefore decides which properties that instance exposes. The dialect and
 * namespace constants supply values for the filter dialect and resource URI arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using WSManAutomation;

namespace VimWsman {
  /// <summary>
  /// WinRM client session.
  /// </summary>
  public class WinrmSession {
    public static readonly string URL_TEMPLATE =
      "https://localhost:443/wsman";

    public static readonly string DIALECT_CQL =
      "http://schemas.dmtf.org/wbem/cql/1/dsp0202.pdf";
    public static readonly string DIALECT_SELECTOR =
      "http://schemas.dmtf.org/wbem/wsman/1/SelectorFilter";
    public static readonly string DIALECT_WQL =
      "http://schemas.microsoft.com/wbem/wsman/1/WQL";

    public static readonly string NAMESPACE_CIM =
      "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2";
    public static readonly string NAMESPACE_OMC =
      "http://schemas.omc-project.org/wbem/wscim/1/cim-schema/2";
    public static readonly string NAMESPACE_VMWARE =
      "http://schemas.vmware.com/wbem/wscim/1/cim-schema/2";

    static readonly WSMan Wsman;

    internal readonly Configuration Config;
    readonly string UserName;
    readonly string Password;
    readonly IWSManSession Session;

    /// <summary>
    /// Runs once, before the type is first used, so every session shares one COM WSMan object.
    /// </summary>
    static WinrmSession() {
      Wsman = (WSMan)
        Activator.CreateInstance(Marshal.GetTypeFromCLSID(
              new Guid("BCED617B-EC03-420B-8508-977DC7A686BD")));
    }
    public WinrmSession(Uri url, string userName, string password, Configuration config) {
      UserName = userName;
      Password = password;
      Config = config;
      var options = Wsman.CreateConnectionOptions() as IWSManConnectionOptions;
      options.UserName = UserName;
      options.Password = Password;
      // The two flag values are combined by bitwise OR into a single flags argument.
      var flags =
        Wsman.SessionFlagUseBasic() |
        Wsman.SessionFlagCredUsernamePassword();
      Session = Wsman.CreateSession(url.ToString(), flags, options) as IWSManSession;
    }
    /// <summary>
    /// Enumerate CIM instances.
    /// </summary>
    /// <param name="resourceUri">Target resource URI</param>
    /// <param name="filter">CQL filtering string</param>
    /// <param name="dialect">Filtering type</param>
    /// <returns>Enumrable list of CIM instances</returns>
    public IEnumerable<CimInstance> Enumerate(
        string resourceUri,
        string filter = "",
        string dialect = "") {
      // Because this is an iterator, the remote enumeration starts only when the caller first
      // iterates. A CimInstance throws if its root namespace has no entry in the configuration.
      var enumerator = Session.Enumerate(resourceUri, filter, dialect) as IWSManEnumerator;
      while (!enumerator.AtEndOfStream) {
        var root = XDocument.Parse(enumerator.ReadItem()).Root;
        yield return new CimInstance(root, this);
      }
    }
  }
}
