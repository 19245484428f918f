/*
 * Writes job details, deployed software settings and manager operations to the log.
 */
using m = ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Logics
{
	public interface ILoggerLogic : ILogic
	{
		void DumpJobDetail(ZenvoNor.WebConnector.Models.Responses.v20110902.JobDetail jobDetail);
		void LogSoftwares(m.Common.v20151201.DeploySoftwareSettings softwares);
		void OutputLog(string operation, ZenvoNor.Model.Manager manager);
	}
}
