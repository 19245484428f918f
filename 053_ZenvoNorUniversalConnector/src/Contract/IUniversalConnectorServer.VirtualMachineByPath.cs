// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.VirtualMachineByPath.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Net;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Linq;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;

using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	partial interface IUniversalConnectorServer
	{
	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DistributeSoftwareToMachineByName(string machineName, string software);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string CreateVMByPath(string serverGroupPath, string vmName, string vmsName, string vmfsName, string netInfo);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string MoveVMByPath(string serverGroupPath, string vmName, string netInfo);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DeleteVMByPath(string serverGroupPath, string vmName, bool deleteDisk);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string RemoveVMByPath(string serverGroupPath, string vmName);
	}
}
