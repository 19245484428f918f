/*
 * Implements the cache purely in memory: values live directly on the entries and every store
 * succeeds. Expiry, count limits and removal come from the base class, which only calls the read
 * here after confirming the entry is available.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
    internal class MemoryCacheManager<TKey, TValue> : CacheManagerBase<TKey, TValue> {
        public MemoryCacheManager(String name, TimeSpan maxAge, Int32 maxCount, ILogger logger) : base(name, maxAge, maxCount, logger) {
            Logger.Info("Initialize memory cache manager (maxage: {0}, maxcount: {1}).", MaxAge, MaxCount);
        }

        protected override CacheEntryBase<TKey, TValue> NewEntry(TKey key) {
            return new MemoryCacheEntry<TKey, TValue>(this, key);
        }

        protected override TValue GetValueImpl(CacheEntryBase<TKey, TValue> entry) {
            return entry.BackingStore;
        }

        protected override Boolean SetValueImpl(CacheEntryBase<TKey, TValue> entry, TValue value) {
            entry.BackingStore = value;
            return true;
        }
    }
}
