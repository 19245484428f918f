/*
 * Checks a CreateHost request. Group and HostName are always required. Template and HostProfile
 * are required unless a manual install is requested on API version v20140410 or later. The outcome
 * is passed to the MachineProfile check, and the network profiles are checked as create requests.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class CreateHostValidator
    {
        public static void Validate(this CreateHost model, ApiVersion ver)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Group.ValidateNotBlank("Group");
            model.HostName.ValidateNotBlank("HostName");

            bool isValidTemplate;
            // Manual install skips the template checks only from v20140410 onward. Older versions
            // require a template even when InstallManually is set.
            if (ver >= ApiVersion.v20140410 && model.InstallManually)
            {
                isValidTemplate = false;
            }
            else
            {
                model.Template.ValidateNotBlank("Template");
                model.HostProfile.Validate();
                isValidTemplate = true;
            }
            // isValidTemplate tells the machine-profile check whether a template was validated on
            // this path.
            model.MachineProfile.ValidateCreateHostRequest(isValidTemplate);
            model.NetworkProfiles.ValidateCreateHostRequest();
        }
    }
}
