// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.OperationsByPath.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

// using sentences for SVP
using System.Threading;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using Machine = ZenvoNor.Model.Machine;
using Scenario = ZenvoNor.Model.Scenario;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
// using sentences for SVP

namespace ZenvoNor.UniversalConnector
{
	partial interface IUniversalConnectorServer
	{
	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String PoolMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String PowerOffMachineByPath(String serverGroupPath, String[] machineNameList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String RebootMachineByPath(String serverGroupPath, String[] machineNameList, bool isQuick);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String PowerOnMachineByPath(String serverGroupPath, String[] machineNameList, bool isQuick);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String DistributeSoftwareByPath(String serverGroupPath, bool isCompulsion, bool isSequential, String software);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String DistributeSoftwareToMachineByPath(String serverGroupPath, String machineName, bool isCompulsion, bool isSoft, String software);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String SetMaintenanceStatusByGroupPath(bool status, String serverGroupPath, String machineName);
	}
}
