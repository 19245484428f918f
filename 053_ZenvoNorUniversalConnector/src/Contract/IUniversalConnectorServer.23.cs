// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.23.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.IO;
using System.ComponentModel.DataAnnotations;
using System.IO.Pipes;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        ManagerCollection EnumerateManagerByType(ManagerType managerType);

        [OperationContract]
        ManagerCollection EnumerateManagerByMachineId(Guid machineIdentifier);

        [OperationContract]
        Manager GetVMServerManagerByVmsMachineId(Guid vmServerMachineIdentifier);

        [OperationContract]
        ManagerCollection EnumerateManagerByManagerId(Guid managerIdentifier);

        [OperationContract]
        void CreateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier);

        [OperationContract]
        void UpdateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier);

        [OperationContract]
        void DeleteResource(Guid physicalGroupIdentifier);

        [OperationContract]
        PhysicalGroup QueryResource(Guid physicalGroupIdentifier);

        [OperationContract]
        PhysicalGroupCollection EnumerateResource();

        [OperationContract]
        PhysicalGroupCollection EnumerateResourceTop();

        [OperationContract]
        PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        PhysicalGroupCollection EnumerateResourceByMachineId(Guid machineIdentifier);

        [OperationContract]
        PhysicalGroup GetParentResourceByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        void MoveTreeNode(ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier);
    }
}
