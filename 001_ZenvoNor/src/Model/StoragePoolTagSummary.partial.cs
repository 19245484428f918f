namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "StoragePoolTagSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class StoragePoolTagSummary : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private int AllDiskVolumeCountField;
        
        private long ConsumedSizeField;
        
        private DiskArray[] DiskArrayListField;
        
        private int DiskVolumeCountField;
        
        private long MaxVolumeSizeField;
        
        private long PhysicalSizeField;
        
        private long SizeField;
        
        private string TagNameField;
        
        private long UsageField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public int AllDiskVolumeCount
        {
            get { return this.AllDiskVolumeCountField; }
            set { this.AllDiskVolumeCountField = value; }
        }
        
        [DataMember]
        public long ConsumedSize
        {
            get { return this.ConsumedSizeField; }
            set { this.ConsumedSizeField = value; }
        }
        
        [DataMember]
        public DiskArray[] DiskArrayList
        {
            get { return this.DiskArrayListField; }
            set { this.DiskArrayListField = value; }
        }
        
        [DataMember]
        public int DiskVolumeCount
        {
            get { return this.DiskVolumeCountField; }
            set { this.DiskVolumeCountField = value; }
        }
        
        [DataMember]
        public long MaxVolumeSize
        {
            get { return this.MaxVolumeSizeField; }
            set { this.MaxVolumeSizeField = value; }
        }
        
        [DataMember]
        public long PhysicalSize
        {
            get { return this.PhysicalSizeField; }
            set { this.PhysicalSizeField = value; }
        }
        
        [DataMember]
        public long Size
        {
            get { return this.SizeField; }
            set { this.SizeField = value; }
        }
        
        [DataMember]
        public string TagName
        {
            get { return this.TagNameField; }
            set { this.TagNameField = value; }
        }
        
        [DataMember]
        public long Usage
        {
            get { return this.UsageField; }
            set { this.UsageField = value; }
        }
    }
}
