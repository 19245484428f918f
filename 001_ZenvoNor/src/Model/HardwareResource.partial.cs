namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "HardwareResource", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class HardwareResource : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private int LimitField;
        
        private int ReservationField;
        
        private int VirtualQuantityField;
        
        private int WeightField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public int Limit
        {
            get { return this.LimitField; }
            set { this.LimitField = value; }
        }
        
        [DataMember]
        public int Reservation
        {
            get { return this.ReservationField; }
            set { this.ReservationField = value; }
        }
        
        [DataMember]
        public int VirtualQuantity
        {
            get { return this.VirtualQuantityField; }
            set { this.VirtualQuantityField = value; }
        }
        
        [DataMember]
        public int Weight
        {
            get { return this.WeightField; }
            set { this.WeightField = value; }
        }

        // another version's member, which 024's summary trace reads: when the values were taken
        [DataMember]
        public System.DateTime Checkpoint { get; set; }
    }
}
