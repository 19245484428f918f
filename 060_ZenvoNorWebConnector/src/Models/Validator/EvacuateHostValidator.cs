/*
 * Rejects an EvacuateHost request that has no body as a bad request, and otherwise requires
 * SourceHostSystem to be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class EvacuateHostValidator {
        public static void Validate(this EvacuateHost model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }

            BaseValidator.ValidateNotBlank(model.SourceHostSystem, "SourceHostSystem");
        }
    }
}
