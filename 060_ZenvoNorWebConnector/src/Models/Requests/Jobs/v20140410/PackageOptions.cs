using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Common.v20140410
{
    using System.Runtime.Serialization;

    /// <summary>
    /// パッケージオプション一覧
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="PackageOptions", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410", ItemName="PackageOption")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PackageOptions : System.Collections.Generic.List<PackageOption>
    {
    }
}
