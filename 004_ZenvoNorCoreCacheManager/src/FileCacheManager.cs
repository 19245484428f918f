/*
 * Stores each cache value as a file under a per-manager folder, optionally encrypted, while the
 * base class tracks which keys are live. Writes go to disk first, and the bytes are then kept in
 * memory through the entry's weak reference; reads try that memory copy and fall back to the file.
 * Removal takes the key out of the dictionary and then deletes the file. Files in the folder that
 * no tracked entry points to are treated as orphans and deleted during Purge and Clean. File
 * errors are logged and turned into null, false or a skipped delete rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using ZenvoNor;

namespace ZenvoNor.Core.CacheManager {
    internal class FileCacheManager<TKey> : CacheManagerBase<TKey, byte[]> {
        private static readonly String CacheFilePattern = String.Format("*.{0}", FileCacheEntry<TKey>.ExtName);

        public String CachePath { get; private set; }
        public Boolean Encrypt { get; private set; }

        public FileCacheManager(String name, TimeSpan maxAge, Int32 maxCount, ILogger logger, String cacheRoot, Boolean encrypt) : base(name, maxAge, maxCount, logger)  {
            if (String.IsNullOrEmpty(cacheRoot)) throw new ArgumentNullException("cacheRoot is null or empty", "cacheRoot");
            // Each manager gets its own subfolder named after it. For example, a root of .../cache
            // with the name "screen" gives .../cache/screen.
            CachePath = Path.Combine(cacheRoot, name);
            Encrypt = encrypt;
            Logger.Info("Initialize file cache manager (maxage: {0}, maxcount: {1}, encrypt: {2}).", MaxAge, MaxCount, Encrypt);
            Logger.Info("Cache path: {0}", CachePath);
        }

        public override void Purge() {
            lock (SyncRoot) {
                try {
                    // Orphans are deleted before the base purge, so the file list is compared with
                    // the entries that are still tracked at that point.
                    DeleteOrphanCacheFiles();
                    base.Purge();
                }
                catch (Exception e) {
                    Logger.Exception(e, "Failed to purge cache files.");
                }
            }
        }

        public override void Clean() {
            lock (SyncRoot) {
                try {
                    // Entries are removed first, which deletes their files. The orphan sweep and
                    // the directory delete then catch anything left behind.
                    base.Clean();
                    DeleteOrphanCacheFiles();
                    Utility.DeleteDirectory(CachePath, true);
                }
                catch (Exception e) {
                    Logger.Exception(e, "Failed to clean cache files.");
                }
            }
        }

        protected override CacheEntryBase<TKey, byte[]> NewEntry(TKey key) {
            return new FileCacheEntry<TKey>(this, key, CachePath);
        }

        protected override byte[] GetValueImpl(CacheEntryBase<TKey, byte[]> entry) {
            Byte[] cached = entry.BackingStore;
            if (cached != null) {
                Logger.Debug("WeakReference available. Read from memory: {0}", entry.Key);
                return cached;
            }

            Logger.Debug("WeakReference was collected. Read from disk: {0}", entry.Key);
            // Read returns null for a missing, unreadable or undecryptable file. That null is
            // stored as the new weak target and returned as the value.
            Byte[] bytes = Read(entry.FullPath);
            entry.BackingStore = bytes;
            return bytes;
        }

        protected override Boolean SetValueImpl(CacheEntryBase<TKey, byte[]> entry, byte[] value) {
            Logger.Debug("{0} cache file: {1} => {2}.", File.Exists(entry.FullPath) ? "Update" : "Create", entry.Key, Path.GetFileName(entry.FullPath));
            // A failed write returns false, which stops the base class from registering or
            // restamping the entry.
            if (!Write(entry.FullPath, value)) return false;
            entry.BackingStore = value;
            return true;
        }

        internal override void Remove(CacheEntryBase<TKey, byte[]> entry) {
            lock (SyncRoot) {
                // This check must come before base.Remove, because afterwards Exists is false for
                // this key.
                if (!entry.Exists) return;
                base.Remove(entry);
                // FullPath depends only on the key, so the file can still be located after the
                // dictionary entry is gone.
                if (!File.Exists(entry.FullPath)) return;
                SafeDeleteFile(entry.FullPath);
                Logger.Trace("Remove cache file: {0} => {1}.", entry.Key, Path.GetFileName(entry.FullPath));
            }
        }

        private Byte[] Read(String path) {
            try {
                if (!File.Exists(path)) return null;
                Byte[] bytes = File.ReadAllBytes(path);
                if (Encrypt) {
                    bytes = CacheSecurity.Decrypt(bytes);
                }
                return bytes;
            }
            catch (Exception e) {
                Logger.Exception(e, "Failed to read cache file: {0}", path);
                return null;
            }
        }

        private Boolean Write(String path, Byte[] bytes) {
            try {
                if (Encrypt) {
                    bytes = CacheSecurity.Encrypt(bytes);
                }
                // Creates the manager folder on the first write, including after Clean has deleted
                // it.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
                return true;
            }
            catch (Exception e) {
                Logger.Exception(e, "Failed to write cache file: {0}", path);
                return false;
            }
        }

        private void DeleteOrphanCacheFiles() {
            String[] orphanCacheFiles = GetOrphanCacheFiles();
            if (orphanCacheFiles.Length <= 0) return;

            foreach (String path in orphanCacheFiles) {
                SafeDeleteFile(path);
            }

            String[] remainingOrphanCacheFiles = GetOrphanCacheFiles();
            // Comparing the lists before and after shows how many deletes took effect. For
            // example, 5 orphans with 1 locked file give 4 cleaned and 1 remaining.
            String[] cleanedOrphanCacheFiles = orphanCacheFiles.Except(remainingOrphanCacheFiles).ToArray();
            Logger.Info("Clean {0} orphan cache files (remaining {1} orphan cache).", cleanedOrphanCacheFiles.Length, remainingOrphanCacheFiles.Length);
        }

        private void SafeDeleteFile(String path) {
            try {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception e) {
                Logger.Exception(e, "Failed to delete cache file: {0}", path);
            }
        }

        private String[] GetOrphanCacheFiles() {
            IEnumerable<String> cacheFiles = GetCacheFiles();
            // Paths are lowercased on both sides so that case differences between the tracked path
            // and the directory listing do not block a match.
            Dictionary<String, ICacheEntry<TKey, byte[]>> managedCache = Values.ToDictionary(e => e.FullPath.ToLower());

            return cacheFiles.Where(e => !managedCache.ContainsKey(e.ToLower())).ToArray();
        }

        private String[] GetCacheFiles() {
            // A missing folder means there are no files yet, so an empty list is returned instead
            // of calling GetFiles on a folder that is not there.
            return Directory.Exists(CachePath) ? Directory.GetFiles(CachePath, CacheFilePattern, SearchOption.TopDirectoryOnly) : new String[] {};
        }
    }
}
