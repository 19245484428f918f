/*
 * Lists all logical networks through INetworkLogic, with one class for each API version range.
 * Each class derives from the previous one but replaces InvokeImpl entirely. It calls the matching
 * numbered EnumerateLogicalNetwork method and wraps the result in that version's own
 * LogicalNetworkList response type. The SupportedVersion attribute on each class gives the range
 * it is declared for; the last class covers v20140410 through v20160708.
 */
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.LogicalNetworks
{
    [SupportedVersion(ApiVersion.v20120304,ApiVersion.v20120304)]
    class EnumerateLogicalNetwork : WebOperationBase<object>
    {
        internal override object InvokeImpl()
        {
            var logic = this.LogicFactory.Get<INetworkLogic>();
            // The unqualified LogicalNetworkList resolves to the v20120304 response type imported
            // at the top of the file.
            var ret = new LogicalNetworkList{ LogicalNetworks = logic.EnumerateLogicalNetwork() };
            return ret;
        }
    }

    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20121020)]
    class EnumerateLogicalNetwork2 : EnumerateLogicalNetwork
    {
        internal override object InvokeImpl()
        {
            var logic = this.LogicFactory.Get<INetworkLogic>();
            // From here on the response types are fully qualified, because each version has its
            // own LogicalNetworkList class and the unqualified name means the v20120304 one.
            var ret = new Models.Responses.v20121020.LogicalNetworkList { LogicalNetworks = logic.EnumerateLogicalNetwork2() };
            return ret;
        }
    }

    [SupportedVersion( ApiVersion.v20130406, ApiVersion.v20130406 )]
    class EnumerateLogicalNetwork3 : EnumerateLogicalNetwork2
    {
        internal override object InvokeImpl()
        {
            var logic = this.LogicFactory.Get<INetworkLogic>();
            var ret = new Models.Responses.v20130406.LogicalNetworkList { LogicalNetworks = logic.EnumerateLogicalNetwork3() };
            return ret;
        }
    }

    [SupportedVersion( ApiVersion.v20131013, ApiVersion.v20131013 )]
    class EnumerateLogicalNetwork4 : EnumerateLogicalNetwork3
    {
        internal override object InvokeImpl()
        {
            var logic = this.LogicFactory.Get<INetworkLogic>();
            var ret = new Models.Responses.v20131013.LogicalNetworkList { LogicalNetworks = logic.EnumerateLogicalNetwork4() };
            return ret;
        }
    }

    [SupportedVersion( ApiVersion.v20140410, ApiVersion.v20160708 )]
    class EnumerateLogicalNetwork5 : EnumerateLogicalNetwork4
    {
        internal override object InvokeImpl()
        {
            var logic = this.LogicFactory.Get<INetworkLogic>();
            var ret = new Models.Responses.v20140410.LogicalNetworkList { LogicalNetworks = logic.EnumerateLogicalNetwork5() };
            return ret;
        }
    }
}
