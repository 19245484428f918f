/*
 * Holds a cache key with its timing state and routes value reads, writes and removal through the
 * owning manager. Because of this, the manager's checks (enabled, locked, available) also apply to
 * access through the entry.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
    internal abstract class CacheEntryBase<TKey, TValue> : ICacheEntry<TKey, TValue> {
        public TKey Key { get; internal set; }
        public TValue Value { get { return Cache.GetValue(this); } set { Cache.SetValue(this, value); } }
        public abstract String FullPath { get; }

        public DateTime LastUpdateDate { get; internal set; }
        /// <summary>
        /// An entry stored at 10:00 with a three-minute MaxAge expires at 10:03. Until the entry is
        /// stored, LastUpdateDate is MinValue, so Expires stays near MinValue too.
        /// </summary>
        public DateTime Expires { get { return LastUpdateDate + MaxAge; } }

        public TimeSpan MaxAge { get; set; }
        public TimeSpan Elapsed { get { return Exists ? DateTime.UtcNow - LastUpdateDate : TimeSpan.Zero; } }
        public TimeSpan Remains { get { return Expired ? TimeSpan.Zero : Expires - DateTime.UtcNow; } }

        public bool Available { get { return Exists && !Expired && !TimeLeaped; } }
        public bool Expired { get { return !Exists || Expires < DateTime.UtcNow; } }
        /// <summary>
        /// Both conditions are needed. MinValue marks an entry that was never stored, and the
        /// manager lookup turns false once the key has been removed.
        /// </summary>
        public bool Exists { get { return LastUpdateDate != DateTime.MinValue && Cache.Exists(this); } }
        /// <summary>
        /// True when the system clock has moved back behind the last store time; Available treats
        /// such an entry as unusable.
        /// </summary>
        internal bool TimeLeaped { get { return DateTime.UtcNow < LastUpdateDate; } }

        public Object UserToken { get; set; }

        internal abstract TValue BackingStore { get; set; }

        protected String HashedKey { get { return CacheSecurity.HexDigest(Key.ToString()); } }
        protected CacheManagerBase<TKey, TValue> Cache { get; set; }

        protected CacheEntryBase(CacheManagerBase<TKey, TValue> cache, TKey key) {
            Cache = cache;
            Key = key;

            LastUpdateDate = DateTime.MinValue;
            MaxAge = TimeSpan.Zero;
        }

        public void Remove() {
            Cache.Remove(this);
        }
    }
}
