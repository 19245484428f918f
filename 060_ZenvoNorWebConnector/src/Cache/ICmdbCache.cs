namespace ZenvoNor.WebConnector.Cache
{
    /// <summary>
    /// Marks a CMDB cache that CmdbCacheFactory.Of creates (each derives from CmdbCacheBase).
    /// </summary>
    public interface ICmdbCache
    {
    }
}
