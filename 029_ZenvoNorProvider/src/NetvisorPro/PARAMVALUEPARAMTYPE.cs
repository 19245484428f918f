namespace ZenvoNor.Provider.NetvisorPro {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.SerializableAttribute()]
    public enum PARAMVALUEPARAMTYPE {
        
        /// <remarks/>
        boolean,
        
        /// <remarks/>
        @string,
        
        /// <remarks/>
        char16,
        
        /// <remarks/>
        uint8,
        
        /// <remarks/>
        sint8,
        
        /// <remarks/>
        uint16,
        
        /// <remarks/>
        sint16,
        
        /// <remarks/>
        uint32,
        
        /// <remarks/>
        sint32,
        
        /// <remarks/>
        uint64,
        
        /// <remarks/>
        sint64,
        
        /// <remarks/>
        datetime,
        
        /// <remarks/>
        real32,
        
        /// <remarks/>
        real64,
        
        /// <remarks/>
        reference,
    }
}
