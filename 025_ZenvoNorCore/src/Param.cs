using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.Core {
  /// <summary>
  /// Indication 共通属性の XML と C#オブジェクトへの変換クラス。
  /// </summary>
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class Param {
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ParamType Type;
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name;
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value;

    public object GetValue(IndicationRule owner, IndicationData data) {
      if (Value.Equals("EventId", StringComparison.CurrentCultureIgnoreCase))
      {
        return owner._ResourceEventProperties[Value].GetValue(owner, data);
      }
      if (Value.Equals("RawURL", StringComparison.CurrentCultureIgnoreCase) ||
          Value.Equals("SourceAddress", StringComparison.CurrentCultureIgnoreCase))
      {
        Type targetType = data.GetType();
        PropertyInfo prop = targetType.GetProperty(Value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase);
        return prop.GetValue(data);
      }

      if (!data.Instance._Properties.Contains(Value)) {
        return "";
      }

      WBEM.ICimProperty targetProp = data.Instance._Properties[Value];

      if (targetProp._IsInstance == false) {
        return targetProp.ConvertToString();
      }
      XmlSerializer serializer = new XmlSerializer(typeof(WBEM.INSTANCE));
      if (targetProp is WBEM.PROPERTY) {
        WBEM.INSTANCE wkInstance = serializer.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(targetProp._Value))) as WBEM.INSTANCE;
        if (wkInstance == null) {
          return "";
        }
        if (Type == ParamType.className) {
          return wkInstance.CLASSNAME;
        }
        if (!wkInstance._Properties.Contains(Name)) {
          return "";
        }
        return wkInstance._Properties[Name].ConvertToString();
      }
      return targetProp.ConvertToString();
    }

  }
}
