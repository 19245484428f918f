/*
 * Declares the untyped manager contract: name, limits, logger, enable switch, count, purge and
 * clean.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
public interface ICacheManager {
string Name { get;}

int MaxCount { get;}

TimeSpan MaxAge { get; }

ILogger Logger { get; set; }

bool Enable { get; set; }

int Count { get; }

void Purge();

void Clean();
}
}
