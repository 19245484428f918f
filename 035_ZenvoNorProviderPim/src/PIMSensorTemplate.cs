using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class PIMSensorTemplate {
    
    private ExclusionDefault[] exclusionDefaultField;
    
    private ESMPROEventID[] eSMPROEventIDField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ExclusionDefault")]
    public ExclusionDefault[] ExclusionDefault {
        get {
            return this.exclusionDefaultField;
        }
        set {
            this.exclusionDefaultField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ESMPROEventID")]
    public ESMPROEventID[] ESMPROEventID {
        get {
            return this.eSMPROEventIDField;
        }
        set {
            this.eSMPROEventIDField = value;
        }
    }
}
