/*
 * Declares a logging contract with one method per level, each taking a composite format string and
 * arguments, plus one that also records an exception.
 */
using System;
using System.Diagnostics;

namespace ZenvoNor.Core.CacheManager {
public interface ILogger {
void Error (string format, params object[] args);

void Warn (string format, params object[] args);

void Info (string format, params object[] args);

void Trace (string format, params object[] args);

void Debug (string format, params object[] args);

void Exception (Exception e, string format, params object[] args);
}
}
