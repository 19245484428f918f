namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoadBalancerGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LoadBalancerGroup : ModelBase {
        
        private ClientContentType ClientContentTypeField;
        
        private System.Net.IPAddress ClientIpAddressFromField;
        
        private System.Net.IPAddress ClientIpAddressToField;
        
        private System.Uri ClientUrlField;
        
        private string CookieField;
        
        private int CookiePersistentTimeField;
        
        private bool CpuLoadCapacityField;
        
        private int DefaultRealServerCapacityField;
        
        private int DefaultRealServerPortField;
        
        private string DescriptionField;
        
        private ForwardType ForwardTypeField;
        
        private System.Guid IdentifierField;
        
        private LoadBalanceType LoadBalanceTypeField;
        
        private ManagedStatus ManagedStatusField;
        
        private ManagedSubStatus ManagedSubStatusField;
        
        private int MaxConnectionCountField;
        
        private string NameField;
        
        private System.Net.IPAddress NetMaskField;
        
        private int PersistentTimeField;
        
        private bool ProtectFlagField;
        
        private System.Net.IPAddress RangeNetMaskField;
        
        private System.Net.IPAddress SegmentField;
        
        private SessionType SessionTypeField;
        
        private System.Net.IPAddress VirtualIpAddressField;
        
        private string VirtualPortField;
        
        private ProtocolType VirtualProtocolField;
        
        private string VirtualServerNameField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ClientContentType ClientContentType {
            get {
                return this.ClientContentTypeField;
            }
            set {
                this.ClientContentTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressFrom {
            get {
                return this.ClientIpAddressFromField;
            }
            set {
                this.ClientIpAddressFromField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressTo {
            get {
                return this.ClientIpAddressToField;
            }
            set {
                this.ClientIpAddressToField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Uri ClientUrl {
            get {
                return this.ClientUrlField;
            }
            set {
                this.ClientUrlField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cookie {
            get {
                return this.CookieField;
            }
            set {
                this.CookieField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CookiePersistentTime {
            get {
                return this.CookiePersistentTimeField;
            }
            set {
                this.CookiePersistentTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CpuLoadCapacity {
            get {
                return this.CpuLoadCapacityField;
            }
            set {
                this.CpuLoadCapacityField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultRealServerCapacity {
            get {
                return this.DefaultRealServerCapacityField;
            }
            set {
                this.DefaultRealServerCapacityField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultRealServerPort {
            get {
                return this.DefaultRealServerPortField;
            }
            set {
                this.DefaultRealServerPortField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ForwardType ForwardType {
            get {
                return this.ForwardTypeField;
            }
            set {
                this.ForwardTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoadBalanceType LoadBalanceType {
            get {
                return this.LoadBalanceTypeField;
            }
            set {
                this.LoadBalanceTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxConnectionCount {
            get {
                return this.MaxConnectionCountField;
            }
            set {
                this.MaxConnectionCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.NetMaskField;
            }
            set {
                this.NetMaskField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PersistentTime {
            get {
                return this.PersistentTimeField;
            }
            set {
                this.PersistentTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectFlag {
            get {
                return this.ProtectFlagField;
            }
            set {
                this.ProtectFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress RangeNetMask {
            get {
                return this.RangeNetMaskField;
            }
            set {
                this.RangeNetMaskField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Segment {
            get {
                return this.SegmentField;
            }
            set {
                this.SegmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SessionType SessionType {
            get {
                return this.SessionTypeField;
            }
            set {
                this.SessionTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress VirtualIpAddress {
            get {
                return this.VirtualIpAddressField;
            }
            set {
                this.VirtualIpAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualPort {
            get {
                return this.VirtualPortField;
            }
            set {
                this.VirtualPortField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProtocolType VirtualProtocol {
            get {
                return this.VirtualProtocolField;
            }
            set {
                this.VirtualProtocolField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualServerName {
            get {
                return this.VirtualServerNameField;
            }
            set {
                this.VirtualServerNameField = value;
            }
        }
    }
}
