/*
 * Fills the license-mode and per-server user-count placeholders. Convert chooses PerSeat, or
 * PerServer with the definition's maximum connection count for any other license mode. Replace
 * writes the mode's enum name into the template and requires the user-count placeholder to be
 * present exactly when the mode is PerServer.
 */
using System;

using ZenvoNor.Model;


namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// LicenseFilePrintData用
    /// </summary>
    public class LicenseFilePrintData
    {
        const String AUTOMODE_PARAM = "{LICENSE_MODE}";
        const String AUTOUSERS_PARAM = "{PER_SERVER}";

        #region Properties

        public LicenseDataMode AutoMode { get; set; }
        public Int32 AutoUsers { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// The text is returned unchanged when it is null, empty or lacks {LICENSE_MODE}; in that
        /// case any {PER_SERVER} is left in place.
        /// </summary>
        public String Replace(String baseString)
        {
            var xml = baseString;

            if (String.IsNullOrEmpty(baseString))
            {
                return xml;
            }

            if (!xml.Contains(AUTOMODE_PARAM))
            {
                return xml;
            }

            // Example: PerServer with AutoUsers 10 turns {LICENSE_MODE} into "PerServer" and
            // {PER_SERVER} into "10". Without the {PER_SERVER} placeholder this throws
            // ArgumentException.
            if (Equals(AutoMode, LicenseDataMode.PerServer))
            {
                if (!xml.Contains(AUTOUSERS_PARAM))
                {
                    throw new ArgumentException(String.Format(
                        Resource.NOT_MATCH_SETTING_WITH_REASON,
                        Resource.KEY_LICENSE_MODE,
                        String.Format(
                            Resource.NOT_FOUND_IN_SYSPREP_FILE,
                            AUTOUSERS_PARAM)));
                }

                return xml.Replace(AUTOMODE_PARAM, Enum.GetName(typeof(LicenseDataMode), AutoMode))
                    .Replace(AUTOUSERS_PARAM, AutoUsers.ToString());
            }
            else
            {
                // In any other mode a {PER_SERVER} placeholder is rejected, since there is no user
                // count to put there.
                if (xml.Contains(AUTOUSERS_PARAM))
                {
                    throw new ArgumentException(String.Format(
                        Resource.NOT_MATCH_SETTING_WITH_REASON,
                        Resource.KEY_LICENSE_MODE,
                        String.Format(
                            Resource.NOT_FOUND_IN_SYSPREP_FILE,
                            AUTOUSERS_PARAM)));
                }

                return xml.Replace(AUTOMODE_PARAM, Enum.GetName(typeof(LicenseDataMode), AutoMode));
            }
        }

        #endregion

        #region ConvertXmlDefinition

        /// <summary>
        /// OsCustomSetting：接続ユーザー数クラスを生成する。
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        public static LicenseFilePrintData Convert(OrganizedDefinition definition)
        {
            if (definition == null)
            {
                return null;
            }

            var license = new LicenseFilePrintData();
            // Any LicenseMode other than PerSeat is treated as PerServer, so AutoUsers is set only
            // in that branch and stays 0 for PerSeat.
            if (Equals(definition.LicenseMode, LicenseMode.PerSeat))
            {
                license.AutoMode = LicenseDataMode.PerSeat;
                return license;
            }
            else
            {
                license.AutoMode = LicenseDataMode.PerServer;
                license.AutoUsers = definition.MaxConnection;
                return license;
            }
        }

        #endregion
    }
}
