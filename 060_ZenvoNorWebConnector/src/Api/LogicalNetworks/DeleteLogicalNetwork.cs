/*
 * Deletes a logical network named in the path. A blank name is rejected with
 * HttpBadRequestException; otherwise INetworkLogic deletes the network and the operation answers
 * 204 No Content with a null body.
 */
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Responses.v20120304;

namespace ZenvoNor.WebConnector.Api.LogicalNetworks
{
    [SupportedVersion( ApiVersion.v20121020, ApiVersion.v20160708 )]
    class DeleteLogicalNetwork : WebOperationBase<object>
    {
        public string LogicalNetwork { get; set; }

        public DeleteLogicalNetwork( string logicalNetwork )
        {
            this.LogicalNetwork = logicalNetwork;
        }

        internal override object InvokeImpl()
        {
            if ( this.LogicalNetwork.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing logicalNetwork parameter." );
            }

            var logic = this.LogicFactory.Get<INetworkLogic>();
            logic.DeleteLogicalNetwork( this.LogicalNetwork );

            // There is no response body, so the status is set to 204 before returning null.
            this.HttpStatusCode = HttpStatusCode.NoContent;
            return null;
        }
    }
}
