/*
 * Reads job details, either a single job as any JobDetail subtype that has a public parameterless
 * constructor, or a batch given as an array of ids.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models.Common;
using ms = ZenvoNor.WebConnector.Models.Common;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using msr = ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Base;


namespace ZenvoNor.WebConnector.Logics
{
	public interface IJobLogic : ILogic
	{
		T GetJobDetail<T>(string jobId)
			where T : JobDetail, new();
		msr.v20110902.JobDetails EnumerateJobDetailByIds(string[] jobIds);
	}
}
