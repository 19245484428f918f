using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20140410
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContract(Name = "TemplateDetails", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20140410", ItemName = "TemplateDetail")]
    [DebuggerStepThrough]
    public class TemplateDetails : List<TemplateDetail>
    {
    }
}
