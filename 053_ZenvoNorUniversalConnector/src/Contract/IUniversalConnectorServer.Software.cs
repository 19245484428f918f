// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Software.cs serves, with its signatures and its usings; generated from that piece.
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using System.Text;
using System.Threading;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Scenario = ZenvoNor.Model.Scenario;
#endregion

namespace ZenvoNor.UniversalConnector { 
	partial interface IUniversalConnectorServer
	{
	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string CreateTemplate(Model.Scenario template, CustomProfile customProfile, Machine machineVM, Guid managerIdentifier, Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DeleteSoftware(Guid softwareIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Model.Scenario QuerySoftware(Guid softwareIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    ScenarioCollection EnumerateSoftware();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail GetSoftwareDetailBySoftwareId(Guid ScenarioIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(Guid serverGroupIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(Guid serverDefinitionIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(Guid virtualManagerIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(Guid dataCenterIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(Guid vmsMachineIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(Guid machineIdentifier);
	}
}
