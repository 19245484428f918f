using ZenvoNor.WebConnector.Logger;

namespace ZenvoNor.WebConnector.Cache
{
    /// <summary>
    /// CMDBキャッシュ基底クラス
    /// </summary>
    abstract class CmdbCacheBase : ICmdbCache
    {
        /// <summary>
        /// ログ出力機能
        /// </summary>
        internal ILogger Logger { get; set; }
        /// <summary>
        /// 構成管理機能のキャッシュファクトリ
        /// </summary>
        internal CmdbCacheFactory CmdbCache { get; set; }
    }
}
