/*
 * Checks an ApplyPlacementRestriction request. A missing body becomes a bad-request error, and a
 * blank Group is rejected.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20151201;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class ApplyPlacementRestrictionValidator
    {
        public static void Validate(this ApplyPlacementRestriction model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Group.ValidateNotBlank("Group");
        }

    }

}
