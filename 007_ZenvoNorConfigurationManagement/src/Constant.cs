namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// リソース情報管理データベースのクエリで使う定数。
    /// </summary>
    internal static class Constant
    {
        /// <summary>
        /// uniqueidentifier 型パラメータのバイト数。
        /// </summary>
        internal const int GUID_BYTE_SIZE = 16;
    }
}
