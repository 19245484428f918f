// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.14.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string[] CreateReport(Guid targetId, string definitionFile, string outputFile, DateTime startTime, TimeSpan period, TimeSpan interval);
    }
}
