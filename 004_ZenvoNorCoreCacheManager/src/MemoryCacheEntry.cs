/*
 * Keeps the value in a plain property for the in-memory manager and reports a pseudo path such as
 * ":memory:key", since no file exists.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
    internal class MemoryCacheEntry<TKey, TValue> : CacheEntryBase<TKey, TValue> {
        public override String FullPath { get { return String.Format(":memory:{0}", Key); } }

        internal override TValue BackingStore { get; set; }

        public MemoryCacheEntry(MemoryCacheManager<TKey, TValue> cache, TKey key) : base(cache, key) { }
    }
}
