/*
 * Finds managers by machine, name, designator or id, links VM servers and their managers in both
 * directions, and checks whether a manager is a slave.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using m = ZenvoNor.WebConnector.Models;
using mr = ZenvoNor.WebConnector.Models.Responses;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IManagerLogic : ILogic
	{
		Manager GetDpmManager(Machine machine);
		Manager GetDpmManager(string name);
		Machine GetVMServerByManagerName(string managerName);
		Manager GetVMServerManagerByVMServer(Machine vms);
		Manager FindManager(ZenvoNor.WebConnector.Models.ManagerDesignator managerDesignator);
		Manager FindManager(Guid id);
		bool IsSlaveManager(ZenvoNor.Model.Manager manager);
	}
}
