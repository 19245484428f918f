using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    /// ロジック基底クラス
    /// </summary>
    /// <remarks>
    /// 各クラスが継承すべきクラス。
    /// </remarks>
    public abstract class LogicBase
    {
        /// <summary>
        /// UCクライアントファクトリ
        /// </summary>
        internal UcClientFactory ClientFactory { get; set; }

        /// <summary>
        /// UCクライアント
        /// </summary>
        internal global::UniversalConnectorServerClient Client
        {
            // A client is fetched from the factory on each access, so ClientFactory must be set
            // before first use.
            get { return this.ClientFactory.GetClient(); }
        }

        /// <summary>
        /// ログ出力機能
        /// </summary>
        internal ILogger Logger { get; set; }

        /// <summary>
        /// 各ロジックのファクトリ
        /// </summary>
        internal ILogicFactory LogicFactory { get; set; }

        /// <summary>
        /// CMDBキャッシュのファクトリ
        /// </summary>
        internal CmdbCacheFactory CmdbCache { get; set; }
    }
}
