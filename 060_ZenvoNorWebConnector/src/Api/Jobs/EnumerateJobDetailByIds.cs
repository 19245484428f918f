/*
 * Returns details for a comma-separated list of job ids as a JobDetailList, answering directly
 * instead of starting a job. Logging is overridden to false for this operation. Ids are passed as
 * text to the job logic, and a missing or empty list is rejected with a 400 error.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20130406;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using System;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class EnumerateJobDetailByIds : WebOperationBase<Models.Responses.v20130406.JobDetailList>
    {
        #region request parameter

        public String JobIds
        {
            get;
            set;
        }

        #endregion

        protected override bool Logging
        {
            get { return false; }
        }

        public EnumerateJobDetailByIds(String jobIds)
        {
            JobIds = jobIds;
        }

        internal override JobDetailList InvokeImpl()
        {
            // Request parameter
            if (JobIds.IsBlank()) { throw new HttpBadRequestException("Missing id parameter."); }
            // Empty entries are dropped, so ",," passes the blank check but leaves no ids and
            // fails on the next line with the same message, while "a,,b" gives two ids. Spaces are
            // not trimmed, so " a" stays " a".
            string[] ids = JobIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ids.IsEmpty()) { throw new HttpBadRequestException("Missing id parameter."); }

            Logger.Info("JobIds: {0}", JobIds);

            var jobLogic = LogicFactory.Get<IJobLogic>();
            var jobDetails = jobLogic.EnumerateJobDetailByIds(ids);

            var result = new Models.Responses.v20130406.JobDetailList()
            {
                JobDetails = jobDetails
            };
            return result;
        }
    }
}
