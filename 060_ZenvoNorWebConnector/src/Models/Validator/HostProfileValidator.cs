/*
 * Validates an optional HostProfile in two ways. One overload checks only Password; the other
 * applies settings that depend on the operating system. Both accept a null profile without error.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class HostProfileValidator {
        /// <summary>
        /// A null profile passes silently, unlike the request bodies, which throw. When present,
        /// only Password is required.
        /// </summary>
        public static void Validate(this HostProfile model) {
            if (model == null) {
                return;
            }

            BaseValidator.ValidateNotBlank(model.Password, "Password");
        }

        /// <summary>
        /// The OS-dependent overload; it does not check Password.
        /// </summary>
        public static void Validate(this HostProfile model, OperatingSystemType osType) {
            if (model == null) {
                return;
            }

            // Windows-family hosts need Timezone, NetworkName and a DomainType that parses. Domain
            // credentials are required only when that type is Domain.
            if (osType.IsWindowsFamily()) {
                BaseValidator.ValidateNotBlank(model.Timezone, "Timezone");

                // DomainType is parsed before NetworkName is checked, so an invalid DomainType is
                // reported first.
                var domainType = model.DomainType.ToEnum<DomainType>("DomainType");
                BaseValidator.ValidateNotBlank(model.NetworkName, "NetworkName");
                if (domainType == DomainType.Domain) {
                    BaseValidator.ValidateNotBlank(model.DomainAccount, "DomainAccount");
                    BaseValidator.ValidateNotBlank(model.DomainPassword, "DomainPassword");
                }
            }

            // LicenseMode is optional. MaxConnection must pass the range check from 1 to 99999
            // only on Windows Server hosts in PerSeat mode.
            if (osType.IsWindowsServer() && model.LicenseMode.IsNotBlank()) {
                var licenseMode = model.LicenseMode.ToEnum<LicenseMode>("LicenseMode");
                if (licenseMode == LicenseMode.PerSeat) {
                    BaseValidator.ValidateRange(model.MaxConnection, "MaxConnection", 1, 99999);
                }
            }

        }

    }
}
