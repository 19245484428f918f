/*
 * Rejects a Collect request that has no body as a bad request, and otherwise requires its Type to
 * be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class CollectValidator {
        public static void Validate(this Collect model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Type, "Type");
        }
    }
}
