/*
 * Validates a DeploySoftware request. It needs a body, at least one target given as Hosts or
 * Group, and Softwares whenever Hosts are listed.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class DeploySoftwareValidator {
        public static void Validate(this DeploySoftware model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }

            // Either target form is enough; the check fails only when both are missing.
            if (model.Hosts.IsEmpty() && model.Group.IsBlank()) {
                throw new HttpArgumentNullException("Hosts or Group");
            }

            // A request that names only a Group passes with no Softwares. Softwares become
            // required only once Hosts are listed.
            if (model.Hosts.IsNotEmpty() && model.Softwares.IsEmpty()) {
                throw new HttpArgumentEmptyException("Softwares", model.Softwares);
            }
        }
    }
}
