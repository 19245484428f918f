using System;
using System.Collections.Generic;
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
  public class ResourceEventProperty : IRuleItem {
    public string PropertyName;
    public string FormatString;
    [System.Xml.Serialization.XmlArrayItemAttribute("Param", IsNullable = false)]
    public Param[] Params;

    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    public string _Name {
      get {
        return PropertyName;
      }
    }

    /// <summary>
    /// 値を取得する
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public string GetValue(IndicationRule owner, IndicationData data) {
      List<object> ParamValues = new List<object>();
      foreach (Param param in Params) {
        ParamValues.Add(param.GetValue(owner, data));
      }
      return string.Format(FormatString, ParamValues.ToArray());
    }
  }
}
