/*
 * Loads an XML configuration file into two read-only lookups: CIM class URIs mapped to
 * property-name-to-XPath tables, and XPath prefixes mapped to namespace URIs. WinrmSession carries
 * this object. Each CimInstance picks its table by its root element's namespace and registers
 * these prefixes before evaluating any XPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VimWsman {
  public class Configuration {
    // Polymorphic instance namespace to XPath mappings.
    internal readonly IReadOnlyDictionary<
      string,
      IReadOnlyDictionary<string, string>> Instances;
    // For user to add custom prefixes for their XPath.
    internal readonly IReadOnlyDictionary<string, string> Namespaces;
    readonly XElement Root;
    public Configuration(string filePath) {
      // The file is closed right after loading, and Root must be set before the two setup blocks
      // below because both read it.
      using (var INPUT = File.OpenRead(filePath)) {
        Root = XDocument.Load(INPUT).Root;
      }
      {
        var result = new Dictionary<
          string,
          IReadOnlyDictionary<string, string>>();
        SetupInstances(result);
        Instances = result;
      }
      {
        var result = new Dictionary<string, string>();
        SetupNamespacs(result);
        Namespaces = result;
      }
    }
    void SetupInstances(
        Dictionary<string, IReadOnlyDictionary<string, string>> result) {
      foreach (var instance in Root.XPathSelectElements("ciminstances/ciminstance")) {
        foreach (var uri in instance.XPathSelectElements("classes/uri")) {
          var dict = new Dictionary<string, string>();
          // Every URI listed under one ciminstance gets its own table filled from the same
          // properties, so a repeated URI or property name makes Add throw.
          result.Add(uri.Value, dict);
          foreach (var property in instance.XPathSelectElements("properties/property")) {
            dict.Add(
                property.XPathSelectElement("name").Value,
                property.XPathSelectElement("xpath").Value);
          }
        }
      }
    }
    void SetupNamespacs(Dictionary<string, string> result) {
      foreach (var ns in Root.XPathSelectElements("namespaces/namespace")) {
        result.Add(ns.XPathSelectElement("prefix").Value,
            ns.XPathSelectElement("uri").Value);
      }
    }
  }
}
