/*
 * Represents a CIM_StorageSetting instance holding its ElementName and thin-provisioning pool
 * type. The type defaults to 0 when unset, and the class adds no behavior beyond reporting its CIM
 * class name.
 */
using System;
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// Both fields keep their defaults (null and 0) until the filling code sets them from the
    /// instance's properties.
    /// </summary>
    class StorageSettingObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_StorageSetting";

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }
        /// <summary>
        /// 名前
        /// </summary>
        public String ElementName = null;
        /// <summary>
        /// シン・プロビジョニングのタイプ
        /// </summary>
        public int ThinProvisionedPoolType = 0;

        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public StorageSettingObj()
        {

        }
    }
}
