using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>Operation to get job detail.</summary>
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20160708)]
    internal class GetJobDetail : WebOperationBase<JobDetail>
    {
        /// <summary>Gets or sets the job id.</summary>
        public string JobId { get; set; }

        /// <summary>Gets a value indicating whether to enable log.</summary>
        protected override bool Logging { get { return Config.Default.GetJob_EnableLog; } }

        /// <summary>Initializes a new instance of the <see cref="GetJobDetail"/> class.</summary>
        public GetJobDetail(string jobId)
        {
            JobId = jobId;
        }

        internal override JobDetail InvokeImpl()
        {
            // A blank id gets a 400 before any lookup.
            if (JobId.IsBlank())
            {
                throw new HttpBadRequestException("Missing JobId parameter.");
            }

            IJobLogic JobLogic = LogicFactory.Get<IJobLogic>();

            return JobLogic.GetJobDetail<JobDetail>(JobId);
        }
    }
}
