/*
 * Writes every entry through one DebugLog that all instances share, filed under the caller's class
 * name, as method name, then a colon, then the message.
 */
namespace ZenvoNor.Core.CacheManager {
internal class PvmLogger : LoggerBase {

private const string LogFileName = "CacheManager%d.log";
private static readonly DebugLog Logger = new DebugLog(null, ProcID.CONTROLLER, LogFileName);
internal override void PutLogImpl (string className, string methodName, DLevel level, string message) {
Logger.PutDebugLog(className, level, true, "{0} : {1}", methodName, message);
}
}
}
