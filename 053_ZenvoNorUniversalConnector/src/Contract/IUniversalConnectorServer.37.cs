// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.37.cs serves, with its signatures and its usings; generated from that piece.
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
        string UpdateDiskArray(Model.DiskArray diskArray, bool updatePassword);

        [OperationContract]
        string DeleteDiskArray(Guid[] diskArrayIds);

        [OperationContract]
        Model.DiskControllerCollection EnumerateDiskControllerByMachineId(Guid machineIdentifier);

        [OperationContract]
        Model.DiskControllerCollection EnumerateDiskControllerByPartsId(Guid partsIdentifier);

        [OperationContract]
        Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(Guid diskVolumeIdentifier);

        [OperationContract]
        Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(Guid machineIdentifier, bool rdmToLun);
    }
}
