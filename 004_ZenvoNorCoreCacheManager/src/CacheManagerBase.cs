/*
 * Keeps a lock-guarded dictionary of stored entries and leaves value storage to subclasses through
 * NewEntry, GetValueImpl and SetValueImpl. A caller gets an entry from Get, and that entry's Value
 * property calls back into GetValue or SetValue. Only a successful SetValueImpl adds the entry to
 * the dictionary and stamps its time. Purge drops unavailable entries and then the oldest entries
 * beyond MaxCount, while Clean drops all of them. Both remove each entry through the entry itself,
 * so a subclass override of Remove runs for each one. The same SyncRoot lock is taken at nested
 * levels, which a Monitor lock allows on one thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ZenvoNor.Core.CacheManager {
    internal abstract class CacheManagerBase<TKey, TValue> : ICacheManager<TKey, TValue> {
        protected abstract CacheEntryBase<TKey, TValue> NewEntry(TKey key);

        protected abstract TValue GetValueImpl(CacheEntryBase<TKey, TValue> entry);
        protected abstract Boolean SetValueImpl(CacheEntryBase<TKey, TValue> entry, TValue value);

        public String Name { get; private set; }
        public Int32 MaxCount { get; private set; }
        public TimeSpan MaxAge { get; private set; }
        public ILogger Logger { get; set; }

        private Boolean enable;
        public Boolean Enable {
            get { return enable; }
            set {
                enable = value;
                Logger.Info("{0} cache manager.", value ? "Enable" : "Disable");
            }
        }
        public Int32 Count { get { return Entries.Count; } }
        public IEnumerable<ICacheEntry<TKey, TValue>> Values { get {
            lock (SyncRoot) {
                // Returns a snapshot array ordered newest first. Callers can enumerate it and
                // remove entries without touching the live dictionary.
                return Entries.Values.OrderByDescending(e => e.LastUpdateDate).ToArray(); // LastUpdate Desc.
            }
        } }
        protected Dictionary<TKey, CacheEntryBase<TKey, TValue>> Entries { get; set; }
        protected Object SyncRoot { get; set; }


        public CacheManagerBase(String name, TimeSpan maxAge, Int32 maxCount, ILogger logger) {
            if (String.IsNullOrEmpty(name))  throw new ArgumentNullException("name is null or empty", "name");
            Name = name;
            MaxAge = maxAge;
            MaxCount = maxCount;
            // Wraps a LoggerBase so each message carries the manager name as a prefix, for example
            // "[screen] ". Other loggers are used as given.
            if (logger is LoggerBase) {
                Logger = new PrefixLogger(String.Format("[{0}] ", Name), (LoggerBase)logger);
            } else {
                Logger = logger;
            }
            Entries = new Dictionary<TKey, CacheEntryBase<TKey, TValue>>();
            SyncRoot = new Object();
        }

        public ICacheEntry<TKey, TValue> Get(TKey key) {
            lock (SyncRoot) {
                // A missing key yields a new entry that is not added here. It joins the dictionary
                // only when a value is set on it successfully.
                return Entries.ContainsKey(key) ? Entries[key] : NewEntry(key);
            }
        }

        public IEnumerable<ICacheEntry<TKey, TValue>> Search(Predicate<ICacheEntry<TKey, TValue>> predicate) {
            return Values.Where(e => predicate(e));
        }

        public IEnumerable<ICacheEntry<TKey, TValue>> SearchByKey(Predicate<TKey> predicate) {
            return Search(e => predicate(e.Key));
        }

        public void Remove(Predicate<ICacheEntry<TKey, TValue>> predicate) {
            RemoveEntries(Search(predicate));
        }

        public void RemoveByKey(Predicate<TKey> predicate) {
            RemoveEntries(SearchByKey(predicate));
        }

        public virtual void Purge() {
            lock (SyncRoot) {
                // Expired, never-stored and clock-leaped entries go first, so the count trim below
                // only weighs entries that are still usable.
                Int32 removed = RemoveEntries(Values.Where(e => !e.Available));
                if (removed > 0) Logger.Info("Purge {0} expired entries (available {1} entries).", removed, Count);
                removed = RemoveMaxCountExceeded();
                if (removed > 0) Logger.Info("Purge {0} exceeded entries (available {1} entries).", removed, Count);
            }
        }

        public virtual void Clean() {
            lock (SyncRoot) {
                Int32 removed = RemoveEntries(Values);
                if (removed > 0) Logger.Info("Clean {0} entries.", removed);
            }
        }

        internal TValue GetValue(CacheEntryBase<TKey, TValue> entry) {
            if (!Enable) {
                Logger.Warn("Cache manager is disabled. Ignore get cache request.");
                return default(TValue);
            }
            lock (SyncRoot) {
                // Only an available entry reaches the subclass read; any other entry yields
                // default(TValue).
                return entry.Available ? GetValueImpl(entry) : default(TValue);
            }
        }

        internal void SetValue(CacheEntryBase<TKey, TValue> entry, TValue value) {
            if (!Enable) {
                Logger.Warn("Cache manager is disabled. Ignore set cache request.");
                return;
            }
            lock (SyncRoot) {
                if (!entry.Exists) Logger.Info("New entry: {0}", entry.Key);
                // Put runs only when the store reports success, so a failed write leaves the
                // entry's previous state and registration untouched.
                if (SetValueImpl(entry, value)) Put(entry);
            }
        }

        internal Boolean Exists(CacheEntryBase<TKey, TValue> entry) {
            return Entries.ContainsKey(entry.Key);
        }

        /// <summary>
        /// Virtual so a subclass can release its own storage. Entries removed by Purge, Clean or
        /// RemoveByKey arrive here through the entry's Remove.
        /// </summary>
        internal virtual void Remove(CacheEntryBase<TKey, TValue> entry) {
            lock (SyncRoot) {
                if (!entry.Exists) return;
                Logger.Info("Remove entry: {0}", entry.Key);
                Entries.Remove(entry.Key);
            }
        }


        private void Put(CacheEntryBase<TKey, TValue> entry) {
            entry.LastUpdateDate = DateTime.UtcNow;
            // Each store resets the entry's age window to the manager's MaxAge, replacing whatever
            // MaxAge the entry held before.
            entry.MaxAge = MaxAge;
            Entries[entry.Key] = entry;
        }

        private Int32 RemoveMaxCountExceeded() {
            Int32 exceeded = Count - MaxCount;
            // Values is ordered newest first, so reversing it puts the oldest first. With 53
            // entries and a MaxCount of 50, the three least recently updated entries are removed.
            return exceeded > 0 ? RemoveEntries(Values.Reverse().Take(exceeded)) : 0;
        }

        private Int32 RemoveEntries(IEnumerable<ICacheEntry<TKey, TValue>> remove) {
            foreach (CacheEntryBase<TKey, TValue> entry in remove) {
                // The cast holds because every entry in Values comes from Entries, which holds
                // CacheEntryBase objects.
                entry.Remove();
            }
            // The count comes from enumerating the sequence a second time, after the removals.
            return remove.Count();
        }
    }
}
