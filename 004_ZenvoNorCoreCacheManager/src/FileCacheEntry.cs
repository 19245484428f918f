/*
 * Represents a cache entry stored as a file named after the hashed key, under the manager's cache
 * folder. The bytes are kept in memory only through a weak reference.
 */
using System;
using System.IO;

namespace ZenvoNor.Core.CacheManager {
    internal class FileCacheEntry<TKey> : CacheEntryBase<TKey, byte[]> {
        public static readonly String ExtName = "cache";

        public override String FullPath { get { return Path.Combine(CachePath, FileName); } }
        private String CachePath { get; set; }
        private String FileName { get { return String.Format("{0}.{1}", HashedKey, ExtName); } }


        /// <summary>
        /// The weak reference lets the garbage collector reclaim the bytes. When that happens, the
        /// getter returns null and the manager falls back to reading the file.
        /// </summary>
        private WeakReference backingStore;
        internal override byte[] BackingStore {
            get { return backingStore != null ? backingStore.Target as Byte[] : null; }
            set { backingStore = new WeakReference(value); }
        }

        internal FileCacheEntry(FileCacheManager<TKey> cache, TKey key, String cachePath) : base(cache, key) {
            CachePath = cachePath;
        }
    }
}
