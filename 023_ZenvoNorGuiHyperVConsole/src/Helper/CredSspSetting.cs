/*
 * Reads the local machine registry to decide whether CredSSP is enabled and whether its delegation
 * policy names the Hyper-V console service. Neither property caches anything; each reads the
 * registry on every access, so callers can check before and after a setup step. CredSspEnabled
 * looks at the LSA security package list and the SecurityProviders string. HyperVPolicyEnabled
 * looks at nine credential delegation policy subkeys and needs every one of them to hold the
 * expected value.
 */
using System;
using System.Linq;

using ZenvoNor.Gui.Helper;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Models;

using Microsoft.Win32;

namespace ZenvoNor.Gui.HyperVConsole.Helper
{
    public class CredSspSetting
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(CredSspSetting));

        // 1) SECURITY PACKAGES
        static string SecurityPackagesKey = @"SYSTEM\CurrentControlSet\Control\Lsa";
        static string SecurityPackagesName = @"Security Packages";
        static string SecurityPackagesValue = "tspkg";

        // 2) SecurityProviders
        static string SecurityProvidersKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders";
        static string SecurityProvidersName = @"SecurityProviders";
        static string SecurityProvidersValue = "credssp.dll";

        public bool CredSspEnabled
        {
            get
            {
                // 1) SECURITY PACKAGES
                var securityPackages = RegistryHelper.GetMultiString(
                    Registry.LocalMachine, SecurityPackagesKey, SecurityPackagesName);

                // 2) SecurityProviders
                var securityProviders = RegistryHelper.GetString(
                    Registry.LocalMachine, SecurityProvidersKey, SecurityProvidersName);

                // Starts as true and is cleared by any failed check, so both checks always run and
                // log even after the first one fails.
                bool enabled = true;
                // On Windows 8.1 or later a missing tspkg entry is only logged and leaves enabled
                // unchanged; on earlier systems it clears enabled.
                if (securityPackages == null || !securityPackages.Contains(SecurityPackagesValue))
                {
                    logger.Warn("CredSSP not enabled: '{0}' not contains '{1}\\{2}'",
                        SecurityPackagesValue, SecurityPackagesKey, SecurityPackagesName);
                    if (SystemInfo.IsWindows8_1OrLater)
                    {
                        logger.Info("{0} no longer used on Windows 8.1",
                            SecurityPackagesName);
                    }
                    else
                    {
                        enabled = false;
                    }
                }
                // This is a substring match: a value such as "credssp.dll, other.dll" passes,
                // while a null or empty string fails on every Windows version.
                if (string.IsNullOrEmpty(securityProviders) || !securityProviders.Contains(SecurityProvidersValue))
                {
                    logger.Warn("CredSSP not enabled: '{0}' not contains '{1}\\{2}'",
                        SecurityProvidersValue, SecurityProvidersKey, SecurityProvidersName);
                    enabled = false;
                }
                return enabled;
            }
        }

        // -------------------------------------------------
        // CredSSP is NOT configured as described below.
        // You need to configure CredSSP to allow the delegation of fresh credentials
        // to the Hyper-V console server.
        // Group Policy Object Editor
        // -------------------------------------------------
        // Computer Configuration
        // Administrative Templates
        // System
        // Credentials Delegation
        // Allow Delegating Fresh Credentials
        //   Enabled
        //   "Microsoft Virtual Console Service/CN-Server name>"

        static string PolicyDefaultsKey = @"SYSTEM\CurrentControlSet\Control\Lsa\Credssp\PolicyDefaults\";
        /// <summary>
        /// Each name is appended to PolicyDefaultsKey, whose trailing backslash completes the path,
        /// e.g. ...\PolicyDefaults\AllowFreshCredentials.
        /// </summary>
        static string[] HyperVCredentialSubKeys = new[]
        {
            "AllowDefaultCredentials",
            "AllowDefaultCredentialsDomain",
            "AllowSavedCredentials",
            "AllowSavedCredentialsDomain",
            "AllowFreshCredentials",
            "AllowFreshCredentialsDomain",
            "AllowSavedCredentialsWhenNTLMOnly",
            "AllowFreshCredentialsWhenNTLMOnly",
            "AllowFreshCredentialsWhenNTLMOnlyDomain"
        };
        static string HyperVCredentialName = "Hyper-V";

        /// <summary>
        /// Compared with == against the value named Hyper-V, so the match is exact and
        /// case-sensitive, and a missing value fails.
        /// </summary>
        static string HyperVCredentialValue = "Microsoft Virtual Console Service/*";

        public bool HyperVPolicyEnabled
        {
            get
            {
                // ToList runs the lookup for every subkey before All checks the results, so each
                // mismatching subkey is logged instead of stopping at the first false.
                return HyperVCredentialSubKeys
                    .Select(subkey =>
                        {
                            var value = RegistryHelper.GetString(
                                Registry.LocalMachine, PolicyDefaultsKey + subkey, HyperVCredentialName);
                            var result = value == HyperVCredentialValue;
                            if (!result)
                            {
                                logger.Warn("Invalid CredSSP policy: value=[{0}], key=[{1}]", value, PolicyDefaultsKey + subkey);
                            }
                            return result;
                        })
                    .ToList()
                    .All(ok => ok);
            }
        }
    }
}
