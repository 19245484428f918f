namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "ResourceAssignment", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ResourceAssignment : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private long AssignedField;
        
        private double RatioField;
        
        private long TotalField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public long Assigned
        {
            get { return this.AssignedField; }
            set { this.AssignedField = value; }
        }
        
        [DataMember]
        public double Ratio
        {
            get { return this.RatioField; }
            set { this.RatioField = value; }
        }
        
        [DataMember]
        public long Total
        {
            get { return this.TotalField; }
            set { this.TotalField = value; }
        }
    }
}
