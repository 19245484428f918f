/*
 * Fills the domain or workgroup join placeholders of an Identification section. Convert maps an
 * OsCustomDefinition to an instance holding either a workgroup name, or a domain name with an
 * admin account and a decoded password. It returns null when the definition is null or the domain
 * type is Unknown. Replace then substitutes those values, throwing when a placeholder has no value
 * or when domain and workgroup settings are mixed.
 */
using System;
using System.Linq;
using System.Text;


using ZenvoNor.Model;

namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// Identificationタグ用クラス
    /// </summary>
    public class Identification
    {
        /// <summary>
        /// Tokens are matched verbatim in the template; each one is checked only when present.
        /// </summary>
        const string JOIN_DOMAIN_ADMIN_PARAM = "{DOMAIN_ADMIN}";
        const string JOIN_DOMAIN_ADMIN_PASSWORD_PARAM = "{DOMAIN_ADMIN_PASSWORD}";
        const string JOIN_DOMAIN_NAME_PARAM = "{DOMAIN_NAME}";
        const string JOIN_WORKGROUP_NAME_PARAM = "{WORKGROUP_NAME}";

        #region Properties

        public String DomainAdmin { get; set; }
        public Password DomainAdminPassword { get; set; }
        public String JoinDomain { get; set; }
        public String JoinWorkgroup { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Null or empty input is returned unchanged. The admin account and password steps run
        /// regardless of join mode, so a template containing {DOMAIN_ADMIN} with no account throws
        /// even when joining a workgroup.
        /// </summary>
        public String Replace(String baseString)
        {
            var xml = baseString;

            if (String.IsNullOrEmpty(baseString))
            {
                return xml;
            }

            if (xml.Contains(JOIN_DOMAIN_ADMIN_PARAM))
            {
                if (DomainAdmin == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_DOMAIN_ADMIN));
                }

                xml = xml.Replace(JOIN_DOMAIN_ADMIN_PARAM, DomainAdmin);
            }

            if (xml.Contains(JOIN_DOMAIN_ADMIN_PASSWORD_PARAM))
            {
                if (DomainAdminPassword == null || DomainAdminPassword.Value == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_DOMAIN_ADMIN_PASSWORD));
                }

                xml = xml.Replace(JOIN_DOMAIN_ADMIN_PASSWORD_PARAM, DomainAdminPassword.Value);
            }

            if (xml.Contains(JOIN_DOMAIN_NAME_PARAM))
            {
                if (JoinDomain == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_DOMAIN_NAME));
                }

                // Domain and workgroup are exclusive. A set JoinWorkgroup, or a workgroup
                // placeholder in the template, makes the domain case throw ArgumentException
                // before anything is replaced.
                if (JoinWorkgroup != null
                    || xml.Contains(JOIN_WORKGROUP_NAME_PARAM))
                {
                    throw new ArgumentException(String.Format(Resource.NOT_MATCH_SETTING, Resource.KEY_DOMAIN_SETTING));
                }

                xml = xml.Replace(JOIN_DOMAIN_NAME_PARAM, JoinDomain);
            }

            if (xml.Contains(JOIN_WORKGROUP_NAME_PARAM))
            {
                if (JoinWorkgroup == null)
                {
                    throw new ArgumentNullException(String.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_WORKGROUP_NAME));
                }

                // By this point, a domain placeholder in the template has already been replaced or
                // has caused an exception, so this check mainly rejects a set JoinDomain.
                if (JoinDomain != null
                    || xml.Contains(JOIN_DOMAIN_NAME_PARAM))
                {
                    throw new ArgumentException(String.Format(Resource.NOT_MATCH_SETTING, Resource.KEY_DOMAIN_SETTING));
                }

                xml = xml.Replace(JOIN_WORKGROUP_NAME_PARAM, JoinWorkgroup);
            }

            return xml;
        }

        #endregion

        #region ConvertXmlDefinition

        /// <summary>
        /// OsCustomSetting：ドメイン参加クラスを生成する。
        /// </summary>
        /// <param name="definition"></param>
        /// <returns></returns>
        public static Identification Convert(OsCustomDefinition definition)
        {
            if (definition == null)
            {
                return null;
            }

            // KC-U-047 : ドメイン設定の「設定しない」にしても、指定するようにXMLファイルが出力される
            // この場合、原則のxmlを変更せず出力とすれば、最低にこれが成り立つ
            if (Object.Equals(definition.DomainType, DomainType.Unknown))
            {
                return null;
            }

            // WorkGroup sets only JoinWorkgroup. Domain sets the account and name, and sets a
            // password only when one is stored. Any other type falls through to an instance with
            // all properties null, whose Replace throws for any join placeholder present.
            var identification = new Identification();
            if (Object.Equals(definition.DomainType, DomainType.WorkGroup))
            {
                identification.JoinWorkgroup = definition.NetworkName;
                return identification;
            }
            else if (Object.Equals(definition.DomainType, DomainType.Domain))
            {
                identification.DomainAdmin = definition.DomainAccount;
                if (!String.IsNullOrEmpty(definition.DomainPassword))
                {
                    identification.DomainAdminPassword = new Password();
                    identification.DomainAdminPassword.IsPlainText = true;
                    // The stored domain password is passed through Encoding.Decode and marked as
                    // plain text.
                    identification.DomainAdminPassword.Value = Encoding.Decode(definition.DomainPassword);
                }
                identification.JoinDomain = definition.NetworkName;

                return identification;
            }

            return identification;
        }

        #endregion
    }
}
