// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.DiskArrayAndPartition.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Globalization;
using System.Threading;
using System.Linq;
using System.Net;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateDiskArray(Model.DiskArray diskArray, bool updatePassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteDiskArray(Guid[] diskArrayIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskControllerCollection EnumerateDiskControllerByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskControllerCollection EnumerateDiskControllerByPartsId(Guid partsIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(Guid diskVolumeIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(Guid machineIdentifier, bool rdmToLun);
    }
}
