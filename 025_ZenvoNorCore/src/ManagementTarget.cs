using System;
using System.Xml.Serialization;

namespace ZenvoNor.Core
{
  /// <summary>
  /// Indication 共通属性の XML と C#オブジェクトへの変換クラス。
  /// </summary>
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class ManagementTarget
  {
    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    public Uri _Uri;
    public string Address;
    [System.Xml.Serialization.XmlElementAttribute("Alias")]
    public Alias[] Alias;
    public string Target;
    public string User;
    public string Password;

    public bool Equals(string address) {
      return _Uri.Host.Equals(address);
    }
  }
}
