/*
 * Cancels a job by its id and answers with the job's detail. A job that has already finished is
 * returned as it is, and no cancel is sent. Otherwise the cancel is requested, the status becomes
 * 202 Accepted, and the detail is read again so that the answer shows the state after the request.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class CancelJob : WebOperationBase<JobDetail>
    {
        public string JobId { get; set; }

        public CancelJob(string jobId)
        {
            JobId = jobId;
        }

        internal override JobDetail InvokeImpl()
        {
            // A blank id is rejected before any lookup.
            if (JobId.IsBlank())
            {
                throw new HttpBadRequestException("Missing JobId parameter.");
            }

            var logic = LogicFactory.Get<IJobLogic>();
            var detail = logic.GetJobDetail<JobDetail>(JobId);

            // If job is completed, it cannot cancel job.
            if (detail.Completed)
            {
                Logger.Info("Job already completed: JobId = {0}", JobId);
                return detail;
            }

            this.Client.CancelJob(JobId);
            HttpStatusCode = HttpStatusCode.Accepted;
            return logic.GetJobDetail<JobDetail>(JobId);
        }
    }
}
