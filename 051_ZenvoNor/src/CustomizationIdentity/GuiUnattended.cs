/*
 * Fills the placeholders of a GuiUnattended answer-file section. Convert builds an instance from
 * account profiles and an organized definition, and Replace later substitutes the admin password,
 * the time-zone code and name, and XML fragments produced by each LocalAccount. Convert takes the
 * password from the first account that is both administrator and built-in, and turns every account
 * into a LocalAccount. Replace handles a placeholder only when it appears in the text, so a
 * missing value fails only when the template asks for it. The static helpers classify accounts
 * through LocalAccount's role and built-in checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using ZenvoNor.Model;

namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// GuiUnattendedタグ用クラス
    /// </summary>
    public class GuiUnattended
    {
        /// <summary>
        /// Placeholder tokens are matched verbatim, and String.Replace substitutes every occurrence
        /// of each one.
        /// </summary>
        const String PASSWORD_PARAM = "{ADMIN_PASSWORD}";
        const String TIMEZONECODE_PARAM = "{TIME_ZONE_CODE}";
        const String TIMEZONENAME_PARAM = "{TIME_ZONE_NAME}";
        const String LOCAL_ACCOUNT_LIST_PARAM = "{LOCAL_ACCOUNT_LIST}";
        const String ASYNC_COMMAND_LIST_PARAM = "{ASYNC_COMMAND_LIST}";

        #region propaties

        public Password Password { get; set; }

        public TimeZoneInformation TimeZone { get; set; }

        /// <summary>
        /// LocalAccounts
        /// </summary>
        public IEnumerable<LocalAccount> LocalAccounts { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Null or empty input is returned unchanged. A password or time-zone placeholder with no
        /// value throws ArgumentNullException, with the message built from resources. Both account
        /// lists become empty text when there are no accounts, because Aggregate throws on an empty
        /// sequence.
        /// </summary>
        public String Replace(String baseString)
        {
            var xml = baseString;

            if (String.IsNullOrEmpty(baseString))
            {
                return xml;
            }

            if (xml.Contains(PASSWORD_PARAM))
            {
                if (Password == null || Password.Value == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_PASSWORD));
                }

                xml = xml.Replace(PASSWORD_PARAM, Password.Value);
            }

            if (xml.Contains(TIMEZONECODE_PARAM))
            {
                if (TimeZone == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_TIMEZONE));
                }

                // Both time-zone placeholders share the same null check, so a template with only
                // one of them still needs TimeZone.
                xml = xml.Replace(TIMEZONECODE_PARAM, TimeZone.TimeZoneCode.ToString());
            }

            if (xml.Contains(TIMEZONENAME_PARAM))
            {
                if (TimeZone == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_TIMEZONE));
                }

                xml = xml.Replace(TIMEZONENAME_PARAM, TimeZone.TimeZoneName);
            }

            if (xml.Contains(LOCAL_ACCOUNT_LIST_PARAM))
            {
                if (LocalAccounts == null || LocalAccounts.Count() == 0)
                {
                    xml = xml.Replace(LOCAL_ACCOUNT_LIST_PARAM, "");
                }
                else
                {
                    // Fragments are concatenated in account order. Built-in accounts contribute an
                    // empty string, so for two accounts where one is built-in, only one
                    // LocalAccount element appears.
                    xml = xml.Replace(LOCAL_ACCOUNT_LIST_PARAM,
                        LocalAccounts.Select(l => l.ReplaceToXml()).Aggregate((a, b) => a + b));
                }
            }

            if (xml.Contains(ASYNC_COMMAND_LIST_PARAM))
            {
                if (LocalAccounts == null || LocalAccounts.Count() == 0)
                {
                    xml = xml.Replace(ASYNC_COMMAND_LIST_PARAM, "");
                }
                else
                {
                    // order starts at 1 and is passed by reference, so only accounts that yield a
                    // command advance it. For example, accounts A (Controller), B (no role) and C
                    // (WsMan) produce commands with Order 1 and 2, and B adds nothing.
                    var order = 1;
                    xml = xml.Replace(ASYNC_COMMAND_LIST_PARAM,
                        LocalAccounts.Select(l => l.ReplaceToAsyncCommandXml(ref order)).Aggregate((a, b) => a + b));
                }
            }

            return xml;
        }

        #endregion

        #region ConvertXmlDefinition

        /// <summary>
        /// Returns null only when both inputs are null. Otherwise it returns an instance even if
        /// nothing could be filled, leaving Password, TimeZone or LocalAccounts null. A time-zone
        /// code that does not parse as an integer is ignored. The built-in administrator also
        /// appears among LocalAccounts, but its ReplaceToXml fragment is empty.
        /// </summary>
        public static GuiUnattended Convert(IList<AccountProfile> accounts, OrganizedDefinition definition)
        {
            if (accounts == null && definition == null)
            {
                return null;
            }

            var gui = new GuiUnattended();

            //ビルトインの管理者を取得
            var builtin = GetBuiltinAdministrator(accounts);
            if (builtin != null)
            {
                if (!String.IsNullOrEmpty(builtin.Password))
                {
                    gui.Password = new Password();
                    gui.Password.IsPlainText = true;
                    // The stored password is passed through Encoding.Decode and marked as plain
                    // text.
                    gui.Password.Value = Encoding.Decode(builtin.Password);
                }
            }

            if (definition != null)
            {
                if (!String.IsNullOrEmpty(definition.TimezoneCustomCode))
                {
                    //カスタムコードからタイムゾーンを取得
                    int code = -1;
                    if (Int32.TryParse(definition.TimezoneCustomCode, out code))
                    {
                        gui.TimeZone = TimeZones.GetTimeZoneByCode(code);
                    }
                }
            }

            // A null list becomes an empty array, so with no accounts LocalAccounts stays null,
            // which Replace treats the same as an empty list.
            var ac = accounts == null ? new AccountProfile[0] : accounts.ToArray();
            if (ac.Length > 0)
            {
                gui.LocalAccounts = ac.Select(u => LocalAccount.Convert(u)).ToArray();
            }

            return gui;
        }

        /// <summary>
        /// Returns the first match in list order, or null when the list is null or no account
        /// matches.
        /// </summary>
        public static AccountProfile GetBuiltinAdministrator(IList<AccountProfile> accounts)
        {
            if (accounts == null)
            {
                return null;
            }

            //ビルトインの管理者のみ抜き出す
            return accounts.FirstOrDefault(a => IsBuiltinAdministrator(a));
        }

        /// <summary>
        /// Never returns null: a null list yields an empty array, and the remaining accounts keep
        /// their order.
        /// </summary>
        public static AccountProfile[] GetNoBuiltinAdministrator(IList<AccountProfile> accounts)
        {
            if (accounts == null)
            {
                return new AccountProfile[0];
            }

            //ビルトインの管理者を除く
            return accounts.Where(a => !IsBuiltinAdministrator(a)).ToArray();
        }

        /// <summary>
        /// An account matches only when its role flags include Administrator and its Builtin flag
        /// is set; a non-built-in administrator does not match.
        /// </summary>
        public static Boolean IsBuiltinAdministrator(AccountProfile account)
        {
            return LocalAccount.IsAdministrator(account) && LocalAccount.IsBuiltin(account);
        }

        #endregion
    }
}
