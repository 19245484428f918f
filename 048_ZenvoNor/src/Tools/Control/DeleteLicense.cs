/*
 * Implements the delete license command, which is reachable under four spellings and passes one
 * license key to the server's DeleteLicense call. ParseParams takes the key from the single
 * parameter, and Invoke then sends it through DeleteLicenseKey.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Control
{
    /// <summary>
    /// C[XL[폜R}hB
    /// </summary>
    [Command("delete license", Help = "COMMANDDeleteLicense", Description = "TargetDeleteLicense")]
    [Command("del license", Alias = "delete license")]
    [Command("dellicense", Alias = "delete license")]
    [Command("deletelicense", Alias = "delete license")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    class DeleteLicense : CommandBase
    {
        private string licenseKey;

        /// <summary>
        /// C[XL[폜B
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            DeleteLicenseKey(proxy, licenseKey);

            Logger.CompleteMessage();

            // Returns null because DeleteLicense gives no job id to report.
            return null;
        }

        /// <summary>
        /// C[XL[폜s
        /// </summary>
        /// <param name="proxy">[U[o</param>
        /// <param name="licenseKey">C[XL[</param>
        private void DeleteLicenseKey(UniversalConnectorServerClient proxy, string licenseKey)
        {
            Logger.StartMessage();

            proxy.DeleteLicense(licenseKey);

            Logger.CompleteMessage();
        }

        /// <summary>
        /// Attribute@Ԍp?B
        /// </summary>
        /// <param name="args">R}hѰ</param>
        /// <returns>²<br />true:³p?<br />false:s³</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // The key comes from the one parameter the attribute declares, read as args[0]. A null
            // or empty value fails the parse with NotFound, so no delete request is sent.
            this.licenseKey = "";

            // Parameters
            // ^p[^uIvV܂Rqw̃搔`FbN;OEX`[vXbh
            this.licenseKey = args[0];

            // LicenseKeyԂȂXbh
            if (string.IsNullOrEmpty(this.licenseKey))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "LicenseKey", this.licenseKey);
                return false;
            }

            Logger.CompleteMessage();
            return true;
        }
    }
}
