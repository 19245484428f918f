/*
 * Validates a logical network request body and holds the string extensions that check firewall IP
 * address settings.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class LogicalNetworkValidator {

        public static void Validate(this UpdateOrCreateLogicalNetwork model, bool update) {

            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
        }

        /// <summary>
        /// Blank values are skipped, so an optional firewall address field can be left out.
        /// </summary>
        public static void ValidateFirewallSettingIPAddressIfNotBlank(this string v, string paramName) {
            if (v.IsNotBlank()) {
                v.ValidateFirewallSettingIPAddress(paramName);
            }
        }

        public static void ValidateFirewallSettingIPAddress(this string v, string paramName) {
            // The format is picked by separator in this order. A value with a slash goes to the
            // CIDR check even if it also has a hyphen. Otherwise a hyphen selects the
            // multi-address check, and anything else is checked as one address.
            if (v.Contains("/")) {
                BaseValidator.ValidateCidrBlockIPAddress(v, paramName);
            }
            else if (v.Contains("-")) {
                BaseValidator.ValidateMultiIPAddress(v, paramName);
            }
            else {
                BaseValidator.ValidateSingleIPAddress(v, paramName);
            }
        }
    }
}
