// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.8.2.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        IEnumerable<MachineDetail> EnumerateReplicaMachineDetailByScenarioImageId(Guid scenarioImageId);

        [OperationContract]
        MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(Guid scenarioImageId);

        [OperationContract]
        int GetDifferentialCloneInstalledCount(Guid scenarioImageId);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateDifferentialCloneVMByScenarioImageId(Guid scenarioImageId);
    }
}
