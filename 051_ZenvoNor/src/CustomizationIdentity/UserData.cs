/*
 * Holds the computer name, owner, organization and product ID for an unattended setup file and
 * writes them into an XML template. Convert fills the object from an OS setting and an organized
 * definition, either of which may be null. Replace then swaps each placeholder found in the
 * template for its value.
 */
using System;

namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// Microsoft社が規定する「Unattendファイル」に書き込まれる「UserData」情報を作成する。
    /// </summary>
    public class UserData
    {
        private const string COMPUTERNAME_PARAM = "{HOST_NAME}";
        private const string FULLNAME_PARAM = "{FULL_NAME}";
        private const string ORGNAME_PARAM = "{ORG_NAME}";
        private const string PRODUCTID_PARAM = "{PRODUCT_KEY}";

        /// <summary>
        /// OSに設定される「コンピュータ名」を取得または設定する。
        /// </summary>
        public string ComputerName { get; set; }
        /// <summary>
        /// OSに設定される「氏名」を取得または設定する。
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// OSに設定される「組織名」を取得または設定する。
        /// </summary>
        public string OrgName { get; set; }
        /// <summary>
        /// OSに設定される「製品ID」を取得または設定する。
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// 該当における「UserData」パラメータの存在有無を判断して置換する。。
        /// </summary>
        public string Replace(string baseString)
        {
            // A null or empty template is returned unchanged, without any checks.
            string result = baseString;

            if (String.IsNullOrEmpty(baseString))
            {
                return result;
            }

            // The host-name placeholder is mandatory. A template without it throws
            // ArgumentException, and a null ComputerName throws ArgumentNullException. An empty
            // name is accepted and simply removes the placeholder.
            if (result.Contains(COMPUTERNAME_PARAM))
            {
                if (ComputerName == null)
                {
                    throw new ArgumentNullException(string.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_COMPUTER_NAME));
                }
                result = result.Replace(COMPUTERNAME_PARAM, ComputerName);
            }
            else
            {
                throw new ArgumentException(string.Format(Resource.NOT_FOUND_IN_SYSPREP_FILE, COMPUTERNAME_PARAM));
            }

            // The remaining placeholders are optional, and each is replaced only when present. A
            // null value for a placeholder that is present throws. Each value replaces every
            // occurrence of its placeholder.
            if (result.Contains(FULLNAME_PARAM))
            {
                if (FullName == null)
                {
                    throw new ArgumentNullException(string.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_FULLNAME));
                }
                result = result.Replace(FULLNAME_PARAM, FullName);
            }

            if (result.Contains(ORGNAME_PARAM))
            {
                if (OrgName == null)
                {
                    throw new ArgumentNullException(string.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_ORG_NAME));
                }
                result = result.Replace(ORGNAME_PARAM, OrgName);
            }

            if (result.Contains(PRODUCTID_PARAM))
            {
                if (ProductId == null)
                {
                    throw new ArgumentNullException(string.Format(Resource.NOT_SPECIFIED_IN_CUSTOMIZATION, Resource.KEY_PRODUCT_KEY));
                }
                result = result.Replace(PRODUCTID_PARAM, ProductId);
            }

            return result;
        }

        /// <summary>
        /// <paramref name="setting"/> を「UserData」情報に変換する。
        /// </summary>
        public static UserData Convert(Model.OsCustomSetting setting, Model.OrganizedDefinition definition)
        {
            // Returns null only when both inputs are null. A null setting leaves ComputerName
            // null, and a null definition leaves the other three null. Replace throws for these
            // only if the template contains the matching placeholders.
            if (setting == null && definition == null)
            {
                return null;
            }

            var result = new UserData();

            if (setting != null)
            {
                result.ComputerName = setting.HostName;
            }

            if (definition != null)
            {
                result.FullName = definition.Owner;
                result.OrgName = definition.Organization;
                result.ProductId = definition.ProductId;
            }

            return result;
        }
    }
}
