/*
 * Checks an UpdateOrCreateSubResourcePool request. Type is required, an empty Resources list is
 * allowed, and each listed resource must have a non-blank Name.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class SubResourcePoolValidator
    {
        public static void Validate(this UpdateOrCreateSubResourcePool model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Type.ValidateNotBlank("Type");

            if (model.Resources.IsEmpty())
            {
                // space OK
            }
            else
            {
                foreach (var r in model.Resources.AsSafeEnumerable())
                {
                    r.Name.ValidateNotBlank("Resources.Name");
                }
            }
        }
    }
}
