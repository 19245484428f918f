// The universal connector's own service contract: UniversalConnectorServer implements it (29.cs names it
// ZenvoNor.UniversalConnector.IUniversalConnectorServer) and UniversalConnectorHost opens it. The tree had no
// copy; its operations are the server's methods that the clients call, each part beside this file taken from
// one piece of the server with that piece's signatures. The clients' contract (global IUniversalConnectorServer,
// 001) carries arrays where the server uses lists; both have the name IUniversalConnectorServer in the default
// namespace, so they meet on the wire.
using System.ServiceModel;

namespace ZenvoNor.UniversalConnector
{
    [ServiceContract(Name = "IUniversalConnectorServer")]
    public partial interface IUniversalConnectorServer
    {
    }
}
