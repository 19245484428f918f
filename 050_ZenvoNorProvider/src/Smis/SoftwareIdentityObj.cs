/*
 * Represents a CIM_SoftwareIdentity instance with its Name and VersionString. It also defines the
 * CIM_ElementSoftwareIdentity association name that links software identities to other elements,
 * such as registered profiles; it has no methods.
 */
using System;
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    class SoftwareIdentityObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_SoftwareIdentity";

        /// <summary>
        /// テーブルの関係
        /// </summary>
        public const string RELATION_WITH_REGISTEREDPROFILE = "CIM_ElementSoftwareIdentity";

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }
        /// <summary>
        /// Null until the instance's Name property is filled in.
        /// </summary>
        public String Name = null;
        /// <summary>
        /// Kept as the raw version text; it is not parsed into numbers here.
        /// </summary>
        public String VersionString = null;

        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public SoftwareIdentityObj()
        {

        }
    }
}
