namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Parts", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Parts : ModelBase {
        
        private string AddressField;
        
        private string ConnectedDeviceField;
        
        private string DescriptionField;
        
        private bool DisabledField;
        
        private string ExpandedAddressField;
        
        private ZenvoNor.HardwareStatus HardwareStatusField;
        
        private System.Guid IdentifierField;
        
        private int LimitField;
        
        private string LocationField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus ManagedSubStatusField;
        
        private string NameField;
        
        private string ProductField;
        
        private int QuantityField;
        
        private int ReservationField;
        
        private string ShareValueField;
        
        private int SpecField;
        
        private ZenvoNor.PartsType TypeField;
        
        private System.Guid UuidField;
        
        private string VersionField;
        
        private bool VirtualFlagField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                this.AddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConnectedDevice {
            get {
                return this.ConnectedDeviceField;
            }
            set {
                this.ConnectedDeviceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Disabled {
            get {
                return this.DisabledField;
            }
            set {
                this.DisabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExpandedAddress {
            get {
                return this.ExpandedAddressField;
            }
            set {
                this.ExpandedAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.HardwareStatus HardwareStatus {
            get {
                return this.HardwareStatusField;
            }
            set {
                this.HardwareStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Limit {
            get {
                return this.LimitField;
            }
            set {
                this.LimitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Product {
            get {
                return this.ProductField;
            }
            set {
                this.ProductField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reservation {
            get {
                return this.ReservationField;
            }
            set {
                this.ReservationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShareValue {
            get {
                return this.ShareValueField;
            }
            set {
                this.ShareValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Spec {
            get {
                return this.SpecField;
            }
            set {
                this.SpecField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.PartsType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.UuidField;
            }
            set {
                this.UuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VirtualFlag {
            get {
                return this.VirtualFlagField;
            }
            set {
                this.VirtualFlagField = value;
            }
        }
    }
}
