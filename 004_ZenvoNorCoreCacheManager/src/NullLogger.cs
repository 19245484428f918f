/*
 * Gives a shared logger that drops every message, and the private constructor keeps Instance as
 * the only one.
 */
namespace ZenvoNor.Core.CacheManager {
internal class NullLogger : LoggerBase {
private static readonly ILogger instance = new NullLogger();
public static ILogger Instance { get { return instance; } }
private NullLogger () {
}
/// <summary>
/// The base class still looks up the stack frame and formats the message before this discards it.
/// </summary>
internal override void PutLogImpl (string className, string methodName, DLevel level, string message) {
}
}
}
