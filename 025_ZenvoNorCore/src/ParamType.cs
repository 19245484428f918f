namespace ZenvoNor.Core {
  /// <summary>
  /// What a Param of an indication rule reads from an embedded instance: its class name, or the
  /// property the Param names (the Type attribute of the rule XML).
  /// </summary>
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  public enum ParamType {
    property,
    className,
  }
}
