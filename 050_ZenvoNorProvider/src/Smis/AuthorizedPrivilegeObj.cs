/*
 * Represents a CIM_AuthorizedPrivilege instance as an SMISObjectBase subclass. It adds only two
 * public fields, whose defaults are false and null, and otherwise just reports its CIM class name;
 * it has no methods of its own.
 */
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    class AuthorizedPrivilegeObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_AuthorizedPrivilege";

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }
        /// <summary>
        /// Stays false unless the filling code sets it from the instance's property.
        /// </summary>
        public bool PrivilegeGranted = false;
        public string Activities = null;

        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public AuthorizedPrivilegeObj()
        {

        }
    }
}
