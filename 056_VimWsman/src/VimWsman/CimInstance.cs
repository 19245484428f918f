using System.Collections.Generic;
using System.Dynamic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VimWsman {
  /// <summary>
  /// Exposes a CIM record as a dynamic object. Its member names come from the configured XPath map
  /// for the record's XML namespace.
  /// </summary>
  public class CimInstance : DynamicObject {
    public readonly string Namespace;
    protected readonly IReadOnlyDictionary<string, string> InstanceProperties;
    protected readonly XmlNamespaceManager NamespaceManager;
    readonly XElement Root;
    readonly WinrmSession Session;
    /// <summary>
    /// CIM object wrapper.
    /// </summary>
    /// <param name="root">Root XML node of CIM instance</param>
    /// <param name="session">WinRM session</param>
    internal CimInstance(XElement root, WinrmSession session) {
      Root = root;
      Session = session;
      // NOTE: XName.Namespace is not a string.
      Namespace = Root.Name.Namespace.NamespaceName;
      NamespaceManager = new XmlNamespaceManager(new NameTable());
      foreach (var nsPair in Session.Config.Namespaces) {
        NamespaceManager.AddNamespace(nsPair.Key, nsPair.Value);
      }
      // Binds "vmw" to this record's own namespace, so configured XPaths can use vmw: for the
      // record's elements whatever vendor schema it uses.
      NamespaceManager.AddNamespace("vmw", Namespace);
      // The indexer throws KeyNotFoundException when the configuration has no mapping for this
      // namespace.
      InstanceProperties = Session.Config.Instances[Namespace];
    }
    // Dynamically provide property names based on the configuration.
    public override IEnumerable<string> GetDynamicMemberNames() {
      return InstanceProperties.Keys;
    }
    // Dynamically provide property values based on XPaths in the configuration.
    public override bool TryGetMember(GetMemberBinder binder, out object result) {
      if (InstanceProperties.ContainsKey(binder.Name)) {
        // Yields the matched XElement, or null when nothing matches. A (string) cast of null gives
        // null, but an (int) cast of null throws.
        result = XPathSelectElement(InstanceProperties[binder.Name]);
        return true;
      } else {
        // Returning false makes the dynamic binder throw at the call site for unknown names.
        result = null;
        return false;
      }
    }
    XElement XPathSelectElement(string expr) {
      return Root.XPathSelectElement(expr, NamespaceManager);
    }
  }
}
