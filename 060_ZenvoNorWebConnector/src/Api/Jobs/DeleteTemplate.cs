/*
 * Deletes one template, found by name, as a job. After requiring a body and a non-blank Name, it
 * looks the template up and passes its identifier, as a one-element array, to
 * Client.DeleteTemplate, returning the job id.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20121020;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20160708)]
    internal class DeleteTemplate : ExecuteJobOperationBase
    {
        #region request body

        public Models.Requests.v20121020.DeleteTemplate Request
        {
            get;
            set;
        }

        #endregion


        public DeleteTemplate(Models.Requests.v20121020.DeleteTemplate req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(Request.Name, "Name");
            Logger.Info("Template = {0}, Image = {1}, HostSystem = {2}", Request.Name, Request.Image, Request.HostSystem);

            var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
            // Only Name selects the template; Image and HostSystem from the request are logged but
            // play no part in the deletion.
            var template = softwareLogic.GetTemplate(Request.Name);
            return Client.DeleteTemplate(new[] { template.Identifier });
        }
}
}
