/*
 * Contract for applying a v20160708 alive-monitor request to a server group, given by both its
 * path and its model together with a ServerGroupType.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using m = ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IAliveMonitorLogic : ILogic
	{

		void UpdateAliveMonitorSetting(string groupPath, ZenvoNor.Model.ServerGroup group, ServerGroupType modelType, m.Common.v20160708.AliveMonitor req);
	}
}
