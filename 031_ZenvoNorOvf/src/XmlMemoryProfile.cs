namespace ZenvoNor.Ovf {
    using System;
    using System.Xml.Serialization;
    using ZenvoNor.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XmlMemoryProfile {
        
        private string unitField;
        
        private long quantityField;
        
        private long shareField;
        
        private long limitField;
        
        private long reservationField;
        
        public XmlMemoryProfile() {
            this.shareField = ((long)(1000));
            this.limitField = ((long)(0));
            this.reservationField = ((long)(0));
        }
        
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        public long Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "1000")]
        public long Share {
            get {
                return this.shareField;
            }
            set {
                this.shareField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        public long Limit {
            get {
                return this.limitField;
            }
            set {
                this.limitField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        public long Reservation {
            get {
                return this.reservationField;
            }
            set {
                this.reservationField = value;
            }
        }

        public ResourceAllocationBase ConvertToModel()
        {
            AllocationUnitsConverter converter = new AllocationUnitsConverter();

            ResourceAllocationBase profile = new ResourceAllocationBase();
            profile.ResourceSubType = "";
            profile.ResourceType = ResourceType.Memory;

            // 換算してMBytesに
            Int64 bytes = converter.Convet(this.Quantity, this.Unit);
            // メガバイトに直す
            bytes = bytes / (1024 * 1024);
            profile.VirtualQuantity = (int)bytes;
            
            profile.Weight = (int)this.Share;
            profile.Limit = (int)this.Limit;
            profile.Reservation = (int)this.Reservation;

            return profile;
        }
    }
}
