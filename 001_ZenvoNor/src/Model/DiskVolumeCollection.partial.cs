namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [CollectionDataContract(Name = "DiskVolumeCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "DiskVolume")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    public class DiskVolumeCollection : List<DiskVolume>
    {
    }
}
