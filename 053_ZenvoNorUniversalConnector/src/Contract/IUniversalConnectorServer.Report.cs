// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Report.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        // The faults that OperationContract.Invoke throws: Mono's WCF hands the client only
        // declared ones (any other becomes "unable to process the request").
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string[] CreateReport(Guid targetId, string definitionFile, string outputFile, DateTime startTime, TimeSpan period, TimeSpan interval);
    }
}
