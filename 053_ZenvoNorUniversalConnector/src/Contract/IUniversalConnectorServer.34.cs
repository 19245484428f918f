// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.34.cs serves, with its signatures and its usings; generated from that piece.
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
	    string CreateTemplate(Model.Scenario template, CustomProfile customProfile, Machine machineVM, Guid managerIdentifier, Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword);

	    [OperationContract]
	    string DeleteSoftware(Guid softwareIdentifier);

	    [OperationContract]
	    Scenario QuerySoftware(Guid softwareIdentifier);

	    [OperationContract]
	    ScenarioCollection EnumerateSoftware();

	    [OperationContract]
	    InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    SoftwareDetail GetSoftwareDetailBySoftwareId(Guid scenarioIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(Guid serverGroupIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(Guid serverDefinitionIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(Guid virtualManagerIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(Guid dataCenterIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(Guid vmsMachineIdentifier);

	    [OperationContract]
	    SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(Guid machineIdentifier);
	}
}
