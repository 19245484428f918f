using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    /// <summary>
    /// v20140410 variant; keeps the v20131013 port group and address pool types.
    /// </summary>
    public class LogicalNetworkLogic : Impl.v20131013.LogicalNetworkLogic 
    {
        /// <summary>
        /// Only the network response type changes for this version.
        /// </summary>
        internal override LogicalNetworkBase CreateLogicalNetwork()
        {
            return new ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetwork();
        }
    }
}
