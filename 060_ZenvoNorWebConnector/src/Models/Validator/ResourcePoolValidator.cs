/*
 * Checks an UpdateOrCreateResourcePool request. ParentGroup, Type and vCPU with its Type are
 * required. The vCPU Type is parsed to an enum that selects the allowed range for vCPU.Value.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class ResourcePoolValidator
    {
        public static void Validate(this UpdateOrCreateResourcePool model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.ParentGroup.ValidateNotBlank("ParentGroup");
            model.Type.ValidateNotBlank("Type");
            model.vCPU.ValidateNotNull("vCPU");
            model.vCPU.Type.ValidateNotBlank("vCPU.Type");
            var t = model.vCPU.Type.ToEnum<WebVcpuAllocationType>("vCPU.Type");
            // Speed allows 1..999999 and PerCore allows 1..100000. Any other allocation type
            // leaves Value unchecked.
            switch (t)
            {
                case WebVcpuAllocationType.Speed:
                    model.vCPU.Value.ValidateRange("vCPU.Value", 1, 999999);
                    break;
                case WebVcpuAllocationType.PerCore:
                    model.vCPU.Value.ValidateRange("vCPU.Value", 1, 100000);
                    break;
            }
        }
    }
}
