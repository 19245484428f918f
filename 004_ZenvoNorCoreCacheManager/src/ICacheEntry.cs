/*
 * Declares the untyped cache entry contract: its path, timing values, availability flags, a
 * caller-set token and removal.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
public interface ICacheEntry {
string FullPath { get;}

DateTime LastUpdateDate { get; }

DateTime Expires { get; }

TimeSpan MaxAge { get; set; }

TimeSpan Elapsed { get; }

TimeSpan Remains { get; }

bool Available { get; }

bool Expired { get; }

bool Exists { get; }

object UserToken { get; set; }

void Remove();
}
}
