namespace ZenvoNor.Ovf {
    using System;
    using System.Xml.Serialization;
    using ZenvoNor.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XmlNetworkProfile {
        
        private int locationField;
        
        private string connectedField;
        
        public int Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        public string Connected {
            get {
                return this.connectedField;
            }
            set {
                this.connectedField = value;
            }
        }

        public NetworkProfile ConvertToModel()
        {
            NetworkProfile profile = new NetworkProfile();
            profile.Type = NetworkType.Synthetic;
            profile.ResourceSubType = ""; 
            profile.ResourceType = ResourceType.EthernetAdapter;
            // アクティブ
            profile.ActiveState = true;
            // Location
            profile.Address = this.Location.ToString();
            // Index
            profile.IndexId = this.Location;

            // 接続
            profile.ConnectedDevice = this.Connected;

            return profile;
        }
    }
}
