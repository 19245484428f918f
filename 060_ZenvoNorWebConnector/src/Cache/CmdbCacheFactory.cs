/*
 * Hands out CMDB cache objects through the inherited ObjectFactory.Create. When Create reports
 * that it built a new object, the factory gives that object its logger and a reference back to the
 * factory itself.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logger;

namespace ZenvoNor.WebConnector.Cache
{
    /// <summary>
    /// CMDBキャッシュファクトリ
    /// </summary>
    public class CmdbCacheFactory : ObjectFactory
    {
        /// <summary>
        /// ログ出力機能
        /// </summary>
        internal ILogger Logger { get; set; }

        /// <summary>
        /// 構成管理機能のキャッシュファクトリのコンストラクタ
        /// </summary>
        /// <param name="logger">ログ出力機能</param>
        public CmdbCacheFactory(ILogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// キャッシュの作成
        /// </summary>
        /// <typeparam name="T">キャッシュの型</typeparam>
        /// <returns>作成したキャッシュ</returns>
        public T Of<T>() where T : ICmdbCache
        {
            var creatd = false;
            object obj = this.Create<T>(out creatd);
            if (creatd)
            {
                // The cast needs T to derive from CmdbCacheBase; an object that is not reported as
                // new is returned without this setup.
                CmdbCacheBase cache = (CmdbCacheBase)obj;
                cache.Logger = this.Logger;
                cache.CmdbCache = this;
            }
            return (T)obj;
        }
    }
}
