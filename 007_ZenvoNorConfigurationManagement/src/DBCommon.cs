using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// DBの辞書
    /// </summary>
    public enum DatabaseName
    {
        /// <summary>
        /// 一般
        /// </summary>
        Pvminf = 0,

        /// <summary>
        /// SQLサーバ
        /// </summary>
        Tempdb
    }

    /// <summary>
    /// コネクション辞書
    /// </summary>
    public enum DBConnectionPool
    {
        /// <summary>
        /// 一般
        /// </summary>
        Default = 0,

        /// <summary>
        /// メンテナンス
        /// </summary>
        Maintenance
    }
}
