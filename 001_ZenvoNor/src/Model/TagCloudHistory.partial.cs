namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DebuggerStepThrough]
    [DataContract(Name = "TagCloudHistory", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class TagCloudHistory : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private ConditionFormulaType FormulaField;
        
        private ConditionTargetType TargetField;
        
        private string ValueField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public ConditionFormulaType Formula
        {
            get { return this.FormulaField; }
            set { this.FormulaField = value; }
        }
        
        [DataMember]
        public ConditionTargetType Target
        {
            get { return this.TargetField; }
            set { this.TargetField = value; }
        }
        
        [DataMember]
        public string Value
        {
            get { return this.ValueField; }
            set { this.ValueField = value; }
        }
    }
}
