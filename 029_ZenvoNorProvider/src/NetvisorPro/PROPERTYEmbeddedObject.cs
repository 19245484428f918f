namespace ZenvoNor.Provider.NetvisorPro {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.SerializableAttribute()]
    public enum PROPERTYEmbeddedObject {
        
        /// <remarks/>
        @object,
        
        /// <remarks/>
        instance,
    }
}
