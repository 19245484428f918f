namespace ZenvoNor.Ovf {
    using System;
    using System.Xml.Serialization;
    using ZenvoNor.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XmlSystemProfle {
        
        private string nameField;
        
        private string operatingSystemField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string OperatingSystem {
            get {
                return this.operatingSystemField;
            }
            set {
                this.operatingSystemField = value;
            }
        }


        public ComputerSystemProfile ConvertToModel()
        {
            ComputerSystemProfile profile = new ComputerSystemProfile();
            profile.Name = this.Name;
            profile.OperatingSystem = this.OperatingSystem;
            return profile;
        }
    }
}
