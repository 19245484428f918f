/*
 * Represents one local account and renders it as answer-file XML fragments. Convert builds it from
 * an AccountProfile by decoding the password, splitting group names and reading role flags.
 * ReplaceToXml emits a LocalAccount element for non-built-in accounts, and
 * ReplaceToAsyncCommandXml emits a numbered RunAsynchronousCommand for accounts with the
 * Controller or WsMan role, advancing a counter shared by the caller. GuiUnattended concatenates
 * these fragments across all accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ZenvoNor.Model;

namespace ZenvoNor.CustomizationIdentity
{
    public class LocalAccount
    {
        public String Username { get; set; }
        public Password Password { get; set; }
        public IEnumerable<String> Groups { get; set; }
        public Boolean Builtin { get; set; }
        public Boolean Administrator { get; set; }
        public Boolean Controller { get; set; }
        public Boolean WsMan { get; set; }
        /// <summary>
        /// Built-in accounts yield an empty string, so they add nothing to the concatenated list.
        /// The fixed template holds all three placeholders, so every branch runs: a null Password
        /// throws ArgumentNullException, and null Groups gives an empty Group element.
        /// </summary>
        public String ReplaceToXml()
        {
            if (Builtin)
            {
                return String.Empty;
            }

            String xml = @"<LocalAccount wcm:action=""add""><Password><Value>{PASSWORD}</Value><PlainText>true</PlainText></Password><Name>{USERNAME}</Name><Group>{GROUPNAMES}</Group></LocalAccount>";
            if (xml.Contains("{PASSWORD}"))
            {
                if (Password == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_PASSWORD));
                }

                // Values are XML-escaped before insertion, so characters such as & or < in a
                // password are encoded in the answer file.
                xml = xml.Replace("{PASSWORD}", System.Security.SecurityElement.Escape(Password.Value));
            }

            if (xml.Contains("{USERNAME}"))
            {
                if (Username == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_USERNAME));
                }

                xml = xml.Replace("{USERNAME}", System.Security.SecurityElement.Escape(Username));
            }

            if (xml.Contains("{GROUPNAMES}"))
            {
                String[] ss = new String[0];
                if (Groups != null)
                {
                    ss = Groups.ToArray<String>();
                }

                // Group names are joined with semicolons, so ["Users", "Admins"] becomes
                // "Users;Admins".
                xml = xml.Replace("{GROUPNAMES}", String.Join(";", ss));
            }

            return xml;
        }

        /// <summary>
        /// When the account has neither the Controller nor the WsMan role, this returns empty text
        /// and leaves order untouched. Otherwise it writes the current order value and increments
        /// it after building the fragment, so the caller's next qualifying account gets the
        /// following number.
        /// </summary>
        public String ReplaceToAsyncCommandXml(ref Int32 order)
        {
            if (!Controller && !WsMan)
            {
                return String.Empty;
            }

            String xml = @"<RunAsynchronousCommand wcm:action=""add""><Order>{ORDER}</Order><Path>cmd.exe /c &quot;echo wmic useraccount where &quot;Name=&quot;{USERNAME}&quot;&quot; set PasswordExpires=FALSE &gt; %SystemDrive%\Sysprep\Autorun\Change_{USERNAME}.bat&quot;</Path></RunAsynchronousCommand>";
            if (xml.Contains("{ORDER}"))
            {
                xml = xml.Replace("{ORDER}", order.ToString());
            }

            if (xml.Contains("{USERNAME}"))
            {
                if (Username == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_USERNAME));
                }

                var name = Username;
                // A built-in administrator is named by the fixed name Administrator in the command
                // instead of its stored Username; the null check above still requires Username to
                // be set.
                if (Administrator && Builtin)
                {
                    name = "Administrator";
                }

                xml = xml.Replace("{USERNAME}", name);
            }

            order++;

            return xml;
        }

        /// <summary>
        /// account is dereferenced at once, so it must not be null. A blank or whitespace-only
        /// password leaves Password null, which makes ReplaceToXml throw for a non-built-in
        /// account.
        /// </summary>
        public static LocalAccount Convert(AccountProfile account)
        {
            Password password = null;
            if (!String.IsNullOrWhiteSpace(account.Password))
            {
                password = new Password { IsPlainText = true, Value = Encoding.Decode(account.Password) };
            }

            return new LocalAccount()
            {
                Groups = LocalAccount.ParseGroupNames(account),
                Builtin = LocalAccount.IsBuiltin(account),
                Administrator = LocalAccount.IsAdministrator(account),
                Controller = LocalAccount.IsController(account),
                WsMan = LocalAccount.IsWSMan(account),
                Password = password,
                Username = account.Name,
            };
        }

        /// <summary>
        /// Splits on commas and trims each entry, so " Users , Admins" gives ["Users", "Admins"].
        /// Blank input returns null rather than an empty array, and empty entries, as in "a,,b",
        /// are kept as empty strings.
        /// </summary>
        public static String[] ParseGroupNames(AccountProfile account)
        {
            if (String.IsNullOrWhiteSpace(account.GroupNames))
            {
                return null;
            }

            var ss = account.GroupNames.Split(',');
            return ss.Select(g => g.Trim()).ToArray<String>();
        }

        public static Boolean IsBuiltin(AccountProfile account)
        {
            return account.Builtin;
        }

        /// <summary>
        /// Each role check tests one flag of the RoleType bit set, so an account can be
        /// Administrator, Controller and WsMan at once.
        /// </summary>
        public static Boolean IsAdministrator(AccountProfile account)
        {
            return (account.RoleType & AccountRoleType.Administrator)
                == AccountRoleType.Administrator;
        }

        public static Boolean IsController(AccountProfile account)
        {
            return (account.RoleType & AccountRoleType.Controller)
                == AccountRoleType.Controller;
        }

        public static Boolean IsWSMan(AccountProfile account)
        {
            return (account.RoleType & AccountRoleType.WSMan)
                == AccountRoleType.WSMan;
        }
    }
}
