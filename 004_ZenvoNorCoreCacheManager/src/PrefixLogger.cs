/*
 * Adds a fixed prefix to each formatted message and sends it straight to another logger's output
 * hook. This skips that logger's lock, and the names come from this logger's caller.
 */
namespace ZenvoNor.Core.CacheManager {
internal class PrefixLogger : LoggerBase {
private string prefix;
private LoggerBase baseLogger;
public PrefixLogger (string prefix, LoggerBase baseLogger) {
this.prefix = prefix;
this.baseLogger = baseLogger;
}
internal override void PutLogImpl (string className, string methodName, DLevel level, string message) {
baseLogger.PutLogImpl(className, methodName, level, prefix + message);
}
}
}
