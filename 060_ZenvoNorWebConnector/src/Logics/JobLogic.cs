/*
 * Turns the connector client's job list into web job-detail responses: GetJobDetail maps each sub
 * job of one id, and EnumerateJobDetailByIds calls it once per id. A job is completed only when
 * every sub job is and failed when any is, so an empty sub job list gives completed and not
 * failed.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using WebRequest = ZenvoNor.WebConnector.Models.Requests;

using v20121020 = ZenvoNor.WebConnector.Models.Requests.v20121020;
using v20140410 = ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Logics
{
	public class JobLogic : LogicBase, IJobLogic
	{
		/// <summary>
		/// The job's state from the connector's job list: the job and each of its sub jobs.
		/// </summary>
		public T GetJobDetail<T>(string jobId)
			where T : WebResponse.v20110902.JobDetail, new()
		{
			var results = Client.GetJobList(jobId);
			UniversalConnector.JobInfo[] infos;
			if (results == null || !results.TryGetValue(jobId, out infos) || infos == null)
			{
				// A null result, a missing key and a null entry all count as an unknown job.
				throw new HttpJobNotFoundException(jobId);
			}

			var jobs = new WebResponse.v20110902.Jobs();
			foreach (var info in infos)
			{
				// A sub job with an exception counts as failed, and its progress is then reported
				// as 100.
				var failed = info.HappenedException != null;
				// DateTime.MinValue means no start time and is sent as null; other times use the
				// round-trip "o" format.
				jobs.Add(new WebResponse.v20110902.Job
				{
					Id = info.JobId,
					// A sub job is over once its result is in and it left the normal (running) status.
					Completed = info.Resulted && info.Status != EventActionStatus.Normal,
					Failed = failed,
					StartTime = info.StartTime == System.DateTime.MinValue ? null : info.StartTime.ToString("o"),
					Error = info.HappenedException,
					Summary = info.Summary.IsNotBlank() ? info.Summary : info.Phase,
					Progress = failed ? 100 : info.Progress,
				});
			}

			return new T
			{
				Id = jobId,
				Completed = jobs.All(e => e.Completed),
				Failed = jobs.Any(e => e.Failed),
				Jobs = jobs,
			};
		}

		public WebResponse.v20110902.JobDetails EnumerateJobDetailByIds(string[] jobIds)
		{
			var r = new WebResponse.v20110902.JobDetails();
			foreach (var id in jobIds)
			{
				// An unknown id throws from GetJobDetail, so one bad id fails the whole call and
				// no partial list is returned.
				r.Add(GetJobDetail<WebResponse.v20110902.JobDetail>(id));
			}
			return r;
		}
	}
}
