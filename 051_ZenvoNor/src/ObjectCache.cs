/*
 * A process-wide cache, reached through the static Pool instance, that stores reference-type
 * objects under string keys, with one partition per type argument. Each public method locks the
 * outer dictionary, then calls private helpers that assume the lock is held and that the type's
 * inner dictionary exists. Every entry is wrapped in a CacheObject that records its last access;
 * reading Value refreshes that time, so expiry slides. Get does not check expiry: expired entries
 * are dropped only by Clear. A type's inner dictionary is removed once it is empty after Remove or
 * Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor
{
    public class ObjectCache
    {
        #region instance
        static ObjectCache()
        {
            Pool = new ObjectCache();
        }

        public static ObjectCache Pool { get; private set; }
        #endregion


        #region internal

        /// <summary>
        /// Outer key is the type argument given to the public methods; inner key is the caller's
        /// string. This dictionary is also the lock object shared by every public method.
        /// </summary>
        internal Dictionary<Type, Dictionary<string, ICacheObject<object>>> cacheList { get; private set; }

        private ObjectCache()
        {
            this.cacheList = new Dictionary<Type, Dictionary<string, ICacheObject<object>>>();
        }

        private bool Exist(Type typeKey)
        {
            return this.cacheList.ContainsKey(typeKey);
        }

        private int Count(Type typeKey)
        {
            if (!this.Exist(typeKey))
            {
                return 0;
            }

            return this.cacheList[typeKey].Count;
        }

        private void Create(Type typeKey)
        {
            if (!this.Exist(typeKey))
            {
                this.cacheList[typeKey] = new Dictionary<string, ICacheObject<object>>();
            }
        }

        /// <summary>
        /// Returns true when the type is already absent and false, without removing anything, while
        /// entries remain. Only an empty inner dictionary is removed.
        /// </summary>
        private bool Delete(Type typeKey)
        {
            if (!this.Exist(typeKey))
            {
                return true;
            }

            if (this.Count(typeKey) != 0)
            {
                return false;
            }

            return this.cacheList.Remove(typeKey);
        }

        /// <summary>
        /// An existing key is never overwritten, even if it has expired; the call returns false and
        /// the old entry stays.
        /// </summary>
        private bool Add<T>(Type typeKey, string key, T value, int lifeTimeSecond) where T : class
        {
            if (this.cacheList[typeKey].ContainsKey(key))
            {
                return false;
            }

            this.cacheList[typeKey][key] = new CacheObject<T>(value, lifeTimeSecond);
            return true;
        }

        /// <summary>
        /// A missing key counts as success, so removing the same key twice returns true both times.
        /// </summary>
        private bool Remove(Type typeKey, string key)
        {
            if (!this.cacheList[typeKey].ContainsKey(key))
            {
                return true;
            }

            return this.cacheList[typeKey].Remove(key);
        }

        /// <summary>
        /// The Value read here refreshes the entry's last access time, so each successful Get
        /// extends its lifetime.
        /// </summary>
        private T Get<T>(Type typeKey, string key) where T : class
        {
            if (!this.cacheList[typeKey].ContainsKey(key))
            {
                return null;
            }

            return this.cacheList[typeKey][key].Value as T;
        }

        /// <summary>
        /// Returns how many entries are left, not how many were removed.
        /// </summary>
        private int Clear(Type typeKey)
        {
            int count = 0;
            List<string> keyList = new List<string>(this.cacheList[typeKey].Keys);

            foreach (string key in keyList)
            {
                // Every key is counted first and then uncounted if it is expired and removed. With
                // three entries and one expired, the result is 2.
                count++;

                if (this.cacheList[typeKey][key].IsExpired && this.Remove(typeKey, key))
                {
                    count--;
                }
            }

            // If every entry expired, the now-empty inner dictionary is dropped here.
            this.Delete(typeKey);
            return count;
        }

        #endregion


        #region public

        /// <summary>
        /// The partition is chosen by typeof(T), the type argument, not by the value's runtime
        /// type. An object stored with Add&lt;object&gt; is not found by Get&lt;string&gt;, even
        /// under the same key.
        /// </summary>
        public bool Add<T>(string key, T value, int lifeTimeSecond) where T : class
        {
            Type typeKey = typeof(T);

            lock (this.cacheList)
            {
                this.Create(typeKey);
                return this.Add<T>(typeKey, key, value, lifeTimeSecond);
            }
        }

        public bool Remove<T>(string key) where T : class
        {
            lock (this.cacheList)
            {
                Type typeKey = typeof(T);

                if (!this.Exist(typeKey))
                {
                    return true;
                }

                if (!this.Remove(typeKey, key))
                {
                    return false;
                }

                // After a successful removal, the type's dictionary is deleted if it is now empty;
                // Delete leaves it in place while other keys remain.
                this.Delete(typeKey);
                return true;
            }
        }

        /// <summary>
        /// Returns null both for a missing key and for a stored value that is not a T; an expired
        /// entry is still returned.
        /// </summary>
        public T Get<T>(string key) where T : class
        {
            lock (this.cacheList)
            {
                Type typeKey = typeof(T);

                if (!this.Exist(typeKey))
                {
                    return null;
                }

                return this.Get<T>(typeKey, key);
            }
        }

        public int Clear()
        {
            lock (this.cacheList)
            {
                int count = 0;
                // The keys are copied because Clear(typeKey) can remove entries from cacheList
                // while this loop runs.
                List<Type> typeKeyList = new List<Type>(this.cacheList.Keys);

                foreach (Type typeKey in typeKeyList)
                {
                    count += this.Clear(typeKey);
                }

                return count;
            }
        }
        #endregion


        /// <summary>
        /// Wraps one cached value with its lifetime in seconds. A negative lifetime means the entry
        /// never expires.
        /// </summary>
        internal class CacheObject<T> : ICacheObject<T> where T : class
        {
            private T valueObject;

            public T Value
            {
                get
                {
                    // Reading Value updates LatestAccess, so any read postpones expiry. The lock
                    // is taken on the stored object itself.
                    lock (valueObject)
                    {
                        this.LatestAccess = DateTime.UtcNow;
                        return this.valueObject;
                    }
                }
                private set
                {
                    this.valueObject = value;
                }
            }

            public DateTime LatestAccess { get; private set; }

            public DateTime ExpiredDate
            {
                get
                {
                    lock (valueObject)
                    {
                        // A negative lifetime reports DateTime.MaxValue instead of adding seconds
                        // to the last access time.
                        if (this.LifeTimeSecond < 0)
                        {
                            return DateTime.MaxValue;
                        }

                        return this.LatestAccess.AddSeconds(this.LifeTimeSecond);
                    }
                }
            }

            public bool IsExpired
            {
                get
                {
                    lock (valueObject)
                    {
                        if (this.LifeTimeSecond < 0)
                        {
                            return false;
                        }

                        // For a lifetime of 30 seconds and a last access at time t, ExpiredDate is
                        // t+30s, and IsExpired becomes true once UtcNow passes that point. With a
                        // lifetime of 0, the entry is expired as soon as any time passes after its
                        // last read. Reading ExpiredDate takes the same lock again, which Monitor
                        // allows on the same thread.
                        return (DateTime.UtcNow - this.ExpiredDate).TotalSeconds > 0;
                    }
                }
                
            }

            public int LifeTimeSecond { get; private set; }

            /// <summary>
            /// A null value is rejected here, which keeps valueObject non-null for the lock
            /// statements in the getters.
            /// </summary>
            public CacheObject(T value, int lifeTimeSecond)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.Value = value;
                this.LatestAccess = DateTime.UtcNow;
                this.LifeTimeSecond = lifeTimeSecond;
            }
        }

        /// <summary>
        /// T is covariant (out) and limited to classes, so a CacheObject&lt;T&gt; can be stored in
        /// the inner dictionaries as an ICacheObject&lt;object&gt;.
        /// </summary>
        public interface ICacheObject<out T> where T : class
        {
            T Value { get; }

            DateTime LatestAccess { get; }

            DateTime ExpiredDate { get; }

            bool IsExpired { get; }

            int LifeTimeSecond { get; }
        }
    }

}
