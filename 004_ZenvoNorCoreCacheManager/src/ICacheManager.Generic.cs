/*
 * Declares a typed cache manager. It adds lookup by key and enumeration of entries, and it
 * searches or removes entries by a predicate on the whole entry or on its key alone.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Core.CacheManager {
public interface ICacheManager<TKey,TValue> : ICacheManager {
IEnumerable<ICacheEntry<TKey,TValue>> Values { get; }

ICacheEntry<TKey,TValue> Get (TKey key);

IEnumerable<ICacheEntry<TKey,TValue>> Search (Predicate<ICacheEntry<TKey,TValue>> predicate);

IEnumerable<ICacheEntry<TKey,TValue>> SearchByKey (Predicate<TKey> predicate);

void Remove (Predicate<ICacheEntry<TKey,TValue>> predicate);

void RemoveByKey (Predicate<TKey> predicate);
}
}
