using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    /// <summary>
    /// Adds nothing to LogicBase here, but it is still registered as an ILogic.
    /// </summary>
    internal class SoftwareLogic: LogicBase, ILogic
    {
    }
}
