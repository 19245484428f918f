/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class ESMPROEventID {
    
    private uint eventIDField;
    
    private bool eventIDFieldSpecified;
    
    private byte sensorTypeField;
    
    private bool sensorTypeFieldSpecified;
    
    /// <remarks/>
    public uint EventID {
        get {
            return this.eventIDField;
        }
        set {
            this.eventIDField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool EventIDSpecified {
        get {
            return this.eventIDFieldSpecified;
        }
        set {
            this.eventIDFieldSpecified = value;
        }
    }
    
    /// <remarks/>
    public byte SensorType {
        get {
            return this.sensorTypeField;
        }
        set {
            this.sensorTypeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool SensorTypeSpecified {
        get {
            return this.sensorTypeFieldSpecified;
        }
        set {
            this.sensorTypeFieldSpecified = value;
        }
    }
}
