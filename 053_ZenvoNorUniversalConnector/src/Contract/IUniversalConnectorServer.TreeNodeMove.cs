// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.TreeNodeMove.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Collections;
using System.Globalization;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;
using PartsGroupDao = ZenvoNor.ConfigurationManagement.Dao.PartsGroup;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
// for PXEBoot

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void MoveTreeNodes(ViewType viewType, Guid[] targetIdentifierList, Guid destinationIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteMachine(Guid[] machineIdentifierList);
    }
}
