/*
 * Turns the job ID returned by a derived operation into the HTTP result. A null ID with status No
 * Content yields an empty reply, and any other null ID an internal server error. A real ID yields
 * an Accepted response carrying the job detail, which is also written to the log.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Logics;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Base class of Execute Job Operation
    /// </summary>
    abstract class ExecuteJobOperationBase : WebOperationBase<JobDetail>
    {
        protected abstract string ExecuteJob();

        internal override JobDetail InvokeImpl()
        {
            var jobId = ExecuteJob();

            // Return as no content when no change in DB
            if (jobId == null && HttpStatusCode == HttpStatusCode.NoContent)
            {
                return null;
            }

            if (jobId == null)
            {
                throw new HttpInternalServerErrorException("Job execution error.");
            }

            HttpStatusCode = HttpStatusCode.Accepted;
            var jobDetail = GetJobDetail(jobId);
            var loggerLogic = LogicFactory.Get<ILoggerLogic>();
            loggerLogic.DumpJobDetail(jobDetail);
            return jobDetail;
        }

        /// <summary>
        /// This lookup can be overridden; by default the job logic fetches the detail by job ID.
        /// </summary>
        protected virtual JobDetail GetJobDetail(string jobId)
        {
            var jobLogic = LogicFactory.Get<IJobLogic>();
            return jobLogic.GetJobDetail<JobDetail>(jobId);
        }
    }
}
