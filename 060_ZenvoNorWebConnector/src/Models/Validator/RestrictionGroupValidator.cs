/*
 * Checks an UpdateOrCreateRestrictionGroup request by requiring a body and a non-blank Group.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20151201;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class RestrictionGroupValidator
    {
        public static void Validate(this UpdateOrCreateRestrictionGroup model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Group.ValidateNotBlank("Group");
        }

    }

}
