/*
 * Validates an ImportHost request. FileID, Group and HostName are required, and then the host,
 * machine and network profiles are checked with the import-specific rules.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20141225;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class ImportHostValidator {
        public static void Validate(this ImportHost model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.FileID, "FileID");
            BaseValidator.ValidateNotBlank(model.Group, "Group");
            BaseValidator.ValidateNotBlank(model.HostName, "HostName");

            // HostProfile.Validate and MachineProfile.ValidateImportHostRequest both return early
            // on null, so those profiles may be left out.
            model.HostProfile.Validate();
            model.MachineProfile.ValidateImportHostRequest();
            model.NetworkProfiles.ValidateImportHostRequest();
        }
    }
}
