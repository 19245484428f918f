namespace ZenvoNor.WebConnector.Models.Common.v20120304 {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RealServer", Namespace="ZenvoNor.WebConnector.Models.Common.v20120304")]
    public class RealServer : object, System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NetworkAddressField;

        private string SubnetMaskField;

        private int PortField;

        private int WeightField;

        private string ClientIPAddressFromField;

        private string ClientIPAddressToField;

        private string ClientURLField;

        private string ClientContentTypeField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NetworkAddress {
            get {
                return this.NetworkAddressField;
            }
            set {
                this.NetworkAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubnetMask {
            get {
                return this.SubnetMaskField;
            }
            set {
                this.SubnetMaskField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int Port {
            get {
                return this.PortField;
            }
            set {
                this.PortField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int Weight {
            get {
                return this.WeightField;
            }
            set {
                this.WeightField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string ClientIPAddressFrom {
            get {
                return this.ClientIPAddressFromField;
            }
            set {
                this.ClientIPAddressFromField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ClientIPAddressTo {
            get {
                return this.ClientIPAddressToField;
            }
            set {
                this.ClientIPAddressToField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string ClientURL {
            get {
                return this.ClientURLField;
            }
            set {
                this.ClientURLField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string ClientContentType {
            get {
                return this.ClientContentTypeField;
            }
            set {
                this.ClientContentTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualServer", Namespace="ZenvoNor.WebConnector.Models.Common.v20120304")]
    public class VirtualServer : object, System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string IPAddressField;

        private string PortField;

        private string LoadBalanceTypeField;

        private bool CPULoadCapacityField;

        private string ForwardTypeField;

        private string SessionTypeField;

        private int PersistentTimeField;

        private string RangeNetMaskField;

        private string CookieField;

        private int CookiePersistentTimeField;

        private int MaxConnectionCountField;

        private string ProtocolField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                this.IPAddressField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Port {
            get {
                return this.PortField;
            }
            set {
                this.PortField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string LoadBalanceType {
            get {
                return this.LoadBalanceTypeField;
            }
            set {
                this.LoadBalanceTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool CPULoadCapacity {
            get {
                return this.CPULoadCapacityField;
            }
            set {
                this.CPULoadCapacityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string ForwardType {
            get {
                return this.ForwardTypeField;
            }
            set {
                this.ForwardTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string SessionType {
            get {
                return this.SessionTypeField;
            }
            set {
                this.SessionTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int PersistentTime {
            get {
                return this.PersistentTimeField;
            }
            set {
                this.PersistentTimeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string RangeNetMask {
            get {
                return this.RangeNetMaskField;
            }
            set {
                this.RangeNetMaskField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string Cookie {
            get {
                return this.CookieField;
            }
            set {
                this.CookieField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public int CookiePersistentTime {
            get {
                return this.CookiePersistentTimeField;
            }
            set {
                this.CookiePersistentTimeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public int MaxConnectionCount {
            get {
                return this.MaxConnectionCountField;
            }
            set {
                this.MaxConnectionCountField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public string Protocol {
            get {
                return this.ProtocolField;
            }
            set {
                this.ProtocolField = value;
            }
        }
    }
}
