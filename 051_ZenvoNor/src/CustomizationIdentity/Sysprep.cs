/*
 * Drives placeholder substitution across a sysprep answer file. Convert builds every section
 * object from a CustomProfile. The Replace methods first rewrite TaltanorCustom marker tags into
 * brace placeholders, then let each non-null section substitute its own values in a fixed order.
 * Replace adds GuiRunOnce to the common sections, while ReplaceToXml also fills regional settings
 * and TCP/IP values for a given interface spec. A section left null is skipped, so its
 * placeholders stay in the text.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;


using ZenvoNor.Model;

namespace ZenvoNor.CustomizationIdentity
{
    public class Sysprep
    {
        #region Properties

        public RegionalSettings RegionalSettings { get; set; }
        public GuiRunOnce GuiRunOnce { get; set; }
        public GuiUnattended GuiUnattended { get; set; }
        public Identification Identification { get; set; }
        public LicenseFilePrintData LicenseFilePrintData { get; set; }
        public UserData UserData { get; set; }
        public TcpIp TcpIp { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// Example: &lt;TaltanorCustomAdminPassword/&gt; becomes an AdministratorPassword element
        /// containing {ADMIN_PASSWORD}, which GuiUnattended.Replace fills later in ReplaceCommon.
        /// </summary>
        public String ReplaceFromXmlTagToCustomFormat(String baseString)
        {
            // XMLタグ文字列の置換
            // タグ名がなければXMLタグは除去する
            var s1 = ReplaceFromXmlTagToCustomFormat(baseString
                , "(<TaltanorCustomAdminPassword\\s*/>|<TaltanorCustomAdminPassword>\\s*</TaltanorCustomAdminPassword>)"
                , m => @"<AdministratorPassword><Value>{ADMIN_PASSWORD}</Value><PlainText>true</PlainText></AdministratorPassword>"
                );
            // The admin password tag must be rewritten first; <TaltanorCustom/> with no name is
            // removed, and <TaltanorCustom>X</TaltanorCustom> becomes {X}.
            var s2 = ReplaceFromXmlTagToCustomFormat(s1
                , "(<TaltanorCustom\\s*/>|<TaltanorCustom>\\s*(?<tagName>.+?)?\\s*</TaltanorCustom>)"
                , m =>
                {
                    // NOTE: 1.ADMIN_PASSWORD & 2-8-3.AdministratorPasswordで<TaltanorCustomAdminPassword/>と
                    // <TaltanorCustom />を識別できないので、互換性担保の為、後者を優先して置換する
                    var tagName = m.Groups["tagName"].Value;
                    // The leading \s* and the lazy group trim surrounding spaces, so
                    // <TaltanorCustom> DOMAIN_NAME </TaltanorCustom> gives {DOMAIN_NAME}.
                    if (String.IsNullOrEmpty(tagName))
                    {
                        return String.Empty;
                    }

                    return String.Format(@"{{{0}}}", tagName);
                }
                );

            return s2;
        }

        private String ReplaceFromXmlTagToCustomFormat(String baseString, String format, Func<Match, String> action)
        {
            // The pattern is compiled per call; tag names are taken verbatim, so any text inside
            // TaltanorCustom becomes a placeholder.
            var r = new Regex(format);
            // Each match is replaced by the evaluator's return value, and text outside matches is
            // left as is.
            return r.Replace(baseString, new MatchEvaluator(action));
        }

        /// <summary>
        /// Null or empty input is returned unchanged. The tag rewrite must run before the sections,
        /// so that generated placeholders such as {ADMIN_PASSWORD} exist when GuiUnattended runs.
        /// An exception from any section propagates out of this method.
        /// </summary>
        public String ReplaceCommon(String baseString)
        {
            var inputLine = baseString;
            if (String.IsNullOrEmpty(inputLine))
            {
                return inputLine;
            }

            inputLine = ReplaceFromXmlTagToCustomFormat(inputLine);

            //guiUnattended置き換え
            if (GuiUnattended != null)
            {
                inputLine = GuiUnattended.Replace(inputLine);
            }

            //Identification置き換え
            if (Identification != null)
            {
                inputLine = Identification.Replace(inputLine);
            }

            //license-file-print-data置き換え
            if (LicenseFilePrintData != null)
            {
                inputLine = LicenseFilePrintData.Replace(inputLine);
            }

            //UserData置き換え
            if (UserData != null)
            {
                inputLine = UserData.Replace(inputLine);
            }

            return inputLine;
        }

        /// <summary>
        /// handle/replaceTags：メイン処理
        /// </summary>
        public String Replace(String baseString)
        {
            // Builds on ReplaceCommon, so marker tags and the common sections are already handled.
            // TcpIp is not applied here, so its placeholders remain, and GuiRunOnce uses its
            // Replace rather than its ReplaceToXml.
            var inputLine = ReplaceCommon(baseString);
            if (String.IsNullOrEmpty(inputLine))
            {
                return inputLine;
            }

            // NOTE: マイグレーション対象として、このSysprepではRegionalSettingsを置換しない
            // Sysprepへの代入とその置換は、別のSsc処理にあると考える

            //guiRunOnce置き換え
            if (GuiRunOnce != null)
            {
                inputLine = GuiRunOnce.Replace(inputLine);
            }

            return inputLine;
        }

        /// <summary>
        /// handle/replaceTags：
        /// </summary>
        /// <returns></returns>
        public String ReplaceToXml(String baseString, TcpIp.InterfaceSpec ifSpec)
        {
            // After the common sections come regional settings, then GuiRunOnce, then TcpIp;
            // ifSpec is passed only to TcpIp.
            var inputLine = ReplaceCommon(baseString);
            if (String.IsNullOrEmpty(inputLine))
            {
                return inputLine;
            }

            //regional置き換え
            if (RegionalSettings != null)
            {
                inputLine = RegionalSettings.Replace(inputLine);
            }

            //guiRunOnce置き換え
            if (GuiRunOnce != null)
            {
                inputLine = GuiRunOnce.ReplaceToXml(inputLine);
            }

            //TcpIP置き換え
            if (TcpIp != null)
            {
                inputLine = TcpIp.ReplaceToXml(inputLine, ifSpec);
            }

            return inputLine;
        }

        #endregion

        #region ConvertXmlDefinition

        /// <summary>
        /// CustomProfile：Sysprepクラスを生成する。
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static Sysprep Convert(CustomProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            // Every section's Convert is called, even when its source data is null. A section that
            // comes back null, such as Identification for an Unknown domain type, is then skipped
            // by the Replace methods. RegionalSettings reads the culture of the running thread,
            // not the profile.
            return new Sysprep()
            {
                RegionalSettings = CustomizationIdentity.RegionalSettings.Convert(),
                GuiRunOnce = CustomizationIdentity.GuiRunOnce.Convert(profile),
                GuiUnattended = CustomizationIdentity.GuiUnattended.Convert(profile.AccountProfiles, profile.OrganizedDefinition),
                Identification = CustomizationIdentity.Identification.Convert(profile.OsCustomDefinition),
                LicenseFilePrintData = CustomizationIdentity.LicenseFilePrintData.Convert(profile.OrganizedDefinition),
                UserData = CustomizationIdentity.UserData.Convert(profile.OsCustomSetting, profile.OrganizedDefinition),
                TcpIp = CustomizationIdentity.TcpIp.Convert(profile)
            };
        }

        #endregion
    }
}
