namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "TagCloudDroplet", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    public class TagCloudDroplet : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private int CountField;
        
        private long FrequencyField;
        
        private long FreshnessField;
        
        private string KeywordField;
        
        private long PopularityField;
        
        private ConditionTargetType TargetField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public int Count
        {
            get { return this.CountField; }
            set { this.CountField = value; }
        }
        
        [DataMember]
        public long Frequency
        {
            get { return this.FrequencyField; }
            set { this.FrequencyField = value; }
        }
        
        [DataMember]
        public long Freshness
        {
            get { return this.FreshnessField; }
            set { this.FreshnessField = value; }
        }
        
        [DataMember]
        public string Keyword
        {
            get { return this.KeywordField; }
            set { this.KeywordField = value; }
        }
        
        [DataMember]
        public long Popularity
        {
            get { return this.PopularityField; }
            set { this.PopularityField = value; }
        }
        
        [DataMember]
        public ConditionTargetType Target
        {
            get { return this.TargetField; }
            set { this.TargetField = value; }
        }
    }
}
