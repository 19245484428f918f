/*
 * Declares a cache entry that adds a typed key and a settable value.
 */
namespace ZenvoNor.Core.CacheManager {
public interface ICacheEntry<TKey,TValue> : ICacheEntry {
TKey Key { get; }

TValue Value { get; set; }
}
}
