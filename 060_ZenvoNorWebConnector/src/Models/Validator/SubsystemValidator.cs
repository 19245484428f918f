/*
 * Checks any SubsystemBase request by requiring a body and a non-blank Type.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Common.v20160708;
using System;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class SubsystemValidator
    {
        public static void Validate(this SubsystemBase model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Type.ValidateNotBlank("Type");
        }

    }

}
