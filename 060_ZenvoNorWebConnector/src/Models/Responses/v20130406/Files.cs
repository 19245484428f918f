using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "Files", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406", ItemName = "File")]
    [DebuggerStepThrough]
    public class Files : List<File>
    {
    }
}
